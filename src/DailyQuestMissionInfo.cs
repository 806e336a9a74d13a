/// <summary>
/// One day's quest; carId names the car it is driven with.
/// </summary>
[System.Serializable]
public class DailyQuestMissionInfo {
    public string carId;
}
