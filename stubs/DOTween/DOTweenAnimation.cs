// Stand-in for DOTween's DOTweenAnimation component: its tween is a short punch of the transform's scale.
using DG.Tweening.Plugins.Core;
using UnityEngine;

namespace DG.Tweening {
    public class DOTweenAnimation : MonoBehaviour {
        public float duration = 0.3f;

        private Tween tween;
        private Vector3 baseScale;

        // Replays the punch (up 20% and back) from the resting scale, stopping the one under way.
        public void DORestart(bool fromHere) {
            if (tween == null) baseScale = transform.localScale;
            else tween.killed = true;
            transform.localScale = baseScale;
            var punch = DOTween.To(Vector3Plugin.instance, () => transform.localScale, x => transform.localScale = x, baseScale * 1.2f, duration).SetTarget(transform);
            punch.plugOptions = true;
            tween = punch;
        }
    }
}
