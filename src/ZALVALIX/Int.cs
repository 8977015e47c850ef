using UnityEngine;

namespace ZALVALIX {
    public static class Int {
        public static int clamp(this int value, int min, int max) => Mathf.Clamp(value, min, max);
        public static int floor(float value) => Mathf.FloorToInt(value);
    }
}
