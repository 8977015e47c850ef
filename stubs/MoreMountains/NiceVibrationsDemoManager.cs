// Stand-in for Nice Vibrations (More Mountains): the demo manager's light impact is a plain device vibration.
using UnityEngine;

namespace MoreMountains.NiceVibrations {
    public class NiceVibrationsDemoManager : MonoBehaviour {
        public void TriggerLightImpact() {
            Handheld.Vibrate();
        }
    }
}
