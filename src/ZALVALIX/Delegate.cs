using System;
using System.Collections;
using UnityEngine;

namespace ZALVALIX {
    public static class Delegate {
        /// <summary>Runs action after delay seconds of real time, so it fires while the game is paused.</summary>
        public static void Schedule(this MonoBehaviour behaviour, float delay, Action action) {
            behaviour.StartCoroutine(Wait(delay, action));
        }

        private static IEnumerator Wait(float delay, Action action) {
            yield return new WaitForSecondsRealtime(delay);
            action();
        }
    }
}
