/*
 * Extension helpers that return changed copies of Unity vectors; the struct they extend is never
 * modified.
 */
using UnityEngine;

namespace ZALVALIX {
    public static class Vector {
        /// <summary>A copy with the given components replaced.</summary>
        public static Vector3 set(this Vector3 v, float? x = null, float? y = null, float? z = null) {
            // A null argument keeps the source component, so v.set(y: 0) on (1, 2, 3) gives (1, 0,
            // 3).
            return new Vector3(x ?? v.x, y ?? v.y, z ?? v.z);
        }

        /// <summary>Rounds the chosen components (all by default).</summary>
        public static Vector3 round(this Vector3 v, bool x = true, bool y = true, bool z = true) {
            // Halves go to the even neighbour: 2.5 rounds to 2 and 3.5 to 4.
            return new Vector3(x ? Mathf.Round(v.x) : v.x, y ? Mathf.Round(v.y) : v.y, z ? Mathf.Round(v.z) : v.z);
        }

        public static Vector3 floor(this Vector3 v) => new Vector3(Mathf.Floor(v.x), Mathf.Floor(v.y), Mathf.Floor(v.z));

        public static Vector2 abs(this Vector2 v) => new Vector2(Mathf.Abs(v.x), Mathf.Abs(v.y));
    }
}
