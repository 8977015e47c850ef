/*
 * Wraps Unity Ads behind two placements, a plain video and a rewarded video, with a static
 * constructor that initializes in test mode and loads both on first access to the class. Each show
 * method refuses and starts a new load when its placement is not ready. Otherwise it shows the
 * placement and reloads it from the result callback, so a later call can find it ready again.
 */
using System;
using UnityEngine.Advertisements;

namespace ZALVALIX {
    /// <summary>Unity Ads wrapper: loads its placements on first use and reloads each after it shows.</summary>
    public static class UnityAds {
        private const string GameId = "1234567";
        private const string VideoId = "video";
        private const string RewardVideoId = "rewardedVideo";

        static UnityAds() {
            Advertisement.Initialize(GameId, true);
            Advertisement.Load(VideoId);
            Advertisement.Load(RewardVideoId);
        }

        public static bool isVideoAvaiable => Advertisement.IsReady(VideoId);
        public static bool isRewardVideoAvaiable => Advertisement.IsReady(RewardVideoId);

        public static bool ShowVideo() {
            if (!isVideoAvaiable) {
                Advertisement.Load(VideoId);
                return false;
            }
            Advertisement.Show(VideoId, new ShowOptions { resultCallback = result => Advertisement.Load(VideoId) });
            return true;
        }

        public static bool ShowRewardVideo(Action onCompleted, Action onSkipped, Action onCancelled) {
            if (!isRewardVideoAvaiable) {
                Advertisement.Load(RewardVideoId);
                return false;
            }
            Advertisement.Show(RewardVideoId, new ShowOptions {
                resultCallback = result => {
                    Advertisement.Load(RewardVideoId);
                    // Only Finished calls onCompleted; Skipped calls onSkipped, and any other
                    // result, Failed included, calls onCancelled.
                    switch (result) {
                        case ShowResult.Finished: onCompleted?.Invoke(); break;
                        case ShowResult.Skipped: onSkipped?.Invoke(); break;
                        default: onCancelled?.Invoke(); break;
                    }
                }
            });
            return true;
        }
    }
}
