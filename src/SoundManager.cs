using UnityEngine;

/// <summary>
/// Plays the car's engine sound at the player's SoundVolume setting.
/// </summary>
public class SoundManager : MonoBehaviour {

    public AudioSource carEngineAudio;

    public void playCarEngineAudio ()
    {
        carEngineAudio.volume = PlayerPrefs.GetFloat("SoundVolume");
        carEngineAudio.Play();
    }

    public void stopCarEngineAudio ()
    {
        carEngineAudio.Stop();
    }
}
