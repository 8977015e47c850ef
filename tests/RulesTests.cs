using System.Collections.Generic;
using GoogleMobileAds.Api;
using UnityEngine.Advertisements;
using Xunit;
using ZALVALIX;

public class RulesTests {
    [Fact]
    public void CompleteLevelKeepsTheBestAndUnlocksTheNextLevelOnce() {
        Game.Start();
        var data = LevelManager.Data.instance;
        LevelManager.instance.CompleteLevel(1, 20);
        data.currentLevel = 0;
        LevelManager.instance.CompleteLevel(0, 25);
        data.currentLevel = 0;
        LevelManager.instance.CompleteLevel(2, 22);

        Assert.Equal(2, data.levelDatas.Count);
        Assert.Equal(2, data.levelDatas[0].stars);
        Assert.Equal(20, data.levelDatas[0].lastRecord);
        Assert.Equal(-1, data.levelDatas[1].stars);
        Assert.Equal(1, data.currentLevel);
    }

    [Fact]
    public void MonetizationWalksItsNetworkOrder() {
        Game.Start();
        var monetization = Monetization.instance;
        try {
            Advertisement.fill = false;
            UnityAds.ShowVideo();
            Assert.False(UnityAds.isVideoAvaiable);
            Assert.True(Monetization.isInterstitialAvaiable);
            Assert.True(Monetization.ShowVideo());

            MobileAds.fill = false;
            AdMob.Show(AdType.INTERSTITIAL);
            AdMob.ShowRewardVideo(null, null, null);
            Assert.False(Monetization.isInterstitialAvaiable);

            Advertisement.fill = true;
            UnityAds.ShowVideo();
            monetization.networks = new List<Monetization.AdNetwork> { Monetization.AdNetwork.Admob };
            Assert.False(Monetization.Show(AdType.INTERSTITIAL));
            monetization.networks = new List<Monetization.AdNetwork> { Monetization.AdNetwork.Admob, Monetization.AdNetwork.Unity };
            Assert.True(Monetization.Show(AdType.INTERSTITIAL));

            var completed = false;
            monetization.rewardedNetWorks = new List<Monetization.AdNetwork>();
            Assert.False(Monetization.ShowRewardVideo(() => completed = true));
            monetization.rewardedNetWorks = new List<Monetization.AdNetwork> { Monetization.AdNetwork.Admob, Monetization.AdNetwork.Unity };
            Assert.True(Monetization.ShowRewardVideo(() => completed = true));
            Assert.True(completed);
        } finally {
            Advertisement.fill = MobileAds.fill = true;
            monetization.networks = new List<Monetization.AdNetwork> { Monetization.AdNetwork.Unity, Monetization.AdNetwork.Admob };
            monetization.rewardedNetWorks = new List<Monetization.AdNetwork> { Monetization.AdNetwork.Unity, Monetization.AdNetwork.Admob };
        }
    }
}
