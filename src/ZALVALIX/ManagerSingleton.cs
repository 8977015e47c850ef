using UnityEngine;

namespace ZALVALIX {
    /// <summary>The first instance lives on across scenes; later ones remove themselves.</summary>
    public class ManagerSingleton<T> : MonoBehaviour where T : MonoBehaviour {
        private static T _instance;

        public static T instance => _instance != null ? _instance : (_instance = FindObjectOfType<T>());

        protected virtual void Awake() {
            if (_instance != null && _instance != this) {
                Destroy(gameObject);
                return;
            }
            _instance = this as T;
            DontDestroyOnLoad(gameObject);
        }
    }
}
