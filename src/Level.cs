/*
 * Builds the level-select grid and keeps per-level progress. LevelManager holds a shared Data
 * object with the current level index and a list of Level.Data entries, one for each unlocked
 * level. Awake creates one Level button for each configured level, and Open refreshes them. A
 * Level shows a lock when its entry is null; otherwise it shows its number and stars, and a click
 * asks LevelManager to load the matching scene. CompleteLevel merges a new result into the current
 * entry, unlocks the next level and advances the index.
 */
using UnityEngine.UI;
using UnityEngine;
using System;
using System.Linq;
using ZALVALIX;
using System.Collections.Generic;
using FoldoutGroup = Sirenix.OdinInspector.FoldoutGroupAttribute;

public class Level : MonoBehaviour {
    [Serializable]
    public class Data {
        public float lastRecord;
        public int stars;

        public Data(int stars, float lastRecord) {
            this.stars = stars;
            this.lastRecord = lastRecord;
        }

        public Data() {
            this.stars = -1;
            this.lastRecord = -1;
        }
    }

    [SerializeField, ReadOnly] private int level;
    [SerializeField, ReadOnly] private Data data;

    [SerializeField] private Text levelText;
    [SerializeField] private GameObject lockObject;
    [SerializeField] private GameObject starGroup;
    [SerializeField] private List<GameObject> stars;

    /// <summary>
    /// A null data marks the level as locked.
    /// </summary>
    public void LoadLevel(Data data, int level) {
        this.data = data;
        this.level = level;
        UpdateProperties();
    }

    public void PlayLevel() {
        // Clicks on locked levels are ignored.
        if (data == null) return;
        UI.instance.CloseSetting();
        LevelManager.instance.PlayLevel(level);
    }

    public void UpdateProperties() {
        lockObject.SetActive(data == null);
        starGroup.SetActive(data != null);
        if (data == null) {
            levelText.text = string.Empty;
        } else {
            levelText.text = (level + 1).ToString();
            // Star object i is shown when stars >= i, so the stored value is one below the shown
            // count: -1 shows none, and 2 shows the first three.
            stars.forEach((s, i) => {
                s.SetActive(data.stars >= i);
            });
        }
    }
}

public class LevelManager : ManagerSingleton<LevelManager> {
    /// <summary>
    /// The constructor adds one entry, so fresh data starts with level 0 unlocked and its stars and
    /// record set to -1.
    /// </summary>
    public class Data : Serializable<Data> {
        public int currentLevel;
        public List<Level.Data> levelDatas;

        public Data() {
            levelDatas = new List<Level.Data>() {
                new Level.Data(-1, -1)
            };
        }
    }

    [FoldoutGroup("References")]
    [SerializeField] private Level level;

    [FoldoutGroup("References")]
    [SerializeField] private RectTransform levelHolder;

    [FoldoutGroup("References")]
    [SerializeField] private GameObject levelPopup;

    [FoldoutGroup("References")]
    [SerializeField] private Text levelCount;

    [FoldoutGroup("References")]
    [SerializeField] private Text starCount;

    [FoldoutGroup("Collections")]
    [SerializeField] private List<Level> levels;

    private int maxLevel {
        get {
            return GameConfig.instance.data.maxLevel;
        }
    }

    private int currentLevel {
        get {
            return Data.instance.currentLevel;
        }
    }

    /// <summary>
    /// Indexes levelDatas by currentLevel, so currentLevel must be below the list's count when this
    /// is read or written.
    /// </summary>
    private Level.Data currentLevelData {
        get {
            return Data.instance.levelDatas[currentLevel];
        }

        set {
            Data.instance.levelDatas[currentLevel] = value;
        }
    }

    protected override void Awake() {
        base.Awake();
        LoadLevel();
    }

    public void Open() {
        // Pauses game time while the level popup is open.
        Time.timeScale = 0;
        Audio.Play(AudioList.Btn);
        UpdateLevel();
        levelPopup.SetActive(true);
    }

    public void Close() {
        Audio.Play(AudioList.Btn);
        levelPopup.SetActive(false);
    }

    public void PlayLevel(int level) {
        Data.instance.currentLevel = level;
        Close();

        // Scene names are Level_ plus the zero-based index, so level 0 loads Level_0.
        UnityEngine.SceneManagement.SceneManager.LoadScene("Level_" + level);
    }

    public void CompleteLevel(int stars, float time) {
        // Keeps the better result: the higher star value and the lower time, and a -1 record is
        // replaced by the new time. For example, a stored 1 star and 40 with a new 0 stars and 35
        // gives 1 and 35.
        stars = Mathf.Max(currentLevelData.stars, stars);
        var lastRecord = currentLevelData.lastRecord != -1 ? Mathf.Min(currentLevelData.lastRecord, time) : time;
        currentLevelData = new Level.Data(stars, lastRecord);

        // Appends an empty entry for the next level only when that level is below maxLevel and has
        // no entry yet, so replaying an earlier level adds nothing.
        if (Data.instance.currentLevel + 1 < maxLevel && Data.instance.levelDatas.Count <= (Data.instance.currentLevel + 1)) {
            Data.instance.levelDatas.Add(new Level.Data());
        }

        Data.instance.currentLevel++;
    }

    private void UpdateLevel() {
        // The unlocked count is capped at maxLevel. The star total adds stars + 1 per counted
        // entry, out of three per level. For example, entries with stars 2, 0 and -1 give 3 + 1 +
        // 0 = 4.
        int levelCount = Data.instance.levelDatas.Count.clamp(int.MinValue, GameConfig.instance.data.maxLevel);
        this.levelCount.text = "LEVEL " + levelCount + "/" + GameConfig.instance.data.maxLevel;
        starCount.text = Data.instance.levelDatas.Take(levelCount).Sum(st => st.stars + 1) + "/" + GameConfig.instance.data.maxLevel * 3;

        for (int i = 0; i < maxLevel; i++) {
            // Levels past the end of the list get null and show as locked.
            var data = Data.instance.levelDatas.Count <= i ? null : Data.instance.levelDatas[i];
            levels[i].LoadLevel(data, i);
        }
    }

    private void LoadLevel() {
        for (int i = 0; i < maxLevel; i++) {
            Level.Data data = Data.instance.levelDatas.Count <= i ? null : Data.instance.levelDatas[i];
            // Creates one Level under levelHolder for each configured level and keeps it in
            // levels, which UpdateLevel later indexes up to maxLevel.
            var lv = Instantiate(level, levelHolder);
            lv.LoadLevel(data, i);
            levels.Add(lv);
        }
    }
}
