using System;
using GoogleMobileAds.Api;
using UnityEngine;

namespace ZALVALIX {
    /// <summary>Google Mobile Ads wrapper: loads its ads on first use and reloads each after it shows.</summary>
    public static class AdMob {
        // Google's published test ad units.
        private const string InterstitialId = "ca-app-pub-3940256099942544/1033173712";
        private const string RewardVideoId = "ca-app-pub-3940256099942544/5224354917";
        private const string BannerId = "ca-app-pub-3940256099942544/6300978111";

        public static InterstitialAd interstitialAd;
        public static RewardBasedVideoAd rewardVideoAds;

        private static BannerView banner;
        private static bool bannerLoaded;
        private static bool bannerShown;

        private static bool rewarded;
        private static Action onRewardCompleted;
        private static Action onRewardCancelled;

        static AdMob() {
            LoadInterstitial();
            rewardVideoAds = RewardBasedVideoAd.Instance;
            rewardVideoAds.OnAdFailedToLoad += OnAdFailedToLoad;
            rewardVideoAds.OnAdRewarded += (sender, e) => rewarded = true;
            rewardVideoAds.OnAdClosed += (sender, e) => {
                var callback = rewarded ? onRewardCompleted : onRewardCancelled;
                onRewardCompleted = onRewardCancelled = null;
                rewardVideoAds.LoadAd(Request(), RewardVideoId);
                callback?.Invoke();
            };
            rewardVideoAds.LoadAd(Request(), RewardVideoId);
        }

        private static AdRequest Request() => new AdRequest.Builder().Build();

        private static void OnAdFailedToLoad(object sender, AdFailedToLoadEventArgs e) {
            Debug.Log("[AdMob] ad failed to load: " + e.Message);
        }

        // An interstitial serves once, so a fresh one is made for each load.
        private static void LoadInterstitial() {
            interstitialAd = new InterstitialAd(InterstitialId);
            interstitialAd.OnAdFailedToLoad += OnAdFailedToLoad;
            interstitialAd.OnAdClosed += (sender, e) => LoadInterstitial();
            interstitialAd.LoadAd(Request());
        }

        /// <summary>Shows each ad type that is ready; an ad that is not is requested again.</summary>
        public static bool Show(params AdType[] types) {
            var shown = false;
            foreach (var type in types) {
                switch (type) {
                    case AdType.INTERSTITIAL:
                        if (interstitialAd.IsLoaded()) {
                            interstitialAd.Show();
                            shown = true;
                        } else {
                            interstitialAd.LoadAd(Request());
                        }
                        break;

                    case AdType.BANNER_BOTTOM:
                        if (banner == null) {
                            banner = new BannerView(BannerId, AdSize.Banner, AdPosition.Bottom);
                            banner.OnAdFailedToLoad += OnAdFailedToLoad;
                            banner.OnAdLoaded += (sender, e) => bannerLoaded = true;
                        }
                        // A banner shows itself once loaded.
                        if (bannerLoaded) {
                            banner.Show();
                        } else {
                            banner.LoadAd(Request());
                        }
                        bannerShown = bannerLoaded;
                        shown |= bannerLoaded;
                        break;
                }
            }
            return shown;
        }

        /// <summary>Only the banner can be hidden.</summary>
        public static bool Hide(params AdType[] types) {
            foreach (var type in types) {
                if (type == AdType.BANNER_BOTTOM && bannerShown) {
                    banner.Hide();
                    bannerShown = false;
                    return true;
                }
            }
            return false;
        }

        /// <summary>Completed when the user earned the reward, cancelled when the ad closed without it.</summary>
        public static bool ShowRewardVideo(Action onCompleted, Action onSkipped, Action onCancelled) {
            if (!rewardVideoAds.IsLoaded()) {
                rewardVideoAds.LoadAd(Request(), RewardVideoId);
                return false;
            }
            rewarded = false;
            onRewardCompleted = onCompleted;
            onRewardCancelled = onCancelled;
            rewardVideoAds.Show();
            return true;
        }
    }
}
