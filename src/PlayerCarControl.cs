using UnityEngine;

/// <summary>
/// The player's car as the camera sees it: which car it is, where the camera hangs and how fast
/// it goes.
/// </summary>
public class PlayerCarControl : MonoBehaviour {
    public static int carID;

    public Transform cameraHolder;
    /// <summary>
    /// Current speed over top speed, 0 to 1.
    /// </summary>
    public float SpeedRatio;
    public bool isMoving;
}
