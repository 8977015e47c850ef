/*
 * Sound toggle button. Start has the audio manager load the sound state, and Toggle plays the
 * click sound and switches sound. While enabled, it listens to onSoundStateChanged and shows
 * soundOn only when sound is on.
 */
using UnityEngine;

public class SoundButton : MonoBehaviour {
    public GameObject soundOn;
  

    private void Start() {
        ZALVALIX.Audio.instance.LoadSoundState();
    }

    public void Toggle() {
        ZALVALIX.Audio.Play(ZALVALIX.AudioList.Btn);
        ZALVALIX.Audio.instance.ToggleSound();
    }

    private void OnEnable() {
        ZALVALIX.Audio.onSoundStateChanged += Audio_OnSoundStateChanged;
    }

    /// <summary>
    /// Unsubscribing on disable stops the static event from calling this button while it is
    /// inactive.
    /// </summary>
    private void OnDisable() {
        ZALVALIX.Audio.onSoundStateChanged -= Audio_OnSoundStateChanged;
    }

    private void Audio_OnSoundStateChanged(bool isOn) {
        soundOn.SetActive(isOn);
    }
}
