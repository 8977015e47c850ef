using System;
using UnityEngine;

namespace ZALVALIX {
    public static class YieldInstruction {
        /// <summary>Calls back each frame with t going from 0 to 1 over duration (scaled time); ends after t = 1.</summary>
        public class WhileLoop : CustomYieldInstruction {
            private readonly float start = Time.time;
            private readonly float duration;
            private readonly Action<float> action;

            public WhileLoop(float duration, Action<float> action) {
                this.duration = duration;
                this.action = action;
            }

            public override bool keepWaiting {
                get {
                    var t = Mathf.Clamp01((Time.time - start) / duration);
                    action(t);
                    return t < 1;
                }
            }
        }
    }
}
