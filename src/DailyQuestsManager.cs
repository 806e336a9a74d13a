using System;

/// <summary>
/// The daily quests: one mission a calendar day, taken from missions in turn.
/// </summary>
public static class DailyQuestsManager {
    public static DailyQuestMissionInfo[] missions = new DailyQuestMissionInfo[0];

    public static DailyQuestMissionInfo GetDailyQuestMissionInfo()
    {
        long day = DateTime.Today.Ticks / TimeSpan.TicksPerDay;
        return missions[(int)(day % missions.Length)];
    }
}
