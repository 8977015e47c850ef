/*
 * Wraps the ad SDK. On Start it creates and preloads a full-screen interstitial and a rewarded
 * one, plus a banner if usingBanner is set, unless the UI data marks ads as removed. Interstitial
 * and rewarded ads are used once each: after a successful show, a new one is created and loaded.
 * The rewarded flow stores the caller's callback and runs it when the ad closes. Update passes the
 * Escape key to the SDK's back handling.
 */
using UnityEngine;
using StartApp;
using ZALVALIX;
using System;

namespace ZALVALIX {
    public class StartApp : ManagerSingleton<StartApp> {
        public BannerAd banner;
        public InterstitialAd interstitialAd;
        public InterstitialAd rewardedVideo;

        /// <summary>
        /// Holds only the latest callback, because each ShowRewardedVideo call replaces it.
        /// </summary>
        private Action rewardVideoCallback;

        public bool usingBanner;

        protected override void Awake() {
            base.Awake();
            AdSdk.Instance.DisableReturnAds();
        }

        // Use this for initialization
        private void Start() {
            // When ads are removed, no ad objects are created, so ShowBanner does nothing and
            // ShowRewardedVideo returns without calling back.
            if (global::UI.Data.instance.isRemoveAds) {
                RemoveAds();
                return;
            }

            CreateInterstitial();
            CreateVideo();
            if (usingBanner) {
                banner = AdSdk.Instance.CreateBanner();
            }
        }

        public void RemoveAds() {
            AdSdk.Instance.DisableReturnAds();
        }

        private void CreateInterstitial() {
            interstitialAd = AdSdk.Instance.CreateInterstitial();
            interstitialAd.RaiseAdLoaded += (sender, e) => {
            };
            interstitialAd.LoadAd(InterstitialAd.AdType.FullScreen);
        }

        private void CreateVideo() {
            rewardedVideo = AdSdk.Instance.CreateInterstitial();
            // The stored callback runs whenever a rewarded ad closes; no separate reward check is
            // made here.
            rewardedVideo.RaiseAdClosed += (sender, e) => {
                rewardVideoCallback?.Invoke();
            };
            rewardedVideo.LoadAd(InterstitialAd.AdType.Rewarded);
        }

        public void ShowBanner() {
            if (banner != null) {
                banner.ShowInPosition(BannerAd.BannerPosition.BOTTOM, null);
            }
        }

        public void HideBanner() {
            if (banner != null) {
                banner.Hide();
            }
        }

        public void ShowRewardedVideo(Action callback) {
            // Returns without calling back when no video is loaded.
            if (rewardedVideo == null || !rewardedVideo.IsReady()) {
                Debug.Log("Start app video not ready");
                return;
            }

            rewardVideoCallback = callback;
            rewardedVideo?.ShowAd();

            // Loads a new rewarded ad for the next request. The shown ad's close handler still
            // reads the shared callback field.
            CreateVideo();
        }

        /// <summary>
        /// Returns true only when an ad was shown. A missing ad is created for a later call and
        /// false is returned; an ad that exists but is not ready also gives false.
        /// </summary>
        public bool ShowInterstitial() {
            if (interstitialAd == null) {
                CreateInterstitial();
                return false;
            }

            if (interstitialAd.IsReady()) {
                interstitialAd.ShowAd();
                CreateInterstitial();
                return true;
            }
            return false;
        }

        void Update() {
            if (Input.GetKeyUp(KeyCode.Escape)) {
                AdSdk.Instance.OnBackPressed();
            }
        }
    }
}
