using UnityEngine;

namespace ZALVALIX {
    public static class Float {
        public static float clamp(this float value, float min, float max) => Mathf.Clamp(value, min, max);
        public static float abs(this float value) => Mathf.Abs(value);
        public static float round(this float value) => Mathf.Round(value);
        public static float floor(this float value) => Mathf.Floor(value);
    }
}
