using UnityEngine;

/// <summary>
/// The race's sound effects: the horn loops on its own source, the crash sounds play once.
/// </summary>
public class SoundManager : MonoBehaviour {
    public static SoundManager instance;

    public AudioSource hornSource;
    public AudioSource effectsSource;
    public AudioClip crashClip;
    public AudioClip crashLandingClip;

    void Awake () {
        instance = this;
    }

    public void StopHornSound()
    {
        hornSource.Stop();
    }

    public void PlayCrashSound()
    {
        effectsSource.PlayOneShot(crashClip);
    }

    public void PlayCrashLandingSound()
    {
        effectsSource.PlayOneShot(crashLandingClip);
    }
}
