// Stand-in for DOTween Pro's spiral plugin: moves a position round an axis on a spiral.
using System;
using DG.Tweening.Plugins.Core;
using UnityEngine;

namespace DG.Tweening {
    public enum SpiralMode { Expand, ExpandThenContract }
}

namespace DG.Tweening.Plugins.Options {
    public struct SpiralOptions {
        public SpiralMode mode;
        public float speed, frequency, depth;
        public bool snapping;
    }
}

namespace DG.Tweening.Plugins {
    using DG.Tweening.Plugins.Options;

    public class SpiralPlugin : ABSTweenPlugin<Vector3, Vector3, SpiralOptions> {
        private static SpiralPlugin instance;

        public static SpiralPlugin Get() {
            return instance ??= new SpiralPlugin();
        }

        // end is the axis: frequency turns round it, radius speed * elapsed (back to 0 at the end for
        // ExpandThenContract), moving depth along it over the tween.
        public override Vector3 Evaluate(SpiralOptions options, Vector3 start, Vector3 end, float p, float elapsed) {
            Vector3 axis = end.normalized;
            Vector3 u = Vector3.Cross(axis, MathF.Abs(axis.y) < 0.9f ? Vector3.up : Vector3.right).normalized;
            Vector3 v = Vector3.Cross(axis, u);
            float radius = options.speed * elapsed;
            if (options.mode == SpiralMode.ExpandThenContract && p > 0.5f) radius *= (1 - p) / p;
            float angle = p * options.frequency * 2 * MathF.PI;
            Vector3 pos = start + (u * MathF.Cos(angle) + v * MathF.Sin(angle)) * radius + axis * (options.depth * p);
            return options.snapping ? new Vector3(MathF.Round(pos.x), MathF.Round(pos.y), MathF.Round(pos.z)) : pos;
        }
    }
}
