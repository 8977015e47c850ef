using System.Collections;
using UnityEngine;

namespace ZALVALIX {
    public static class Corountine {
        public static Coroutine Invoke(this IEnumerator routine, MonoBehaviour behaviour) => behaviour.StartCoroutine(routine);
    }
}
