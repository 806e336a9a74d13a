using UnityEngine;

/// <summary>
/// Remote switches for features; dailyUpdate turns on the daily quests' car rules.
/// </summary>
public class KIllSwitch : MonoBehaviour {
    public static bool dailyUpdate = false;
}
