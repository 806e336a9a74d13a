/*
 * Keeps the player's engine AudioSource reachable through a static instance set in Awake, so
 * StopEngine can silence it.
 */
using UnityEngine;

/// <summary>
/// The player's engine sound.
/// </summary>
public class EngineSoundController : MonoBehaviour {
    public static EngineSoundController instance;

    public AudioSource engineSource;

    void Awake () {
        instance = this;
    }

    public void StopEngine()
    {
        engineSource.Stop();
    }
}
