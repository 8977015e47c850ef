/*
 * Checks the rules under the job tests: when victory may fire, wrapping after the last level, when
 * interstitials and revives are offered, stars kept as indices, tutorial gating, drag and swipe
 * filtering, alert throttling, free help, save migration, record keeping and the order of ad
 * networks. Tests use the same harness as the job tests, and they reach a state quickly by writing
 * straight into singletons and saved data. Screen, touch and ad-network settings changed by a test
 * are put back in finally blocks so that later tests start from defaults.
 */
using System.Collections.Generic;
using System.Linq;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;
using ZALVALIX;
using static Game;

/// <summary>The rules, branches and error paths that the jobs rest on.</summary>
public class RulesTests {
    /// <summary>
    /// Looked up on each read, so it follows the Ball of whatever scene is loaded.
    /// </summary>
    static Vector3 BallAt => Find<Ball>().transform.position;

    /// <summary>
    /// Appends blank entries until the save lists that many levels and does nothing if it already
    /// does; Unlock(12) on a fresh save adds 11.
    /// </summary>
    static void Unlock(int levels) {
        while (LevelManager.Data.instance.levelDatas.Count < levels) LevelManager.Data.instance.levelDatas.Add(new Level.Data());
    }

    [Fact]
    public void VictoryOnlyAfterStartUpAndOnlyOnce() {
        Start();
        // Loading Level_0 directly and running only one frame means a splat count of 0 does not
        // yet count as a win.
        Host.LoadScene("Level_0");
        Host.Frame();
        GameManager.instance.splatCount = 0;
        Assert.False(GameManager.instance.isVictory);
        Host.Run(0.2f);
        GameManager.instance.splatCount = 0;
        // Setting the count to zero twice still counts one win, so winTime is 1 and currentLevel
        // moves on to 1.
        GameManager.instance.splatCount = 0;
        Assert.True(GameManager.instance.isVictory);
        Assert.Equal(1, UI.Data.instance.winTime);
        Assert.Equal(1, LevelManager.Data.instance.currentLevel);
    }

    [Fact]
    public void LastLevelWrapsToTheFirstWithoutARecord() {
        Start();
        Unlock(12);
        Play(11);
        // Winning level 11, the last of 12, wraps currentLevel to 0, records no stars and adds no
        // entry.
        GameManager.instance.splatCount = 0;
        Assert.Equal(0, LevelManager.Data.instance.currentLevel);
        Assert.Equal(-1, LevelManager.Data.instance.levelDatas[11].stars);
        Assert.Equal(12, LevelManager.Data.instance.levelDatas.Count);
    }

    [Fact]
    public void InterstitialFollowsLevelDeathsAndAdRemoval() {
        Start();
        Unlock(12);
        Play(10);
        var data = LevelManager.Data.instance;
        UI.deathCount = 3;
        // At currentLevel 10 with three deaths, game over shows the interstitial and clears the
        // count. At 9 or 19, or with ads removed, no video is shown and the count goes from 3 to
        // 4.
        Assert.Contains("video shown: video", Output(UI.instance.GameOver));
        Assert.Equal(0, UI.deathCount);
        UI.deathCount = 3;
        data.currentLevel = 9;
        Assert.DoesNotContain("video shown: video", Output(UI.instance.GameOver));
        Assert.Equal(4, UI.deathCount);
        data.currentLevel = 19;
        Assert.DoesNotContain("video shown: video", Output(UI.instance.GameOver));
        data.currentLevel = 10;
        UI.Data.instance.isRemoveAds = true;
        Assert.DoesNotContain("video shown: video", Output(UI.instance.GameOver));
        UI.Data.instance.isRemoveAds = false;

        Play(10);
        UI.deathCount = 3;
        // A win with three deaths also shows the interstitial within 1.1 s.
        Assert.Contains("video shown: video", Output(() => { GameManager.instance.splatCount = 0; Host.Run(1.1f); }));
        Play(10);
        Host.Run(30);
        Do("tap UI.Revive");
        UI.deathCount = 3;
        // After a revive, the second time-out shows no interstitial and counts a death instead.
        Assert.DoesNotContain("video shown: video", Output(() => Host.Run(20)));
        Assert.True(GameManager.instance.isGameOver);
        Assert.Equal(4, UI.deathCount);
    }

    [Fact]
    public void GameOverWithAdsRemovedAndNoVideoRestartsWithoutRevive() {
        Start();
        UI.Data.instance.isRemoveAds = true;
        Restart();
        // With ads removed, StartApp creates no banner after the restart.
        Assert.Null(ZALVALIX.StartApp.instance.banner);
        Fill(false);
        // With fill off nothing reloads, and the two calls leave no rewarded video, so game over
        // can offer only the non-revive group.
        Monetization.ShowRewardVideo(null);
        Monetization.ShowRewardVideo(null);
        Host.Run(30);
        var ui = UI.instance;
        Assert.True(ui.gameoverUI.activeSelf && ui.nonReviveGroup.activeSelf && !ui.reviveGroup.activeSelf);
        var first = GameManager.instance;
        Host.Run(10.5f);
        Assert.NotSame(first, GameManager.instance);
    }

    [Fact]
    public void StarsCountFromTheirIndices() {
        Start();
        Do("swipe right");
        Do("swipe up");
        // The extra 8 s before the last swipe lower the result to star index 1, so the first two
        // star objects are active and 1 is stored.
        Host.Run(8);
        Do("swipe left");
        Host.Run(1);
        Assert.Equal(1, UI.instance.StarReach);
        var results = Get<List<GameObject>>(UI.instance, "starsResult");
        Assert.Equal(new[] { true, true, false }, results.Select(r => r.activeSelf));
        Assert.Equal(1, LevelManager.Data.instance.levelDatas[0].stars);
        Do("tap UI.OpenLevel");
        var buttons = Object.FindObjectsOfType<Level>();
        // In the popup, stored index 1 shows two stars, level 1 shows none, and level 2 is still
        // locked.
        Assert.Equal(2, Get<List<GameObject>>(buttons[0], "stars").Count(s => s.activeSelf));
        Assert.Equal(0, Get<List<GameObject>>(buttons[1], "stars").Count(s => s.activeSelf));
        Assert.True(Get<GameObject>(buttons[2], "lockObject").activeSelf);
    }

    [Fact]
    public void TutorialStepDecidesWhichMoveGoesThrough() {
        Start();
        // Tutorial 2 allows a swipe down first, then the drag from (3, 1) to (4, 1); any other
        // move is refused until its step comes.
        GameConfig.instance.tutorialData.tutorials.Add(new Tutorial(2, new List<TutorialAction> {
            new TutorialAction(MoveDirection.Down), new TutorialAction(new Vector3(3, 1), new Vector3(4, 1)) }));
        Play(2);
        var block = Find<InteractiveBlock>();
        Do("drag 3 1 4 1");
        Assert.True(block.transform.position == new Vector3(3, 1));
        Do("swipe right");
        // Right is refused and down goes through, but the ball still rests at (1, 1).
        Do("swipe down");
        Assert.True(BallAt == new Vector3(1, 1));
        Do("swipe up");
        Assert.True(BallAt == new Vector3(1, 1));
        Do("drag 3 1 4 1");
        Assert.True(block.transform.position == new Vector3(4, 1));
        Do("swipe up");
        // With the tutorial over, a swipe up moves the ball freely, to (1, 3).
        Assert.True(BallAt == new Vector3(1, 3));
    }

    [Fact]
    public void DragBlockStopsAtTheScreenEdge() {
        Start();
        Play(2);
        // With the camera moved to x = 6.5, the drag to x = 2 is refused and the block stays at 3,
        // while the drag to x = 4 goes through.
        Camera.main.transform.position = new Vector3(6.5f, 2, -10);
        Do("drag 3 1 2 1");
        Assert.True(Find<InteractiveBlock>().transform.position == new Vector3(3, 1));
        Do("drag 3 1 4 1");
        Assert.True(Find<InteractiveBlock>().transform.position == new Vector3(4, 1));
    }

    [Fact]
    public void ShortPausedAndSlidingSwipesAreIgnored() {
        Start();
        var centre = new Vector2(540, 960);
        Host.SetMouse(centre, true);
        Host.Frame();
        // A 3-pixel mouse move is too short to count as a swipe.
        Host.SetMouse(centre + new Vector2(3, 0), true);
        Host.Frame();
        Host.SetMouse(centre, false);
        Host.Run(1);
        Assert.True(BallAt == new Vector3(1, 1));
        Do("tap UI.OpenSetting");
        Do("swipe right");
        Assert.True(BallAt == new Vector3(1, 1));
        Do("tap UI.CloseSetting");
        Host.SetTouchSupported(true);
        try {
            // While a touch is held, only its first swipe direction counts, so the later upward
            // move is ignored and the ball ends at (5, 1).
            Host.SetTouches(new Touch { phase = TouchPhase.Moved, deltaPosition = new Vector2(100, 0) });
            Host.Frame();
            Host.SetTouches(new Touch { phase = TouchPhase.Moved, deltaPosition = new Vector2(0, 100) });
            Host.Frame();
            Host.SetTouches();
            Host.Run(1);
            Assert.True(BallAt == new Vector3(5, 1));
        } finally {
            Host.SetTouchSupported(false);
        }
    }

    [Fact]
    public void NoWallAlertIsThrottled() {
        Start();
        Play(1);
        Host.SetTouchSupported(true);
        try {
            Host.SetTouches(new Touch { phase = TouchPhase.Moved, deltaPosition = new Vector2(0, 100) });
            Host.Frame();
            Host.Frame();
            // Two frames of the same upward touch give a single alert; once 0.3 s have passed, a
            // second one appears.
            Assert.Single(Object.FindObjectsOfType<Transform>(), t => t.name == "NoWallAlert(Clone)");
            Host.Run(0.3f);
            Assert.Equal(2, Object.FindObjectsOfType<Transform>().Count(t => t.name == "NoWallAlert(Clone)"));
        } finally {
            Host.SetTouches();
            Host.SetTouchSupported(false);
        }
    }

    [Fact]
    public void HelpIsFreeWhenTheNextLevelIsOpenAndRunsOncePerScene() {
        Start();
        Fill(false);
        Monetization.ShowRewardVideo(null);
        Monetization.ShowRewardVideo(null);
        Do("tap UI.SkipLevel");
        // With no video left and level 1 still locked, help does nothing and blockHelp stays
        // false.
        Assert.False(Get<bool>(UI.instance, "blockHelp"));
        Unlock(2);
        Play(0);
        // Once level 1 is unlocked, help wins level 0 without a video; a second use in the same
        // scene paints nothing.
        Do("tap UI.SkipLevel");
        Host.Run(1);
        Assert.True(GameManager.instance.isVictory);
        var floor = Object.FindObjectsOfType<Block>().First(b => b.state == Block.State.Moveable);
        floor.splat = false;
        Do("tap UI.SkipLevel");
        Host.Run(1);
        Assert.False(floor.splat);
    }

    [Fact]
    public void SavedDataIsOnlyMigratedWhenOlder() {
        Start();
        Unlock(3);
        // The version is not changed here, so old level and colour data are left alone even though
        // they are set.
        UI.Data.instance.level = 1;
        UI.Data.instance.newColorDatas.Add(new GameConfig.ColorPair());
        Restart();
        Assert.Equal(3, LevelManager.Data.instance.levelDatas.Count);
        Assert.Equal(0, LevelManager.Data.instance.currentLevel);
        Assert.Single(UI.Data.instance.newColorDatas);
    }
    [Fact]
    public void CompleteLevelKeepsTheBestAndUnlocksTheNextLevelOnce() {
        Game.Start();
        var data = LevelManager.Data.instance;
        // Level 0 is completed three times, with currentLevel reset to 0 each time: (1, 20), (0,
        // 25) and (2, 22) leave stars 2, the largest first argument, and lastRecord 20, the
        // smallest second; the list grows only once, to 2.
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
            // With Unity's fill off, its video is spent and not reloaded; AdMob still provides the
            // interstitial.
            UnityAds.ShowVideo();
            Assert.False(UnityAds.isVideoAvaiable);
            Assert.True(Monetization.isInterstitialAvaiable);
            Assert.True(Monetization.ShowVideo());

            MobileAds.fill = false;
            // AdMob's fill off with both its ads spent leaves no interstitial at all.
            AdMob.Show(AdType.INTERSTITIAL);
            AdMob.ShowRewardVideo(null, null, null);
            Assert.False(Monetization.isInterstitialAvaiable);

            Advertisement.fill = true;
            UnityAds.ShowVideo();
            monetization.networks = new List<Monetization.AdNetwork> { Monetization.AdNetwork.Admob };
            // From here on, only Unity can serve an interstitial, so Show fails while only AdMob
            // is listed and succeeds once Unity follows it.
            Assert.False(Monetization.Show(AdType.INTERSTITIAL));
            monetization.networks = new List<Monetization.AdNetwork> { Monetization.AdNetwork.Admob, Monetization.AdNetwork.Unity };
            Assert.True(Monetization.Show(AdType.INTERSTITIAL));

            var completed = false;
            monetization.rewardedNetWorks = new List<Monetization.AdNetwork>();
            // An empty rewarded list always fails; with Unity listed after AdMob, the reward
            // callback runs.
            Assert.False(Monetization.ShowRewardVideo(() => completed = true));
            monetization.rewardedNetWorks = new List<Monetization.AdNetwork> { Monetization.AdNetwork.Admob, Monetization.AdNetwork.Unity };
            Assert.True(Monetization.ShowRewardVideo(() => completed = true));
            Assert.True(completed);
        } finally {
            Advertisement.fill = MobileAds.fill = true;
            // The singleton outlives the test, so the default order, Unity then AdMob, is put
            // back.
            monetization.networks = new List<Monetization.AdNetwork> { Monetization.AdNetwork.Unity, Monetization.AdNetwork.Admob };
            monetization.rewardedNetWorks = new List<Monetization.AdNetwork> { Monetization.AdNetwork.Unity, Monetization.AdNetwork.Admob };
        }
    }
}
