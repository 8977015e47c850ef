using UnityEngine;

namespace ZALVALIX {
    /// <summary>One scene-wide instance: the last one awake, else the scene's first.</summary>
    public class Singleton<T> : MonoBehaviour where T : MonoBehaviour {
        private static T _instance;

        public static T instance => _instance != null ? _instance : FindObjectOfType<T>();

        protected virtual void Awake() {
            _instance = this as T;
        }
    }
}
