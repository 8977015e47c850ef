/*
 * Extension methods that start a spiral tween through SpiralPlugin, on a Transform's local
 * position or on a Rigidbody's position. Both overloads take the same steps. They replace a
 * near-zero speed with 1 and a null or zero axis with forward, create the tweener with the axis as
 * its end value, and copy mode, speed, frequency, depth and snapping into its plug options.
 */
namespace DG.Tweening
{
    using DG.Tweening;
    using DG.Tweening.Core;
    using DG.Tweening.Plugins;
    using DG.Tweening.Plugins.Core.PathCore;
    using DG.Tweening.Plugins.Options;
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.Playables;
    using UnityEngine.U2D;
    using UnityEngine.UI;

    public static class DOTweenProShortcuts
    {
        /// <summary>
        /// Creates a SpiralPlugin once when the class is first touched; the instance is not kept.
        /// </summary>
        static DOTweenProShortcuts()
        {
            new SpiralPlugin();
        }

        public static Tweener DOSpiral(this Transform target, float duration, Vector3? axis = null, SpiralMode mode = SpiralMode.Expand, float speed = 1f, float frequency = 10f, float depth = 0f, bool snapping = false)
        {
            // Mathf.Approximately also catches tiny values such as 1e-8.
            if (Mathf.Approximately(speed, 0f))
            {
                speed = 1f;
            }
            if ((axis == null) || (axis == Vector3.zero))
            {
                axis = Vector3.forward;
            }
            // Writes localPosition directly. The transform is set as the tween target so the tween
            // can be found or killed by target.
            TweenerCore<Vector3, Vector3, SpiralOptions> core = DOTween.To(SpiralPlugin.Get(), () => target.localPosition, x => target.localPosition = x, axis.Value, duration).SetTarget(target);
            core.plugOptions.mode = mode;
            core.plugOptions.speed = speed;
            core.plugOptions.frequency = frequency;
            core.plugOptions.depth = depth;
            core.plugOptions.snapping = snapping;
            return core;
        }

        public static Tweener DOSpiral(this Rigidbody target, float duration, Vector3? axis = null, SpiralMode mode = SpiralMode.Expand, float speed = 1f, float frequency = 10f, float depth = 0f, bool snapping = false)
        {
            if (Mathf.Approximately(speed, 0f))
            {
                speed = 1f;
            }
            if ((axis == null) || (axis == Vector3.zero))
            {
                axis = Vector3.forward;
            }
            // Reads the world position and writes through MovePosition.
            TweenerCore<Vector3, Vector3, SpiralOptions> core = DOTween.To(SpiralPlugin.Get(), () => target.position, target.MovePosition, axis.Value, duration).SetTarget(target);
            core.plugOptions.mode = mode;
            core.plugOptions.speed = speed;
            core.plugOptions.frequency = frequency;
            core.plugOptions.depth = depth;
            core.plugOptions.snapping = snapping;
            return core;
        }
    }
}
