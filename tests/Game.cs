using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;
using ZALVALIX;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game as the example does, on a save folder of its own.</summary>
public static class Game {
    const BindingFlags Static = BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public;

    public static void Start(string dataPath = null) {
        Host.Reset();
        Application.persistentDataPath = dataPath ?? Directory.CreateTempSubdirectory().FullName;
        Reload<UI.Data>();
        Reload<LevelManager.Data>();
        Reload<SocialManager.Data>();
        typeof(ScriptableSingleton<GameConfig>).GetField("_instance", Static).SetValue(null, null);
        typeof(GameManager).GetField("firstTimeLoadGame", Static).SetValue(null, false);
        typeof(ScriptableSingleton<Pool>).GetField("initialized", Static).SetValue(null, false);
        UI.deathCount = 0;
        Fill(true);
        Scenes.Register();
        Host.LoadScene("Loader");
        Host.Run(2.5f);
    }

    /// <summary>Quits, then starts again on the same save, as a new run of the program.</summary>
    public static void Restart() {
        Host.Quit();
        Start(Application.persistentDataPath);
    }

    /// <summary>Turns the ad stand-ins' fill on or off; on, every ad is loaded again.</summary>
    public static void Fill(bool on) {
        UnityEngine.Advertisements.Advertisement.fill = GoogleMobileAds.Api.MobileAds.fill = StartApp.AdSdk.fill = on;
        if (!on || UnityAds.isVideoAvaiable && UnityAds.isRewardVideoAvaiable && AdMob.interstitialAd.IsLoaded() && AdMob.rewardVideoAds.IsLoaded()) return;
        UnityEngine.Advertisements.Advertisement.Load("video");
        UnityEngine.Advertisements.Advertisement.Load("rewardedVideo");
        var request = new GoogleMobileAds.Api.AdRequest.Builder().Build();
        AdMob.interstitialAd.LoadAd(request);
        AdMob.rewardVideoAds.LoadAd(request, "rewarded");
    }

    static void Reload<T>() where T : new() {
        typeof(Serializable<T>).GetField("_instance", Static).SetValue(null, null);
        _ = Serializable<T>.instance;
    }

    public static void Do(string command) => Program.Run(command.Split(' '));

    /// <summary>Opens a level as the level popup's button does and lets it start.</summary>
    public static void Play(int level) {
        LevelManager.instance.PlayLevel(level);
        Host.Run(0.5f);
    }

    /// <summary>What the game printed while the action ran.</summary>
    public static string Output(System.Action action) {
        var old = System.Console.Out;
        var writer = new StringWriter();
        System.Console.SetOut(writer);
        try { action(); } finally { System.Console.SetOut(old); }
        return writer.ToString();
    }

    public static System.Collections.Generic.List<GameObject> Children(Transform parent) =>
        System.Linq.Enumerable.Range(0, parent.childCount).Select(i => parent.GetChild(i).gameObject).ToList();

    public static T Find<T>() where T : Object => Object.FindObjectOfType<T>();

    public static T Get<T>(object target, string field) =>
        (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
}
