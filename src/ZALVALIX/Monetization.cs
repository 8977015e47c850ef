/*
 * Picks which ad network serves each request by walking an ordered list and stopping at the first
 * network that reports success. Interstitial, banner and plain video calls follow networks, while
 * rewarded checks and shows follow rewardedNetWorks, so each order can be set on its own in the
 * asset. Every static member reads the shared instance, which must exist before any of them is
 * used. The UnityAds and AdMob wrappers do the real work; this class picks the order, returns
 * whether anything showed, and logs the outcome when showKRLog is on.
 */
using System;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

namespace ZALVALIX
{
    public class Monetization : ScriptableSingleton<Monetization>
    {
        public enum AdNetwork
        {
            Unity, Admob
        }

        /// <summary>
        /// When set, every show and hide call logs which network succeeded or that none did.
        /// </summary>
        [PropertyOrder(1)]
        public bool showKRLog;

        [PropertyOrder(1)]
        public bool showDummyClient;

        /// <summary>
        /// Priority order for interstitial, banner and plain video calls, first entry tried first.
        /// A network listed twice is tried twice, and an empty list makes every such call fail.
        /// </summary>
        public List<AdNetwork> networks = new List<AdNetwork> { AdNetwork.Unity, AdNetwork.Admob };
        /// <summary>
        /// Separate order for rewarded checks and shows, so rewarded ads can prefer a different
        /// network from interstitials.
        /// </summary>
        public List<AdNetwork> rewardedNetWorks = new List<AdNetwork> { AdNetwork.Unity, AdNetwork.Admob };

        /// <summary>
        /// True as soon as any network in networks has an interstitial ready. For AdMob the null
        /// check comes first, so IsLoaded is never called on a missing ad. Example: with Unity then
        /// Admob and no Unity video ready, the answer rests on the AdMob interstitial.
        /// </summary>
        public static bool isInterstitialAvaiable
        {
            get {
                for (var i = 0; i < instance.networks.Count; i++)
                {
                    var network = instance.networks[i];
                    switch (network)
                    {
                        case AdNetwork.Unity:
                            if (UnityAds.isVideoAvaiable)
                            {
                                return true;
                            }
                            break;

                        case AdNetwork.Admob:
                            var isLoaded = AdMob.interstitialAd != null && AdMob.interstitialAd.IsLoaded();
                            if (isLoaded)
                            {
                                return true;
                            }
                            break;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Same walk as isInterstitialAvaiable, but over rewardedNetWorks and each network's
        /// rewarded ad; an empty list gives false.
        /// </summary>
        public static bool isRewardVideoAvaiable
        {
            get {
                for (var i = 0; i < instance.rewardedNetWorks.Count; i++)
                {
                    var network = instance.rewardedNetWorks[i];
                    switch (network)
                    {
                        case AdNetwork.Unity:
                            if (UnityAds.isRewardVideoAvaiable)
                            {
                                return true;
                            }
                            break;

                        case AdNetwork.Admob:
                            var isLoaded = AdMob.rewardVideoAds != null && AdMob.rewardVideoAds.IsLoaded();
                            if (isLoaded)
                            {
                                return true;
                            }
                            break;
                    }
                }

                return false;
            }
        }

        public override void OnInitialized()
        {
            base.OnInitialized();
        }

        /// <summary>
        /// Unity only handles interstitials: it skips other types, tries the first INTERSTITIAL
        /// entry once, and leaves the array after that attempt whether or not it worked. AdMob
        /// receives the whole array. Example: a call with no INTERSTITIAL entry passes over Unity
        /// and is decided by AdMob.Show.
        /// </summary>
        public static bool Show(params AdType[] types)
        {
            for (var i = 0; i < instance.networks.Count; i++)
            {
                var network = instance.networks[i];
                switch (network)
                {
                    case AdNetwork.Unity:
                        var result = false;
                        foreach (var adType in types)
                        {
                            if (adType != AdType.INTERSTITIAL)
                                continue;
                            result = UnityAds.ShowVideo();
                            if (result)
                            {
                                if (instance.showKRLog)
                                    Debug.Log($"Call [Show(params AdType[] types)] successful with network: {AdNetwork.Unity}");
                                return true;
                            }
                            break;
                        }

                        break;

                    case AdNetwork.Admob:
                        var adMobResult = AdMob.Show(types);
                        if (adMobResult)
                        {
                            if (instance.showKRLog)
                                Debug.Log($"Call [Show(params AdType[] types)] successful with network: {AdNetwork.Admob}");
                            return true;
                        }
                        break;
                }
            }

            if (instance.showKRLog)
                Debug.Log("No network match with result: Show(params AdType[] types)");
            return false;
        }

        /// <summary>
        /// Only AdMob can hide ads here; Unity entries are passed over, so with no Admob entry
        /// nothing is hidden and only the log line runs.
        /// </summary>
        public static void Hide(params AdType[] types)
        {
            for (var i = 0; i < instance.networks.Count; i++)
            {
                var network = instance.networks[i];
                switch (network)
                {
                    case AdNetwork.Admob:
                        var result = AdMob.Hide(types);
                        if (result)
                        {
                            if (instance.showKRLog)
                                Debug.Log($"Call [Hide(params AdType[] types)] successful with network: {AdNetwork.Admob}");
                            return;
                        }
                        break;
                }
            }

            if (instance.showKRLog)
                Debug.Log($"No network match with result: [Hide(params AdType[] types)]");
        }

        /// <summary>
        /// Shows a non-rewarded video through the first network that accepts: Unity's video or an
        /// AdMob interstitial. Returns false when every listed network refuses.
        /// </summary>
        public static bool ShowVideo()
        {
            for (var i = 0; i < instance.networks.Count; i++)
            {
                var network = instance.networks[i];
                switch (network)
                {
                    case AdNetwork.Unity:
                        var result = UnityAds.ShowVideo();
                        if (result)
                        {
                            if (instance.showKRLog)
                                Debug.Log($"Call [ShowVideo()] successful with network: {AdNetwork.Unity}");
                            return true;
                        }
                        break;

                    case AdNetwork.Admob:
                        var adMobResult = AdMob.Show(AdType.INTERSTITIAL);
                        if (adMobResult)
                        {
                            if (instance.showKRLog)
                                Debug.Log($"Call [ShowVideo()] successful with network: {AdNetwork.Admob}");
                            return true;
                        }
                        break;
                }
            }

            if (instance.showKRLog)
                Debug.Log("No network match with result: [ShowVideo()]");
            return false;
        }

        /// <summary>
        /// The callbacks go to the first network in rewardedNetWorks that accepts, so at most one
        /// network gets them. Only the list order matters, not the case order in the switch. When
        /// no network accepts, it returns false without calling any callback here.
        /// </summary>
        public static bool ShowRewardVideo(Action onCompleted, Action onSkipped = null, Action onCancelled = null)
        {
            var result = false;
            for (var i = 0; i < instance.rewardedNetWorks.Count; i++)
            {
                var network = instance.rewardedNetWorks[i];
                switch (network)
                {
                    case AdNetwork.Admob:
                        result = AdMob.ShowRewardVideo(onCompleted, onSkipped, onCancelled);
                        if (result)
                        {
                            if (instance.showKRLog)
                                Debug.Log($"Call [ShowRewardVideo()] successful with network: {AdNetwork.Admob}");
                            return true;
                        }
                        break;

                    case AdNetwork.Unity:
                        result = UnityAds.ShowRewardVideo(onCompleted, onSkipped, onCancelled);
                        if (result)
                        {
                            if (instance.showKRLog)
                                Debug.Log($"Call [ShowRewardVideo()] successful with network: {AdNetwork.Unity}");
                            return true;
                        }
                        break;
                }
            }

            if (instance.showKRLog)
                Debug.Log($"No network match with result: [ShowRewardVideo()]");
            return false;
        }
    }
}
