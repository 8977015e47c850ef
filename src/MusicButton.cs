/*
 * Music toggle button. Start has the audio manager load the music state, and Toggle plays the
 * click sound and switches music. While enabled, it listens to onMusicStateChanged and shows
 * musicOn only when music is on.
 */
using UnityEngine;

public class MusicButton : MonoBehaviour {
    public GameObject musicOn;


    private void Start() {
        ZALVALIX.Audio.instance.LoadMusicState();
    }

    public void Toggle() {
        ZALVALIX.Audio.Play(ZALVALIX.AudioList.Btn);
        ZALVALIX.Audio.instance.ToggleMusic();
    }

    private void OnEnable() {
        ZALVALIX.Audio.onMusicStateChanged += Audio_OnMusicStateChanged;
    }

    /// <summary>
    /// Unsubscribing on disable stops the static event from calling this button while it is
    /// inactive.
    /// </summary>
    private void OnDisable() {
        ZALVALIX.Audio.onMusicStateChanged -= Audio_OnMusicStateChanged;
    }

    private void Audio_OnMusicStateChanged(bool isOn) {
        musicOn.SetActive(isOn);
    }
}
