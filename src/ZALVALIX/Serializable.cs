using UnityEngine;

namespace ZALVALIX {
    /// <summary>Data kept in PlayerPrefs as JSON under the type's full name, saved on quit or focus loss.</summary>
    public class Serializable<T> where T : new() {
        private static T _instance;

        public static T instance {
            get {
                if (_instance == null) {
                    _instance = new T();
                    if (PlayerPrefs.HasKey(key)) JsonUtility.FromJsonOverwrite(PlayerPrefs.GetString(key), _instance);
                    Application.quitting += Save;
                    Application.focusChanged += focus => { if (!focus) Save(); };
                }
                return _instance;
            }
        }

        private static string key => typeof(T).FullName;

        private static void Save() {
            PlayerPrefs.SetString(key, JsonUtility.ToJson(_instance));
            PlayerPrefs.Save();
        }
    }
}
