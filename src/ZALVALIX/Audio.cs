using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace ZALVALIX {
    public enum AudioList { Btn, Splat, Counting, Money, EggCrack, Success }

    /// <summary>The game's clips and music, with the sound and music switches kept in PlayerPrefs.</summary>
    public class Audio : ScriptableSingleton<Audio> {
        public List<AudioClip> clips = new List<AudioClip>();
        public AudioClip music;

        public static event Action<bool> onSoundStateChanged;
        public static event Action<bool> onMusicStateChanged;

        private const string SoundKey = "Sound";
        private const string MusicKey = "Music";

        private static AudioSource _soundEffect;
        private static AudioSource _musicSource;

        private static bool isSoundOn => PlayerPrefs.GetInt(SoundKey, 1) == 1;
        private static bool isMusicOn => PlayerPrefs.GetInt(MusicKey, 1) == 1;

        public static AudioSource soundEffect => _soundEffect != null ? _soundEffect : (_soundEffect = MakeSource("SoundEffect"));

        private static AudioSource musicSource {
            get {
                if (_musicSource == null) {
                    _musicSource = MakeSource("Music");
                    _musicSource.clip = instance.music;
                    _musicSource.loop = true;
                    _musicSource.mute = !isMusicOn;
                    _musicSource.Play();
                }
                return _musicSource;
            }
        }

        private static AudioSource MakeSource(string name) {
            var go = new GameObject(name);
            DontDestroyOnLoad(go);
            return go.AddComponent<AudioSource>();
        }

        public static void Play(AudioList audio, float volume = 1) {
            if (isSoundOn) soundEffect.PlayOneShot(instance.clips[(int)audio], volume);
        }

        public void LoadSoundState() {
            onSoundStateChanged?.Invoke(isSoundOn);
        }

        public void LoadMusicState() {
            musicSource.mute = !isMusicOn;
            onMusicStateChanged?.Invoke(isMusicOn);
        }

        public void ToggleSound() {
            PlayerPrefs.SetInt(SoundKey, isSoundOn ? 0 : 1);
            PlayerPrefs.Save();
            LoadSoundState();
        }

        public void ToggleMusic() {
            PlayerPrefs.SetInt(MusicKey, isMusicOn ? 0 : 1);
            PlayerPrefs.Save();
            LoadMusicState();
        }

        /// <summary>Letters and digits only, each word capitalised: "egg crack" gives "EggCrack".</summary>
        public static string GetKey(string name) {
            var key = new StringBuilder();
            var wordStart = true;
            foreach (var c in name) {
                if (!char.IsLetterOrDigit(c)) {
                    wordStart = true;
                    continue;
                }
                key.Append(wordStart ? char.ToUpperInvariant(c) : c);
                wordStart = false;
            }
            return key.ToString();
        }
    }
}
