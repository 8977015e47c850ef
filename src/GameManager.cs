/*
 * Runs a level from start to finish. The first launch only redirects to the saved level's scene;
 * later loads pick a random colour theme, clear overlapping tiles and start the clock. splatCount
 * is the win condition: when it reaches zero after start, the level completes once, or the saved
 * level wraps to 0 after the last one. Update advances the timer, fires events once per second,
 * plays warning ticks near the end and ends the game when time runs out. Revive rewinds the clock.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ZALVALIX;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameManager : Singleton<GameManager> {
    
    public float time => ScriptableSingleton<GameConfig>.instance.data.time;


    [SerializeField][ReadOnly] public List<Block> blocks;
    [ReadOnly] public List<Ball> balls;
    public ParticleSystem victoryEffect;
    [ReadOnly] public float currentTime;
    public static event System.Action<float, float> onTimerChanged;
    public static event System.Action<int> onTimerStep;

    /// <summary>
    /// Fraction of time remaining. With time 60 and currentTime 15 it gives 0.75, and it goes
    /// negative if currentTime overshoots.
    /// </summary>
    public float TimeLeft => (time - currentTime) / time;
    [SerializeField][ReadOnly] private int _splatCount;

    public int splatCount {
        get => _splatCount;
        set {
            _splatCount = value;
            // Before isGameStarted this only records the count, so blocks registering in Start
            // can't trigger a win. After that, the first drop to 0 or below wins once.
            if (_splatCount <= 0 && isGameStarted) {
                if (isVictory || isGameOver) return;
                isVictory = true;
                // currentLevel is zero-based. With maxLevel 10, finishing level 9 resets the saved
                // level to 0 without calling CompleteLevel.
                if (Serializable<LevelManager.Data>.instance.currentLevel + 1 >= ScriptableSingleton<GameConfig>.instance.data.maxLevel) {
                    Serializable<LevelManager.Data>.instance.currentLevel = 0;
                } else {
                    LevelManager.instance.CompleteLevel(UI.instance.StarReach, currentTime);
                }
                UI.instance.Victory();
            }
        }
    }

    [ReadOnly] public bool isVictory;
    [ReadOnly] public bool isGameOver;

    public void Victory() {
        victoryEffect.transform.position = Camera.main.transform.position.set(z: victoryEffect.transform.position.z);
        victoryEffect.Play();
    }

    public void Revive() {
        isGameOver = isVictory = false;
        Corountine.Invoke(IRevive(), LevelManager.instance);
    }

    IEnumerator IRevive() {
        // Animates currentTime from one second before the limit down to time/2.75, e.g. 59 down to
        // about 21.8 for time 60. It then resyncs desiredTime so the next per-second step fires on
        // the next Update.
        currentTime = time - 1;
        yield return new ZALVALIX.YieldInstruction.WhileLoop(1, (t) => {
            currentTime = Mathf.Lerp(time - 1, time/2.75f, t);
        });
        currentTime = Mathf.Lerp(time - 1, time/2.75f, 1);
        desiredTime = currentTime;
    }

    /// <summary>
    /// Static so it survives scene loads. Only the first GameManager loads the saved level's scene
    /// and stops, and the one in that scene does the setup.
    /// </summary>
    static bool firstTimeLoadGame = false;
    private bool isGameStarted;
    
    bool isTestMode => false;
    public int level { get; set; }
    float desiredTime = 0;
    protected override void Awake() {
        base.Awake();
        balls = FindObjectsOfType<Ball>().ToList();
        // Caps the saved level at maxLevel-1, with no lower bound.
        Serializable<LevelManager.Data>.instance.currentLevel = Serializable<LevelManager.Data>.instance.currentLevel.clamp(int.MinValue,ScriptableSingleton<GameConfig>.instance.data.maxLevel-1);
        LoadGameVersion();
    }

    /// <summary>
    /// Check for updating game version. Test or Release
    /// </summary>
    private void LoadGameVersion() {
        var version = Application.version;
        // A new app version clears the stored newColorDatas list.
        if (Serializable<UI.Data>.instance.gameVersion != version) {
            Serializable<UI.Data>.instance.gameVersion = version;
            Serializable<UI.Data>.instance.newColorDatas.Clear();
            UnityEngine.Debug.Log($"Init game version: {version}");
        }
    }

    IEnumerator Start() {
        Time.timeScale = 1f;
        if (ScriptableSingleton<GameConfig>.instance.data.isUnlockAllLevels) Serializable<UI.Data>.instance.level = ScriptableSingleton<GameConfig>.instance.data.maxLevel-1;
        if (!firstTimeLoadGame && !isTestMode) {
            firstTimeLoadGame = true;
            SceneManager.LoadScene("Level_" + Serializable<LevelManager.Data>.instance.currentLevel);
            yield break;
        }
        level = Serializable<LevelManager.Data>.instance.currentLevel;

        // The colors list must not be empty, since the random index would then be 0 and fail.
        var targetColor = ScriptableSingleton<GameConfig>.instance.data.colors[UnityEngine.Random.Range(0, ScriptableSingleton<GameConfig>.instance.data.colors.Count)];
        ScriptableSingleton<GameConfig>.instance.data.splatMaterial.color = targetColor.splatColor;
        ScriptableSingleton<GameConfig>.instance.data.waterMaterial.color = targetColor.bgColor;
        // The short wait lets blocks run Start and register before RemoveOverlaps walks the list.
        yield return new WaitForSecondsRealtime(0.1f);
        blocks.forEach(b => b.RemoveOverlaps());
        isGameStarted = true;
        yield return new WaitForSecondsRealtime(2f);
        if(Loader.instance != null){
            Loader.instance.Destruct();
        }
    }

    void Update() {
        if (isVictory || isGameOver) return;
        currentTime += Time.deltaTime;
        onTimerChanged?.Invoke(currentTime, time);
        // desiredTime starts at 0, so the first frame fires a step, and each step schedules the
        // next one second later.
        if (currentTime >= desiredTime) {
            desiredTime = currentTime + 1f;
            onTimerStep?.Invoke((int)currentTime);
            // Warning ticks start once the floored time plus soundCountAt reaches the limit. With
            // time 60 and soundCountAt 5 they begin at 55 s, and the volume falls from 1 toward
            // 0.1 as time runs out.
            var finalTime = Int.floor(currentTime) + ScriptableSingleton<GameConfig>.instance.data.soundCountAt;
            if (finalTime >= time) {
                var t = currentTime / time;
                UI.instance.timeCounter.GetComponent<DG.Tweening.DOTweenAnimation>().DORestart(true);
                UI.instance.timeCounter.color = Color.red;
                Audio.Play(AudioList.Counting, Mathf.Lerp(1,0.1f,t));
            } else {
                UI.instance.timeCounter.color = Color.white;
            }
        }
        // Checked every frame, not only on steps. Setting isGameOver stops further timer updates.
        if (currentTime >= time) {
            isGameOver = true;
            UI.instance.GameOver();
        }
    }
}
