// Stand-in for the Google Mobile Ads plug-in (ad service): test ads load at once and close as soon as shown.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api {
    public class InterstitialAd {
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdClosed;
        private bool loaded;

        /// <summary>
        /// The ad unit id is ignored in this stub; the plug-in loads ads for that unit.
        /// </summary>
        public InterstitialAd(string adUnitId) { }

        public void LoadAd(AdRequest request) => loaded = MobileAds.Fill(this, OnAdFailedToLoad);

        public bool IsLoaded() => loaded;

        public void Show() {
            if (!loaded)
                return;
            loaded = false;
            Debug.Log("[AdMob] interstitial shown");
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }

    public class RewardBasedVideoAd {
        public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();

        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;
        private bool loaded;

        private RewardBasedVideoAd() { }

        public void LoadAd(AdRequest request, string adUnitId) => loaded = MobileAds.Fill(this, OnAdFailedToLoad);

        public bool IsLoaded() => loaded;

        // The test user watches to the end: rewarded, then closed.
        public void Show() {
            if (!loaded)
                return;
            loaded = false;
            Debug.Log("[AdMob] reward video shown");
            OnAdRewarded?.Invoke(this, new Reward());
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }

    public class BannerView {
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        private readonly AdPosition position;
        private bool loaded;

        /// <summary>
        /// adUnitId and adSize are ignored here; the plug-in requests a banner of that size for
        /// that unit.
        /// </summary>
        public BannerView(string adUnitId, AdSize adSize, AdPosition position) {
            this.position = position;
        }

        // A loaded banner shows itself.
        public void LoadAd(AdRequest request) {
            loaded = MobileAds.Fill(this, OnAdFailedToLoad);
            if (!loaded)
                return;
            Show();
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public void Show() {
            if (loaded)
                Debug.Log("[AdMob] banner shown at " + position);
        }

        public void Hide() => Debug.Log("[AdMob] banner hidden");
    }
}
