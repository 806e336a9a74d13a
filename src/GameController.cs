using UnityEngine;

/// <summary>
/// The running race's state, read by the camera, the curved world and the floating texts.
/// </summary>
public class GameController : MonoBehaviour {
    public static GameController instance;

    public PlayerCarControl playerObj;
    public bool isPaused;
    public bool gameReady;
    public bool gameOver;

    void Awake () {
        instance = this;
    }
}
