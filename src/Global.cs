/// <summary>
/// What kind of race is being played.
/// </summary>
public static class Global {
    public enum PlayModeType
    {
        normal_race,
        daily_race
    }

    public static PlayModeType playModeType = PlayModeType.normal_race;
    public static bool isVipMode = false;
}
