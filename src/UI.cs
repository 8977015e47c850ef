/*
 * Controls the game scene's HUD and flow: on Start it migrates saved progress, loads the tutorial,
 * places three time stars on the timer bar and sets audio icons, then reacts to the GameManager
 * timer and Audio state events it subscribes to in OnEnable. GameOver and Victory show their
 * panels, count toward the static deathCount, and show an interstitial once enough have built up;
 * GameOver also starts a ten-second continue countdown that restarts the level unless Revive stops
 * it first. Every scene change loads a scene named Level_ plus a level number. SkipLevel runs
 * GetHelp, which splats movable blocks a few per frame while winding the timer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Linq;
using ZALVALIX;
using DG.Tweening;

public class UI : Singleton<UI>
{
    /// <summary>
    /// Persistent player data: level is migrated into LevelManager's per-level list by LoadOldData,
    /// winTime and isRequestRated gate the rating prompt, and isRemoveAds suppresses ads.
    /// </summary>
    public class Data : Serializable<Data>
    {
        public string gameVersion;
        public int level;
        public bool isRemoveAds;
        public int winTime;
        public bool isRequestRated;
        public List<GameConfig.ColorPair> newColorDatas = new List<GameConfig.ColorPair>();
    }

    public string policyURL;
    public RectTransform noWallAlert;
    public GameObject gameoverUI;
    public GameObject victoryUI;
    public GameObject setting;
    public GameObject reviveGroup;
    public GameObject nonReviveGroup;

    Camera Camera;

    RectTransform _canvasRect;
    /// <summary>
    /// Cached on first access; its size maps viewport coordinates to anchored positions in
    /// CreateAlert.
    /// </summary>
    RectTransform canvasRect => _canvasRect ?? (_canvasRect = GetComponent<RectTransform>());

    /// <summary>
    /// Minimum real-time seconds between two alerts in CreateAlert.
    /// </summary>
    float alertFrequency = 0.25f;

    float lastAlertTime = 0;
    [SerializeField]
    LevelManager levelManager;
    public GameObject skipAdsBtn;
    public GameObject newRecord;

    public Text timeCompleteLevel;
    public Text bestTimeCompleteLevel;
    public Text labelLevel;
    public Text levelText;
    public Text continueCounter;
    public Image filler;
    public Image continueFill;
    public Image sound;
    public Image music;

    public Sprite soundOn;
    public Sprite soundOff;
    public Sprite musicOn;
    public Sprite musicOff;

    public Text timeCounter;
    public Star star;
    [SerializeField]
    List<GameObject> starsResult;
    [SerializeField]
    List<float> starTimes;
    [SerializeField]
    [HideInInspector]
    List<Star> stars;
    /// <summary>
    /// Number of lit stars minus one, so -1 with none lit and 2 with all three; Victory shows
    /// result star i when this is at least i.
    /// </summary>
    public int StarReach => stars.Where(s => s.fill.activeSelf).Count() - 1;

    /// <summary>
    /// Static, so it keeps its value across scene loads; deaths, wins and late restarts all count
    /// toward the adsFrequency interstitial threshold.
    /// </summary>
    public static int deathCount;
    /// <summary>
    /// Set once help is granted, after which SkipLevel does nothing for the rest of this scene.
    /// </summary>
    bool blockHelp;
    /// <summary>
    /// Throttled with unscaled real time: a call within 0.25 s of the last shown alert is dropped.
    /// </summary>
    public void CreateAlert(Vector3 position)
    {
        var currentTime = Time.realtimeSinceStartup;
        if (lastAlertTime + alertFrequency > currentTime)
            return;

        lastAlertTime = currentTime;

        Vector3 pos = Camera.WorldToViewportPoint(position);

        RectTransform rect = Instantiate(noWallAlert);
        rect.SetParent(transform, false);
        // Sibling index 0 draws the alert behind the other UI children.
        rect.SetSiblingIndex(0);

        // Viewport runs 0..1 and half the canvas size is subtracted, so e.g. x 0.75 on a 1080-wide
        // canvas gives 0.75*1080 - 540 = 270, and 0.5 lands at 0.
        var alertPosition = new Vector2(pos.x * canvasRect.sizeDelta.x - canvasRect.sizeDelta.x * 0.5f
            , pos.y * canvasRect.sizeDelta.y - canvasRect.sizeDelta.y * 0.5f);

        rect.anchoredPosition = alertPosition;

        // After half a second the alert shrinks over 0.25 s and is destroyed at 0.3 s, just after
        // the tween ends.
        LevelManager.instance.Schedule(0.5f, () => {
            rect.DOScale(0, 0.25f);
            Destroy(rect.gameObject, 0.3f);
        });

    }

    private void GameManager_OnTimerStep(int step)
    {
        // Shows whole seconds left: with time 30 and step 4 it shows 25, and the clamp stops it
        // going below 0.
        timeCounter.text = (Singleton<GameManager>.instance.time - 1 - step).clamp(0, float.MaxValue).ToString();
        UpdateStars();
    }

    private void Audio_OnSoundStateChanged(bool isOn)
    {
        sound.sprite = isOn == false ? soundOff : soundOn;
    }

    private void Audio_OnMusicStateChanged(bool isOn)
    {
        music.sprite = isOn == false ? musicOff : musicOn;
    }

    /// <summary>
    /// Plays a sound, waits a frame, then splats every movable block about 5% per frame, moving
    /// currentTime linearly from its start value to time - 5 as blocks are processed, and finally
    /// zeroes splatCount.
    /// </summary>
    IEnumerator GetHelp ()
    {
        var targetTime = GameManager.instance.time - 5;
        var currentTime = GameManager.instance.currentTime;
        float t = 0;
        Audio.Play(AudioList.Money, 1);
        WaitForEndOfFrame endOfFrame = new WaitForEndOfFrame();
        yield return endOfFrame;
        // The second OrderBy re-sorts by x; being stable, it keeps higher y first among blocks
        // with equal x.
        var blocks = FindObjectsOfType<Block>().Where(b => b.state == Block.State.Moveable).OrderByDescending(b => b.transform.position.y).
            OrderBy(b => b.transform.position.x).ToList();
        int i = 0;
        int totalBlocks = blocks.Count;
        // Integer math: 40 blocks give 40*5/100 = 2 per frame, while 10 blocks give 0, which the
        // clamp raises to 1.
        int blockPerFrame = ((totalBlocks * 5) / 100).clamp(1, int.MaxValue);
        while (i < totalBlocks)
        {
            for (int a = 0; a < blockPerFrame; a++)
            {
                var b = blocks[i];
                b?.TrySplat();

                i++;
                // t reaches 1 exactly at the last block, so currentTime ends at targetTime.
                t = Mathf.Lerp(0, 1, (float)i / totalBlocks);
                GameManager.instance.currentTime = Mathf.Lerp(currentTime, targetTime, t);

                if (i >= totalBlocks)
                    break;
            }
            yield return endOfFrame;
        }
        if (GameManager.instance.splatCount != 0)
            GameManager.instance.splatCount = 0;
    }
    /// <summary>
    /// If saved level data already has an entry past the current level, help starts at once;
    /// otherwise it starts only in the rewarded video's completion callback.
    /// </summary>
    public void SkipLevel()
    {
        if (blockHelp)
            return;
        Singleton<UI>.instance.PlaySoundBtn();
        if (Serializable<LevelManager.Data>.instance.levelDatas.Count > GameManager.instance.level + 1)
        {
            blockHelp = true;
            Corountine.Invoke(GetHelp(), this);
            return;
        }

        Monetization.ShowRewardVideo(() =>
        {
            blockHelp = true;
            Corountine.Invoke(GetHelp(), this);
        });
    }

    public void PlaySoundBtn()
    {
        Audio.Play(AudioList.Btn);
    }

    public void OpenLevel ()
    {
        LevelManager.instance.Open();
    }

    public void ToggleMusicState()
    {
        Audio.Play(AudioList.Btn);
        Audio.instance.ToggleMusic();
    }
    public void ToggleSoundState()
    {
        Audio.Play(AudioList.Btn);
        Audio.instance.ToggleSound();
    }

    /// <summary>
    /// Subscribes to static events; OnDisable removes the same handlers so this object is not
    /// called after it is disabled.
    /// </summary>
    void OnEnable ()
    {
        GameManager.onTimerChanged += OnTimeChanged;
        GameManager.onTimerStep += GameManager_OnTimerStep;
        Audio.onSoundStateChanged += Audio_OnSoundStateChanged;
        Audio.onMusicStateChanged += Audio_OnMusicStateChanged;
    }

    void OnDisable()
    {
        GameManager.onTimerChanged -= OnTimeChanged;
        GameManager.onTimerStep -= GameManager_OnTimerStep;
        Audio.onSoundStateChanged -= Audio_OnSoundStateChanged;
        Audio.onMusicStateChanged -= Audio_OnMusicStateChanged;
    }

    public void OpenPolicy ()
    {
        Audio.Play(AudioList.Btn);
        Application.OpenURL(policyURL);
    }

    /// <summary>
    /// Shows an interstitial only when the player hasn't revived, is on level index 10 or later,
    /// has reached adsFrequency, hasn't removed ads, and the next level number isn't a multiple of
    /// 10 (index 19 is skipped); otherwise the counter grows.
    /// </summary>
    public void GameOver ()
    {
        Audio.Play(AudioList.EggCrack);
        if (!isUserRevived && Serializable<LevelManager.Data>.instance.currentLevel >= 10 
            && deathCount >= GameConfig.instance.data.adsFrequency 
            && !Serializable<UI.Data>.instance.isRemoveAds
            && (Serializable<LevelManager.Data>.instance.currentLevel + 1) % 10 != 0)
        {
            deathCount = 0;
            Monetization.Show(new AdType[] { AdType.INTERSTITIAL });
        }
        else
        {
            deathCount++;
        }

        // Revive buttons appear only when a rewarded video is ready from either provider; == true
        // treats a null rewardedVideo as not ready.
        bool hasAds = Monetization.isRewardVideoAvaiable || ZALVALIX.StartApp.instance.rewardedVideo?.IsReady() == true;

        nonReviveGroup.SetActive(!hasAds);
        reviveGroup.SetActive(hasAds);

        gameoverUI.SetActive(true);
        BeginCountdown();
    }

    void BeginCountdown()
    {
        Corountine.Invoke(CountDown(), this);
    }

    /// <summary>
    /// Creates three lit stars under the filler bar with thresholds from starTimes and places each
    /// along the bar by its threshold: 0 at the left edge, 0.5 in the middle, 1 at the right, with
    /// Lerp clamping values outside 0..1.
    /// </summary>
    void LoadStars ()
    {
        // Needs starTimes to hold at least three entries.
        for (int i = 0; i < 3; i++)
        {
            var s = Instantiate(star, filler.transform);
            s.timeRequire = starTimes[i];
            stars.Add(s);
        }
        stars.forEach((s, i) =>
        {
            s.fill.SetActive(true);
            var bounds = filler.rectTransform.rect;
            var xFillerSize = bounds.width / 2;

            s.transform.localPosition = new Vector3(Mathf.Lerp(-xFillerSize, xFillerSize, s.timeRequire), 0).set(y: s.transform.localPosition.y);
        });
    }

    /// <summary>
    /// A star stays lit while GameManager's TimeLeft is at least its threshold; the skip button
    /// also follows rewarded video availability.
    /// </summary>
    void UpdateStars ()
    {
        skipAdsBtn.SetActive(Monetization.isRewardVideoAvaiable);
        for (int i = 0; i < stars.Count; i++)
        {
            stars[i].fill.SetActive(Singleton<GameManager>.instance.TimeLeft >= stars[i].timeRequire);
        }
    }
    /// <summary>
    /// If the old-format saved level is at or beyond LevelManager's list length, pads the list with
    /// (-1, -1) entries up to that index and adopts it as current, e.g. old level 5 with 3 entries
    /// adds 3 so that index 5 exists.
    /// </summary>
    void LoadOldData ()
    {
        //Parse old data to new data config
        if (Serializable<Data>.instance.level >= Serializable<LevelManager.Data>.instance.levelDatas.Count)
        {
            var difLevel = Serializable<Data>.instance.level + 1 - Serializable<LevelManager.Data>.instance.levelDatas.Count;
            for (int i = 0; i < difLevel; i++)
            {
                Serializable<LevelManager.Data>.instance.levelDatas.Add(new Level.Data(-1, -1));
            }
            Serializable<LevelManager.Data>.instance.currentLevel = Serializable<UI.Data>.instance.level;
            Debug.Log("Parsing old data, total level: " + difLevel);
        }
    }
    /// <summary>
    /// Migration runs first so that TutorialManager.Load and the level label read the updated saved
    /// level.
    /// </summary>
    void Start ()
    {
        Camera = Camera.main;
        LoadOldData();
        TutorialManager.instance.Load();

        if (LevelManager.instance == null)
        {
            Instantiate(levelManager);
        }

        LoadStars();
        labelLevel.text = levelText.text = "LEVEL " + (Serializable<LevelManager.Data>.instance.currentLevel + 1);
        Audio.instance.LoadSoundState();
        Audio.instance.LoadMusicState();

        UpdateIAPState();
        
        if(Serializable<UI.Data>.instance.isRemoveAds == true)
        {
            Monetization.Hide(new AdType[] { AdType.BANNER_BOTTOM });
        }

        // Prompts for a rating after at least 9 wins if not yet asked or rated; Victory clears
        // isRequestRated on every win, so the 20-win deduction (9 becomes -11) spaces the next
        // prompt 20 wins later.
        if (Serializable<UI.Data>.instance.isRequestRated == false 
            && Serializable<UI.Data>.instance.winTime >= 9
            && Serializable<SocialManager.Data>.instance.isUserRated == false)
        {
            SocialManager.instance.RequestRating();
            Serializable<UI.Data>.instance.isRequestRated = true;
            Serializable<UI.Data>.instance.winTime -= 20;
            deathCount = 0;
        }
    }

    private void UpdateIAPState()
    {
        
    }

    public void OpenSetting ()
    {
        Audio.Play(AudioList.Btn);
        setting.SetActive(true);
        // Pauses scaled time while settings are open; CloseSetting and RestartInSetting set it
        // back to 1.
        Time.timeScale = 0;
    }

    public void CloseSetting ()
    {
        Audio.Play(AudioList.Btn);
        setting.SetActive(false);
        Time.timeScale = 1;
    }

    public void RestartInSetting ()
    {
        Audio.Play(AudioList.Btn);
        Time.timeScale = 1;
        Restart();
    }

    /// <summary>
    /// Counts ten seconds of scaled time: the label shows 10 minus whole seconds elapsed and the
    /// fill drains from 1 to 0, after which the level restarts.
    /// </summary>
    IEnumerator CountDown ()
    {
        float waitTime = 10;
        float t = 0;

        while (t < waitTime)
        {
            t += Time.deltaTime;
            continueCounter.text = (waitTime - t.floor()).ToString();
            continueFill.fillAmount = (waitTime - t) / waitTime;

            yield return new WaitForEndOfFrame();
        }
        Restart();
    }
    public void Victory ()
    {
        // Freezes scaled time for the victory screen.
        Time.timeScale = 0;
        Serializable<Data>.instance.isRequestRated = false;
        Handheld.Vibrate();
        Audio.Play(AudioList.Success);
        GameManager.instance.Victory();

        this.Schedule(1, () => victoryUI.SetActive(true));

        starsResult.forEach((sr, i) => { sr.SetActive(StarReach >= i); });

        // A lastRecord of 0 or less means no saved best, so GameManager's time is used in its
        // place.
        var time = Serializable<LevelManager.Data>.instance.levelDatas[GameManager.instance.level].lastRecord;
        time = time > 0 ? time : GameManager.instance.time;
        var mTime = time.round().ToString();

        var currentT = GameManager.instance.currentTime.round().ToString();
        timeCompleteLevel.text = "Time " + currentT + "S";
        bestTimeCompleteLevel.text = "BEST " + mTime + "S";
        

        // Counts as a new record when this run's time matches the stored best within 0.05 s.
        var isNewRecord = (GameManager.instance.currentTime - time).abs() < 0.05f;
        bestTimeCompleteLevel.gameObject.SetActive(!isNewRecord);
        newRecord.SetActive(isNewRecord);

        Serializable<Data>.instance.winTime++;

        // Same interstitial rule as GameOver but without the every-tenth-level exception, and
        // shown after a one-unit Schedule delay.
        if (!isUserRevived && Serializable<LevelManager.Data>.instance.currentLevel >= 10 && deathCount >= GameConfig.instance.data.adsFrequency && !Serializable<UI.Data>.instance.isRemoveAds)
        {
            deathCount = 0;
            this.Schedule(1, () =>
            {
                Monetization.Show(new AdType[] { AdType.INTERSTITIAL });
            });
            
        }
        else
        {
            deathCount++;
        }

    }


    public void Restart()
    {
        Audio.Play(AudioList.Btn);
        // A restart once currentTime has reached adsRestartTime counts toward the interstitial
        // threshold.
        if (GameManager.instance.currentTime >= GameConfig.instance.data.adsRestartTime)
        {
            deathCount++;
        }
        SceneManager.LoadScene("Level_" + Serializable<LevelManager.Data>.instance.currentLevel);
    }

    public void NextLevel()
    {
        Audio.Play(AudioList.Btn);
        SceneManager.LoadScene("Level_" + Serializable<LevelManager.Data>.instance.currentLevel);
    }

    /// <summary>
    /// Unlike Restart, first sets the saved current level to the level being played, so it reloads
    /// this level even if the saved index differs.
    /// </summary>
    public void RestartLevel()
    {
        Audio.Play(AudioList.Btn);
        Serializable<LevelManager.Data>.instance.currentLevel = GameManager.instance.level;
        SceneManager.LoadScene("Level_" + GameManager.instance.level);
    }

    /// <summary>
    /// Set after a rewarded revive and suppresses interstitials in GameOver and Victory for the
    /// rest of this scene.
    /// </summary>
    bool isUserRevived;

    /// <summary>
    /// Revive the game when user click to revive btn
    /// </summary>
    public void Revive ()
    {
        // Stops coroutines before the video so the countdown cannot restart the level while the
        // player watches; the revive itself happens only in the reward callback.
        StopAllCoroutines();
        Monetization.ShowRewardVideo(() =>
        {

            isUserRevived = true;
            gameoverUI.SetActive(false);
            GameManager.instance.Revive();

        });
        Audio.Play(AudioList.Money);
    }

    private void OnTimeChanged(float current, float max)
    {
        // Bar shows the remaining fraction: current 15 of max 60 gives 0.75.
        filler.fillAmount = (max - current) / max;
        UpdateStars();
    }
}
