using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Helpers shared by the game's scripts.
/// </summary>
public static class Utilities
{
    private const string STORE_URL = "https://play.google.com/store/apps/details?id=";
    private const string MARKET_URL = "market://details?id=";

    /// <summary>
    /// Minutes and seconds as seconds, e.g. 1 min 30 sec is 90.
    /// </summary>
    public static float TimeToFloat(float minutes, float seconds)
    {
        return minutes * 60f + seconds;
    }

    public static bool IsLevelCurrent(Level level)
    {
        return IsLevelCurrent(level.levelName);
    }

    /// <summary>
    /// True when the scene is loaded: the active one, or a level that the loading screen is
    /// bringing in beside it, whose scripts set up before it becomes active.
    /// </summary>
    public static bool IsLevelCurrent(string sceneName)
    {
        for (int i = 0; i < SceneManager.sceneCount; i++)
        {
            if (SceneManager.GetSceneAt(i).name == sceneName)
            {
                return true;
            }
        }
        return false;
    }

    public static bool IsLevelCurrent(int buildIndex)
    {
        for (int i = 0; i < SceneManager.sceneCount; i++)
        {
            if (SceneManager.GetSceneAt(i).buildIndex == buildIndex)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The store page of this app: a web link to share, or the store app's own link.
    /// </summary>
    public static string GetAppURL(bool webLink)
    {
        return (webLink ? STORE_URL : MARKET_URL) + Application.identifier;
    }
}

public static class Extensions
{
    public static TValue ValueOrDefault<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key, TValue defaultValue)
    {
        TValue value;
        return dictionary.TryGetValue(key, out value) ? value : defaultValue;
    }

    /// <summary>
    /// Adds one to the value under key, counting a missing key as 0.
    /// </summary>
    public static void IncrementValueSafely<TKey>(this Dictionary<TKey, decimal> dictionary, TKey key)
    {
        dictionary[key] = dictionary.ValueOrDefault(key, 0m) + 1;
    }

    public static Color WithAlpha(this Color color, float alpha)
    {
        return new Color(color.r, color.g, color.b, alpha);
    }
}
