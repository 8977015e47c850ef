using UnityEngine;

namespace ZALVALIX {
    /// <summary>One asset loaded from Resources by the type's name, or a fresh one.</summary>
    public class ScriptableSingleton<T> : ScriptableObject where T : ScriptableSingleton<T> {
        private static T _instance;

        public static T instance {
            get {
                if (_instance == null) {
                    _instance = Resources.Load<T>(typeof(T).Name);
                    if (_instance == null) _instance = CreateInstance<T>();
                }
                return _instance;
            }
        }

        private static bool initialized;

        /// <summary>Runs OnInitialized once, when the asset is first set up by its owner.</summary>
        public static void Init() {
            if (initialized) return;
            initialized = true;
            instance.OnInitialized();
        }

        public virtual void OnInitialized() { }
    }
}
