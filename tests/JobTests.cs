/*
 * Plays the game's jobs end to end: most tests boot a fresh temporary save with Start, drive the
 * game with text commands through Do (swipe, drag, tap, key, touches, pause, resume), advance
 * simulated time with Host.Run or Host.Frame, and assert on scene objects, saved data and captured
 * console output. The game keeps its state in static singletons, so tests cannot run side by side
 * and each one resets that state by starting again. Restart reuses the same save folder, which
 * lets a test check what survives a new run of the program.
 */
using System.Linq;
using Assets.SimpleAndroidNotifications;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;
using ZALVALIX;
using static Game;

/// <summary>One test a job of the game, played through the example's scenes and input.</summary>
public class JobTests {
    /// <summary>
    /// Instance members that are not public, used to invoke private methods and read a private
    /// property by reflection in the last test.
    /// </summary>
    const System.Reflection.BindingFlags Flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
    /// <summary>
    /// Looked up on each read, so it always follows whichever Ball the current scene holds after a
    /// level is loaded.
    /// </summary>
    static Vector3 BallAt => Find<Ball>().transform.position;

    [Fact]
    public void BootOpensTheSavedLevelAndDropsTheLoader() {
        Start();
        Assert.Equal(0, GameManager.instance.level);
        // The new value survives only if quitting writes the save, because Start clears the
        // in-memory data singletons and reads them back from the folder.
        LevelManager.Data.instance.currentLevel = 2;
        Restart();
        Assert.Equal(2, GameManager.instance.level);
        // An InteractiveBlock is what these tests use to tell that level 2's scene is the one
        // loaded.
        Assert.NotNull(Find<InteractiveBlock>());
        // Start has already run 2.5 s; two more seconds are needed before the Loader object is
        // gone.
        Host.Run(2);
        Assert.Null(Find<global::Loader>());
        // The splat material must have been tinted with the splatColor of one of the configured
        // colour pairs.
        var splat = GameConfig.instance.data.splatMaterial.color;
        Assert.Contains(GameConfig.instance.data.colors, c => c.splatColor.Equals(splat));
    }

    [Fact]
    public void SwipeSlidesToTheWallPaintingTheWay() {
        Start();
        // From its start cell (1, 1), the ball slides right until it hits the wall at (5, 1), and
        // splatCount then reads 6.
        Do("swipe right");
        Assert.True(BallAt == new Vector3(5, 1));
        Assert.Equal(6, GameManager.instance.splatCount);
        Assert.True(Object.FindObjectsOfType<Block>().Where(b => b.transform.position.y == 1 && b.state == Block.State.Moveable).All(b => b.splat));

        Play(1);
        // Hitting the wall in level 1 prints a vibration, and the ball comes to rest at z = -1.
        Assert.Contains("[Vibrate]", Output(() => Do("swipe right")));
        Assert.True(BallAt == new Vector3(3, 1, -1));
        Do("swipe left");
        Do("swipe up");
        Assert.True(BallAt == new Vector3(1, 1));
        // An alert time was recorded, yet no NoWallAlert clone is left in the scene once the
        // commands return.
        Assert.True(Get<float>(UI.instance, "lastAlertTime") > 0);
        Assert.DoesNotContain(Object.FindObjectsOfType<Transform>(), t => t.name == "NoWallAlert(Clone)");
    }

    [Fact]
    public void DragBlockFollowsThePointerUntilStopped() {
        Start();
        Play(2);
        var block = Find<InteractiveBlock>();
        Do("swipe down");
        Assert.True(BallAt == new Vector3(1, 1));
        // Dragging left toward x = 0 halts at (2, 1), one cell right of the ball at (1, 1); the
        // next drag, toward x = 6, halts at x = 5.
        Do("drag 3 1 0 1");
        Assert.True(block.transform.position == new Vector3(2, 1));
        Do("drag 2 1 6 1");
        Assert.True(block.transform.position == new Vector3(5, 1));
    }

    [Fact]
    public void TimerCountsDownAndEndsTheLevel() {
        Start();
        var ui = UI.instance;
        // The runs add up to 10, 26 and 31 s after Start: first star 1 with a white counter, then
        // star -1 with a red one, then the timer reaches "0" and ends the game.
        Host.Run(10);
        Assert.Equal("19", ui.timeCounter.text);
        Assert.Equal(1, ui.StarReach);
        Assert.Equal(Color.white, ui.timeCounter.color);
        Assert.True(ui.filler.fillAmount < 0.7f);
        Host.Run(16);
        Assert.Equal(Color.red, ui.timeCounter.color);
        Assert.Equal(-1, ui.StarReach);
        Host.Run(5);
        Assert.True(GameManager.instance.isGameOver);
        Assert.Equal("0", ui.timeCounter.text);
    }

    [Fact]
    public void WinSavesTheRecordAndUnlocksTheNextLevel() {
        Start();
        // Right, up, left is the path that paints all of level 0; one more second lets the victory
        // screen appear.
        Do("swipe right");
        Do("swipe up");
        Do("swipe left");
        Host.Run(1);
        var ui = UI.instance;
        Assert.True(ui.victoryUI.activeSelf);
        Assert.True(ui.newRecord.activeSelf);
        var data = LevelManager.Data.instance;
        // A fresh save has one level entry, so the win adds one for level 1 (count 2).
        Assert.Equal(2, data.levelDatas[0].stars);
        Assert.InRange(data.levelDatas[0].lastRecord, 1, 5);
        Assert.Equal(2, data.levelDatas.Count);
        Do("tap UI.NextLevel");
        Assert.Equal(1, GameManager.instance.level);
        // Both the current level and the stars must come back from disk after the restart.
        Restart();
        Assert.Equal(1, GameManager.instance.level);
        Assert.Equal(2, LevelManager.Data.instance.levelDatas[0].stars);
    }

    [Fact]
    public void GameOverOffersReviveThenRestarts() {
        Start();
        // Thirty seconds runs out level 0's timer; ads are filled, so the revive group is offered
        // instead of the non-revive one.
        Host.Run(30);
        var ui = UI.instance;
        Assert.True(ui.gameoverUI.activeSelf && ui.reviveGroup.activeSelf && !ui.nonReviveGroup.activeSelf);
        Do("tap UI.Revive");
        Assert.False(ui.gameoverUI.activeSelf);
        Host.Run(1);
        Assert.False(GameManager.instance.isGameOver);
        // Reviving puts the clock back to about time / 2.75, within half a second.
        Assert.Equal(GameManager.instance.time / 2.75f, GameManager.instance.currentTime, 0.5f);

        Host.Run(20);
        Assert.True(ui.gameoverUI.activeSelf);
        var first = GameManager.instance;
        // After the second time-out, 10.5 s without input is enough for the game to reload the
        // level on its own, giving a new GameManager.
        Host.Run(10.5f);
        Assert.NotSame(first, GameManager.instance);
        Assert.False(GameManager.instance.isGameOver);
    }

    [Fact]
    public void HelpPaintsTheRestThroughAVideoOncePerScene() {
        Start();
        // Help costs a video here, so its console line is captured; one second later every
        // moveable block is painted and five seconds have been taken off the clock.
        var shown = Output(() => Do("tap UI.SkipLevel"));
        Assert.Contains("video shown", shown);
        Host.Run(1);
        Assert.True(GameManager.instance.isVictory);
        Assert.True(Object.FindObjectsOfType<Block>().Where(b => b.state == Block.State.Moveable).All(b => b.splat));
        Assert.Equal(GameManager.instance.time - 5, GameManager.instance.currentTime, 0.1f);
    }

    [Fact]
    public void LevelPopupListsLevelsAndPlaysOpenOnes() {
        Start();
        // Stars are stored as an index, so a stored 1 shows as 2 of the 36 counted over the 12
        // levels (see StarsCountFromTheirIndices).
        LevelManager.Data.instance.levelDatas[0].stars = 1;
        Do("tap UI.OpenLevel");
        // The popup pauses the game by setting timeScale to 0 until a level is played or the popup
        // closes.
        Assert.Equal(0, Time.timeScale);
        var texts = Object.FindObjectsOfType<UnityEngine.UI.Text>();
        Assert.Equal("LEVEL 1/12", texts.First(t => t.name == "LevelCount").text);
        Assert.Equal("2/36", texts.First(t => t.name == "StarCount").text);
        Assert.Equal(12, Object.FindObjectsOfType<Level>().Length);
        var game = GameManager.instance;
        // Level 1 has no entry in the save yet, so its button loads nothing and the same
        // GameManager stays.
        Do("tap Level.PlayLevel 1");
        Assert.Same(game, GameManager.instance);
        Do("tap Level.PlayLevel 0");
        Assert.NotSame(game, GameManager.instance);
        Assert.Equal(1, Time.timeScale);
        Do("tap UI.OpenLevel");
        Do("tap LevelManager.Close");
        Assert.Empty(Object.FindObjectsOfType<Level>());
    }

    [Fact]
    public void SettingsPauseAndKeepTheAudioSwitches() {
        Start();
        var ui = UI.instance;
        Do("tap UI.OpenSetting");
        Assert.Equal(0, Time.timeScale);
        // The policy button prints an OpenURL line, which is how opened links show in the output.
        Assert.Contains("[OpenURL] https://example.com/privacy", Output(() => Do("tap UI.OpenPolicy")));
        Do("tap UI.ToggleSoundState");
        Assert.Same(ui.soundOff, ui.sound.sprite);
        Do("tap UI.ToggleMusicState");
        Assert.Same(ui.musicOff, ui.music.sprite);
        // Key A flips the music back on, so the MusicButton toggle that follows leaves it off,
        // which is the state the restart below expects.
        Do("key A");
        Assert.Same(ui.musicOn, ui.music.sprite);
        Do("tap MusicButton.Toggle");
        Assert.False(Find<MusicButton>().musicOn.activeSelf);
        Do("tap UI.CloseSetting");
        Assert.Equal(1, Time.timeScale);
        var game = GameManager.instance;
        // Restarting from settings reloads the level, giving a new GameManager.
        Do("tap UI.RestartInSetting");
        Assert.NotSame(game, GameManager.instance);
        Restart();
        Assert.Same(UI.instance.soundOff, UI.instance.sound.sprite);
        Assert.False(Find<SoundButton>().soundOn.activeSelf);
        Assert.Same(UI.instance.musicOff, UI.instance.music.sprite);
    }

    [Fact]
    public void RestartButtonsLoadTheirLevels() {
        Start();
        Play(2);
        Host.Run(6);
        // Restart reloads the same level and counts one death; RestartLevel below counts none.
        Do("tap UI.Restart");
        Assert.Equal(2, GameManager.instance.level);
        Assert.Equal(1, UI.deathCount);
        Do("tap UI.RestartLevel");
        Assert.Equal(1, UI.deathCount);
        Assert.NotNull(Find<InteractiveBlock>());
        // Two extra entries take the save from one to three level entries, so level 2 has one of
        // its own.
        LevelManager.Data.instance.levelDatas.AddRange(new[] { new Level.Data(), new Level.Data() });
        Do("tap UI.SkipLevel");
        Host.Run(1);
        // After the skipped level is won, RestartLevel still stays on level 2 instead of moving
        // on.
        Do("tap UI.RestartLevel");
        Assert.Equal(2, GameManager.instance.level);
        LevelManager.Data.instance.currentLevel = 1;
        // With currentLevel set to 1, NextLevel opens a scene that holds a CircleBlock.
        Do("tap UI.NextLevel");
        Assert.NotNull(Find<CircleBlock>());
    }

    [Fact]
    public void TutorialLetsOnlyItsStepThrough() {
        Start();
        // The tutorial's first arrow points at (2, 1, -1); Single also checks that there is only
        // one arrow.
        var arrow = Object.FindObjectsOfType<Transform>().Single(t => t.name == "Arrow(Clone)");
        Assert.True(arrow.position == new Vector3(2, 1, -1));
        // A move that is not the tutorial's step is refused, so the ball stays at (1, 1).
        Do("swipe up");
        Assert.True(BallAt == new Vector3(1, 1));
        Do("swipe right");
        // After the step to the right, the arrow turns to 90 degrees for the next step.
        Assert.Equal(90, Object.FindObjectsOfType<Transform>().Single(t => t.name == "Arrow(Clone)").rotation.eulerAngles.z);
        Do("swipe up");
        // The last step ends the tutorial and removes its arrow.
        Do("swipe left");
        Assert.False(TutorialManager.instance.isTutorialStarted);
        Assert.DoesNotContain(Object.FindObjectsOfType<Transform>(), t => t.name == "Arrow(Clone)");
    }

    [Fact]
    public void RatingAfterNineWins() {
        Start();
        // With winTime set to 9, playing level 0 opens the rating panel, which pauses the game.
        UI.Data.instance.winTime = 9;
        Play(0);
        var rating = Object.FindObjectsOfType<Transform>().Single(t => t.name == "RatingPanel").gameObject;
        Assert.Equal(0, Time.timeScale);
        // Rating opens the store page, hides the panel, marks the user as rated and resumes time.
        Assert.Contains("[OpenURL] https://play.google.com/store/apps/details?id=", Output(() => Do("tap SocialManager.DoRating")));
        Assert.False(rating.activeSelf);
        Assert.True(SocialManager.Data.instance.isUserRated);
        Assert.Equal(1, Time.timeScale);
        Assert.Contains("[OpenURL]", Output(() => Do("tap SocialManager.UIRating")));
    }

    [Fact]
    public void ReminderWhileInTheBackground() {
        Start();
        // Going to the background schedules exactly one reminder, due between 22.9 and 23 hours
        // from now; coming back cancels it.
        Do("pause");
        Assert.Single(NotificationManager.pending);
        Assert.InRange((NotificationManager.pending[0].due - System.DateTime.Now).TotalHours, 22.9, 23);
        Do("resume");
        Assert.Empty(NotificationManager.pending);
    }

    [Fact]
    public void OldSaveLevelAndVersionAreCarriedOver() {
        Start();
        // Version "0.9" marks the save as old: on restart, level 4 becomes five level entries (0
        // to 4) with currentLevel 4, the version becomes "1.0" and the colour data is cleared.
        UI.Data.instance.level = 4;
        UI.Data.instance.gameVersion = "0.9";
        UI.Data.instance.newColorDatas.Add(new GameConfig.ColorPair());
        Restart();
        Assert.Equal(5, LevelManager.Data.instance.levelDatas.Count);
        Assert.Equal(4, LevelManager.Data.instance.currentLevel);
        Assert.Equal("1.0", UI.Data.instance.gameVersion);
        Assert.Empty(UI.Data.instance.newColorDatas);
    }

    [Fact]
    public void PurchaseButtonShowsOncePriced() {
        Start();
        Do("tap UI.OpenSetting");
        var iap = Find<IAPValidate>();
        // A frame runs with no price set, so the purchase button stays hidden (alpha 0); once
        // priced, the next frame shows it and makes it interactable.
        Host.Frame();
        Assert.Equal(0, iap.canvasGroup.alpha);
        iap.priceText.text = "$0.99";
        Host.Frame();
        Assert.True(iap.canvasGroup.interactable && iap.canvasGroup.alpha == 1);
    }

    [Fact]
    public void ThreeFingersPlayARewardedVideo() {
        Start();
        var test = Find<VideoRewardTest>();
        // Three touches at once play the rewarded test video, whose reward moves that object to y
        // = 1.
        Do("touches 3");
        Assert.Equal(1, test.transform.position.y);
    }

    [Fact]
    public void CameraKeepsItsViewOnNarrowScreens() {
        Start();
        var camera = Camera.main;
        // The default screen is 1080 by 1920 (aspect 9/16). At 720 by 1800 the aspect is 0.4, so
        // the size must grow by 0.5625 / 0.4 = 1.40625 to keep the same view.
        Assert.Equal(9 / 16f, camera.aspect);
        var size = camera.orthographicSize;
        Host.SetScreen(720, 1800);
        try {
            Play(0);
            Assert.Equal(size * 0.5625f / 0.4f, Camera.main.orthographicSize, 0.01f);
        } finally {
            // The screen is put back so the tests that follow see the default aspect.
            Host.SetScreen(1080, 1920);
        }
    }

    [Fact]
    public void NoBannerWhenAdsAreRemoved() {
        Start();
        AdMob.Show(AdType.BANNER_BOTTOM);
        Monetization.Show(AdType.BANNER_BOTTOM);
        // Banners are shown first, so hiding them on the next level load is what shows that ads
        // are removed.
        UI.Data.instance.isRemoveAds = true;
        Assert.Contains("[AdMob] banner hidden", Output(() => Play(0)));
    }

    [Fact]
    public void StartAppShowsAndReloadsItsAds() {
        Start();
        var startApp = ZALVALIX.StartApp.instance;
        var first = startApp.interstitialAd;
        // Showing an interstitial swaps in a new ad object that is ready at once; the rewarded
        // video likewise runs its callback and is ready again.
        Assert.True(startApp.ShowInterstitial());
        Assert.NotSame(first, startApp.interstitialAd);
        Assert.True(startApp.interstitialAd.IsReady());
        var rewarded = false;
        startApp.ShowRewardedVideo(() => rewarded = true);
        Assert.True(rewarded && startApp.rewardedVideo.IsReady());
        Assert.Contains("banner shown", Output(startApp.ShowBanner));
        Assert.Contains("banner hidden", Output(startApp.HideBanner));
        Assert.Contains("back pressed", Output(() => Do("key Escape")));
    }

    [Fact]
    public void NativeReachesTheAndroidBridge() {
        // Needs no Start: these bridges are reached through their singletons alone, and the checks
        // read only the printed calls.
        var shared = Output(() => Scripton<Native>.instance.Share("Paint it", "Share"));
        Assert.Contains("[Android] android.content.Intent.putExtra(android.content.Intent.EXTRA_TEXT, Paint it)", shared);
        Assert.Contains("startActivity", shared);
        Assert.Contains("vibrate(500)", Output(() => Scripton<AndroidNative>.instance.Vibrate(500)));
        Assert.Contains("Text: Paint it, Subject: Share", Output(() => Scripton<EditorNative>.instance.Share("Paint it", "Share")));
        Assert.Contains("IOS SHARE", Output(() => iOSNative.instance.Share("Paint it")));
    }

    [Fact]
    public void PoolsTrackRunningObjects() {
        Start();
        var manager = PoolManager.instance;
        var pooled = Children(manager.transform);
        // The pool manager starts with three pooled objects as children.
        Assert.Equal(3, pooled.Count);
        pooled[0].SetActive(true);
        pooled[1].SetActive(true);
        Assert.Equal(2, manager.runningPools.Count);
        // An object taken out of the hierarchy and then deactivated is back under the manager
        // after one frame.
        pooled[0].transform.SetParent(null, true);
        pooled[0].SetActive(false);
        Host.Frame();
        Assert.Same(manager.transform, pooled[0].transform.parent);
        manager.StopAll();
        Assert.Empty(manager.runningPools);
        Assert.False(pooled[1].activeSelf);
    }

    [Fact]
    public void SpiralMovesRoundTheAxis() {
        Start();
        var go = new GameObject("Spiral");
        var body = new GameObject("Body").AddComponent<Rigidbody>();
        // The transform spirals round the z axis, so z stays 0 while its radius grows; the body is
        // given no axis and depth 1.
        go.transform.DOSpiral(1, Vector3.forward, SpiralMode.Expand, 1, 2);
        body.DOSpiral(1, null, SpiralMode.ExpandThenContract, 2, 1, 1);
        Host.Run(0.3f);
        var radius = go.transform.position.magnitude;
        Assert.True(radius > 0.1f && go.transform.position.z == 0);
        Host.Run(0.3f);
        Assert.True(go.transform.position.magnitude > radius);
        Host.Run(0.5f);
        // After 1.1 s in all, the body rests at (0, 0, 1).
        Assert.True(body.position == new Vector3(0, 0, 1));
    }

    [Fact]
    public void GenerateMapBuildsBlocksFromTheSprite() {
        Start();
        var generation = Find<MapGeneration>();
        // A 3 by 1 texture with pixels 1 and 2 white gives one block, at (1, 0, 1); with inverse
        // set, it again gives one block, and that one is a wall.
        var texture = new Texture2D(3, 1);
        texture.SetPixel(1, 0, Color.white);
        texture.SetPixel(2, 0, Color.white);
        generation.target = new Sprite { texture = texture };
        Do("tap MapGeneration.GenerateMap");
        Assert.Equal(1, generation.parent.childCount);
        Assert.True(generation.parent.GetChild(0).position == new Vector3(1, 0, 1));
        generation.inverse = true;
        Do("tap MapGeneration.GenerateMap");
        Assert.Equal(1, generation.parent.childCount);
        Assert.Equal(Block.State.Unmoveable, generation.parent.GetChild(0).GetComponent<Block>().state);
    }

    [Fact]
    public void MapToolsTidyTheBlocks() {
        Start();
        var ball = Find<Ball>();
        // RoundAll snaps (1.4, 0.8) to (1, 1), while FloorAll drops (0.7, 0.7) to the origin.
        ball.transform.position = new Vector3(1.4f, 0.8f);
        Do("tap MapUtils.RoundAll");
        Assert.True(ball.transform.position == new Vector3(1, 1));
        var wall = Object.FindObjectsOfType<Block>().First(b => b.state == Block.State.Unmoveable);
        wall.transform.position = new Vector3(0.7f, 0.7f);
        Do("tap MapUtils.FloorAll");
        Assert.True(wall.transform.position == Vector3.zero);
        var count = GameManager.instance.splatCount;
        // Tapping SwitchSplat with the argument 20 lowers splatCount by exactly one.
        Program.Tap("Block.SwitchSplat", 20);
        Assert.Equal(count - 1, GameManager.instance.splatCount);
        Program.Tap("Block.SwitchState", 0);
        Assert.Equal(Block.State.Moveable, Object.FindObjectsOfType<Block>()[0].state);
        Do("tap MapUtils.WhiteAll");
        Assert.All(Object.FindObjectsOfType<Block>(), b => Assert.Equal(Block.State.Unmoveable, b.state));
        // Block 1 is set one unit along z from block 0 and made moveable, so the two share a cell
        // and RemoveDoubles removes one of them.
        Object.FindObjectsOfType<Block>()[1].transform.position = Object.FindObjectsOfType<Block>()[0].transform.position + Vector3.forward;
        Object.FindObjectsOfType<Block>()[1].state = Block.State.Moveable;
        var blocks = Object.FindObjectsOfType<Block>().Length;
        Do("tap MapUtils.RemoveDoubles");
        Assert.Equal(blocks - 1, Object.FindObjectsOfType<Block>().Length);
    }

    [Fact]
    public void RecordedMovesBecomeTheLevelsTutorial() {
        Start();
        Play(2);
        Do("swipe right");
        Do("drag 3 1 4 1");
        // The moves just made become tutorial 2: a move right, then a drag to (4, 1).
        Do("tap TutorialManager.ApplyRecord");
        var tutorial = GameConfig.instance.tutorialData.tutorials.Single(t => t.id == 2);
        Assert.Equal(new[] { TutorialType.MoveBall, TutorialType.DragBlock }, tutorial.steps.Select(s => s.type));
        Assert.Equal(MoveDirection.Right, tutorial.steps[0].moveDirection);
        Assert.True(tutorial.steps[1].targetPosition == new Vector3(4, 1));
        // After the restart, the recorded tutorial runs: two Box clones mark the drag step, and
        // doing that drag ends the tutorial.
        Do("tap UI.Restart");
        Do("swipe right");
        Assert.Equal(2, Object.FindObjectsOfType<Transform>().Count(t => t.name == "Box(Clone)"));
        Do("drag 3 1 4 1");
        Assert.False(TutorialManager.instance.isTutorialStarted);

        var added = new Tutorial(-1, null);
        GameConfig.instance.tutorialData.tutorials.Add(added);
        // AutoIncrease given -1 sets the new tutorial's id to the last index of the list.
        typeof(Tutorial).GetMethod("AutoIncrease", Flags).Invoke(added, new object[] { -1 });
        Assert.Equal(GameConfig.instance.tutorialData.tutorials.Count - 1, added.id);
        var info = new PoolInfo { source = new GameObject("enemy bullet") };
        // The source name "enemy bullet" gives the key "EnemyBullet" and the title "Enemy Bullet".
        typeof(PoolInfo).GetMethod("AutoSetName", Flags).Invoke(info, new object[] { info.source });
        Assert.Equal("EnemyBullet", info.key);
        Assert.Equal("Enemy Bullet", typeof(PoolInfo).GetProperty("Title", Flags).GetValue(info));
    }
}
