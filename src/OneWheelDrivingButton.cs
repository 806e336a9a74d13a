using UnityEngine;

/// <summary>
/// True while the player rides on one wheel.
/// </summary>
public class OneWheelDrivingButton : MonoBehaviour {
    public static bool IsOnOneWheel = false;
}
