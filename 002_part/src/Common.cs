/*
 * Holds game-wide state as statics: a string dictionary of lock flags and level times, mirrored
 * into PlayerPrefs, with helpers for popups, ads and the leaderboard. The dictionary starts from
 * the defaults when the class is first used. getPlayerData overwrites each known key with its
 * saved value, savePlayerData writes every key back, and changeGameDictionary updates one key in
 * both places at once. showAdmobAd shows nothing until initAds has created the interstitial.
 */
using UnityEngine;
using System.Collections.Generic;
using GoogleMobileAds.Api;
using UnityEngine.Advertisements;

/// <summary>
/// Shared settings and helpers of the menu and gameplay scenes. The game dictionary holds the lock
/// table, "level{i}player{t}locked", and each level's time limit in seconds, "level{i}time".
/// </summary>
public class Common : MonoBehaviour
{
    public static int totalLevels = 30;
    public static int totalLevelPages = 2;
    public static int totalPlayerTrucks = 4;

    const string levelTime = "120";
    /// <summary>
    /// Static initializers run in declaration order, so totalLevels and totalPlayerTrucks above are
    /// already set when the defaults are built; changing those counts later does not rebuild the
    /// dictionary.
    /// </summary>
    static Dictionary<string, string> gameDictionary = defaultGameDictionary();
    static InterstitialAd interstitial;

    /// <summary>
    /// Level 0 is open for every truck and every other level is locked.
    /// </summary>
    static Dictionary<string, string> defaultGameDictionary()
    {
        var dictionary = new Dictionary<string, string>();
        // With 30 levels and 4 trucks this makes 120 lock keys, such as level0player3locked = no,
        // and 30 time keys of 120 seconds each.
        for (int i = 0; i < totalLevels; i++)
        {
            for (int t = 0; t < totalPlayerTrucks; t++)
                dictionary["level" + i + "player" + t + "locked"] = i == 0 ? "no" : "yes";
            dictionary["level" + i + "time"] = levelTime;
        }
        return dictionary;
    }

    public static void savePlayerData()
    {
        foreach (KeyValuePair<string, string> entry in gameDictionary)
            PlayerPrefs.SetString(entry.Key, entry.Value);
    }

    public static void getPlayerData()
    {
        // The keys are copied first because assigning while enumerating Keys would throw; a saved
        // value replaces the default, and a key never saved keeps its default.
        foreach (string key in new List<string>(gameDictionary.Keys))
            gameDictionary[key] = PlayerPrefs.GetString(key, gameDictionary[key]);
    }

    public static string getGameDictionaryData(string key)
    {
        string value;
        // An unknown key gives an empty string rather than throwing.
        return gameDictionary.TryGetValue(key, out value) ? value : "";
    }

    public static void changeGameDictionary(string key, string value)
    {
        gameDictionary[key] = value;
        PlayerPrefs.SetString(key, value);
    }

    public static void EnableColliders(bool isEnable, ObserverCollider[] allColliders)
    {
        foreach (ObserverCollider colliders in allColliders)
        {
            colliders.GetComponent<Collider>().enabled = isEnable;
        }
    }

    public static void Show_Popup(GameObject popup)
    {
        popup.SetActive(true);
    }

    public static void Hide_Popup(GameObject popup)
    {
        popup.SetActive(false);
    }

    /// <summary>
    /// Type 1 is a turn button, type 3 a pedal, which takes longer to press down.
    /// </summary>
    public static void scaleAnim(GameObject go, Vector3 scale, int type)
    {
        // The tween lasts 0.05 s times the type, so type 1 takes 0.05 s and type 3 takes 0.15 s.
        iTween.ScaleTo(go, iTween.Hash("scale", scale, "time", .05f * type, "easetype", iTween.EaseType.linear));
    }

    public static void LogScreen(string name)
    {
        Debug.Log("Screen: " + name);
    }

    public static void initAds()
    {
        Advertisement.Initialize("YOUR_UNITY_GAME_ID");
        interstitial = new InterstitialAd("YOUR_ADMOB_INTERSTITIAL_ID");
        interstitial.LoadAd(new AdRequest.Builder().Build());
    }

    public static void ShowBannerAd()
    {
        new BannerView("YOUR_ADMOB_BANNER_ID", AdSize.Banner, AdPosition.Top).LoadAd(new AdRequest.Builder().Build());
    }

    public static void showUnityAd()
    {
        if (Advertisement.IsReady())
            Advertisement.Show();
    }

    public static void showAdmobAd()
    {
        if (interstitial != null && interstitial.IsLoaded())
            interstitial.Show();
    }

    public static void ShowLeaderboardUIWithGlobalID()
    {
        Social.ShowLeaderboardUI();
    }

    public static void ReportLeaderboardWithGlobalID(long score)
    {
        Social.ReportScore(score, "YOUR_LEADERBOARD_ID", success => Debug.Log("Score reported: " + success));
    }
}
