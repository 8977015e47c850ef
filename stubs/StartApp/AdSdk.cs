// Stand-in for the StartApp ad SDK (ad service): test ads load at once and close as soon as shown.
using System;
using UnityEngine;

namespace StartApp {
    public class AdSdk {
        /// <summary>Set by the host: while false no ad loads.</summary>
        public static bool fill = true;

        public static AdSdk Instance { get; } = new AdSdk();

        /// <summary>
        /// Only logs in this stub; the SDK stops the ads it shows when the user returns to the app.
        /// </summary>
        public void DisableReturnAds() => Debug.Log("[StartApp] return ads disabled");

        public InterstitialAd CreateInterstitial() => new InterstitialAd();

        public BannerAd CreateBanner() => new BannerAd();

        public void OnBackPressed() => Debug.Log("[StartApp] back pressed");
    }

    public class InterstitialAd {
        public enum AdType { FullScreen, Rewarded }

        public event EventHandler RaiseAdLoaded;
        public event EventHandler RaiseAdClosed;
        private AdType type;
        private bool ready;

        public void LoadAd(AdType type) {
            this.type = type;
            ready = AdSdk.fill;
            if (ready)
                RaiseAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public bool IsReady() => ready;

        public void ShowAd() {
            if (!ready)
                return;
            ready = false;
            Debug.Log("[StartApp] " + type + " ad shown");
            RaiseAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }

    public class BannerAd {
        public enum BannerPosition { BOTTOM }

        public void ShowInPosition(BannerPosition position, string tag) {
            if (AdSdk.fill)
                Debug.Log("[StartApp] banner shown at " + position);
        }

        public void Hide() => Debug.Log("[StartApp] banner hidden");
    }
}
