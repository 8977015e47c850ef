// Stand-in for DOTween (Demigiant): tweens stepped each frame on scaled time by the static DOTween class.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core;
using UnityEngine;

namespace DG.Tweening.Core {
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public class TweenerCore<T1, T2, TPlugOptions> : Tweener {
        public TPlugOptions plugOptions;
        internal ABSTweenPlugin<T1, T2, TPlugOptions> plugin;
        internal DOGetter<T1> getter;
        internal DOSetter<T1> setter;
        internal T2 endValue;
        private T1 startValue;
        private bool started;

        // The start value is read on the first step, after the caller has set the options.
        internal override void Apply(float p) {
            if (!started) {
                startValue = getter();
                started = true;
            }
            setter(plugin.Evaluate(plugOptions, startValue, endValue, p, elapsed));
        }
    }
}

namespace DG.Tweening.Plugins.Core {
    public abstract class ABSTweenPlugin<T1, T2, TPlugOptions> {
        /// <summary>The value at elapsed fraction p (elapsed seconds) going from start toward end.</summary>
        public abstract T1 Evaluate(TPlugOptions options, T1 start, T2 end, float p, float elapsed);
    }

    // Moves from start to end (options false) or out to end and back (options true: a punch).
    internal class Vector3Plugin : ABSTweenPlugin<Vector3, Vector3, bool> {
        internal static readonly Vector3Plugin instance = new Vector3Plugin();

        public override Vector3 Evaluate(bool punch, Vector3 start, Vector3 end, float p, float elapsed) {
            return start + (end - start) * (punch ? MathF.Sin(p * MathF.PI) : p);
        }
    }
}

namespace DG.Tweening.Plugins.Core.PathCore { }

namespace DG.Tweening {
    public abstract class Tween {
        internal object target;
        internal float duration, elapsed;
        internal bool killed;

        internal abstract void Apply(float p);
    }

    public abstract class Tweener : Tween { }

    public static class DOTween {
        private static readonly List<Tween> tweens = new List<Tween>();

        static DOTween() {
            Host.lateUpdate += Step;
        }

        public static TweenerCore<T1, T2, TPlugOptions> To<T1, T2, TPlugOptions>(ABSTweenPlugin<T1, T2, TPlugOptions> plugin, DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration) {
            var tween = new TweenerCore<T1, T2, TPlugOptions> { plugin = plugin, getter = getter, setter = setter, endValue = endValue, duration = duration };
            tweens.Add(tween);
            return tween;
        }

        // Steps every live tween; killed ones, finished ones and ones whose target was destroyed are dropped.
        private static void Step() {
            foreach (Tween tween in tweens.ToArray()) {
                if (tween.killed || (tween.target is UnityEngine.Object o && o == null)) {
                    tweens.Remove(tween);
                    continue;
                }
                tween.elapsed = Math.Min(tween.elapsed + Time.deltaTime, tween.duration);
                tween.Apply(tween.duration > 0 ? tween.elapsed / tween.duration : 1);
                if (tween.elapsed >= tween.duration) tweens.Remove(tween);
            }
        }
    }

    public static class TweenSettingsExtensions {
        public static T SetTarget<T>(this T t, object target) where T : Tween {
            t.target = target;
            return t;
        }
    }

    public static class ShortcutExtensions {
        public static Tweener DOScale(this Transform target, float endValue, float duration) {
            return DOTween.To(Vector3Plugin.instance, () => target.localScale, x => target.localScale = x, new Vector3(endValue, endValue, endValue), duration).SetTarget(target);
        }
    }
}
