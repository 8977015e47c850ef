using UnityEngine;

/// <summary>
/// Shows the music-on icon while music is enabled.
/// </summary>
public class MusicButton : MonoBehaviour {
    public GameObject musicOn;


    private void Start() {
        ZALVALIX.Audio.instance.LoadMusicState();
    }

    public void Toggle() {
        ZALVALIX.Audio.Play(ZALVALIX.AudioList.Btn);
        ZALVALIX.Audio.instance.ToggleMusic();
    }

    /// <summary>
    /// Subscribes only while enabled, so hidden buttons don't get updates.
    /// </summary>
    private void OnEnable() {
        ZALVALIX.Audio.onMusicStateChanged += Audio_OnSoundStateChanged;
    }

    private void OnDisable() {
        ZALVALIX.Audio.onMusicStateChanged -= Audio_OnSoundStateChanged;
    }

    private void Audio_OnSoundStateChanged(bool obj) {
        musicOn.SetActive(obj);
    }
}
