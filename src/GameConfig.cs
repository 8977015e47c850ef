using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>The game's tuning, materials, colour pairs and tutorials, loaded from Resources/GameConfig.</summary>
public class GameConfig : ZALVALIX.ScriptableSingleton<GameConfig> {
    [Serializable]
    public class ConfigData {
        public float time;
        public int maxLevel;
        public bool isUnlockAllLevels;
        public float ballMoveSpeed;
        public float ballMinSpeed;
        public float ballMaxSpeed;
        public float ballMinSwipeDistance;
        public int ballPhysicAccurate;
        public float ballSplatVolume;
        public int soundCountAt;
        public int adsFrequency;
        public float adsRestartTime;
        public Material splatMaterial;
        public Material waterMaterial;
        public Material moveableMat;
        public Material unmoveableMat;
        public List<ColorPair> colors = new List<ColorPair>();
    }

    [Serializable]
    public class TutorialData {
        public List<Tutorial> tutorials = new List<Tutorial>();
    }

    [Serializable]
    public class ColorPair {
        public Color splatColor;
        public Color bgColor;
    }

    public ConfigData data = new ConfigData();
    public TutorialData tutorialData = new TutorialData();
}
