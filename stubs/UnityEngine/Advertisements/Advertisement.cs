// Stand-in for the Unity Ads plug-in (ad service): test ads ready once loaded, shows finish at once.
using System;
using System.Collections.Generic;

namespace UnityEngine.Advertisements {
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement {
        /// <summary>Set by the host: while false no placement loads.</summary>
        public static bool fill = true;

        private static bool initialized;
        private static readonly HashSet<string> ready = new HashSet<string>();

        public static void Initialize(string gameId, bool testMode) => initialized = true;

        public static void Load(string placementId) {
            if (initialized && fill)
                ready.Add(placementId);
        }

        public static bool IsReady(string placementId) => ready.Contains(placementId);

        // The test user watches to the end; a placement that is not ready fails.
        public static void Show(string placementId, ShowOptions showOptions) {
            if (!ready.Remove(placementId)) {
                showOptions.resultCallback?.Invoke(ShowResult.Failed);
                return;
            }
            Debug.Log("[UnityAds] video shown: " + placementId);
            showOptions.resultCallback?.Invoke(ShowResult.Finished);
        }
    }
}
