/*
 * Turns the game's level, lives, ad, tutorial and time-trial moments into GameAnalytics calls.
 * Progression events carry the world and level as two separate parts. Per-level design events go
 * through Design, which joins a category, the world and the level into one colon-separated name
 * with a numeric value. The only state kept is the running count of lives used since this instance
 * was created.
 */
using GameAnalyticsSDK;
using UnityEngine;

/// <summary>
/// Sends the game's events to GameAnalytics. Levels and worlds are passed one-based for levels and
/// zero-based for worlds, as the callers give them.
/// </summary>
public class AnalyticsManager : Singleton<AnalyticsManager>
{
    /// <summary>
    /// Running total for LivesUsedSession; nothing in this class resets it.
    /// </summary>
    private int _livesUsedThisSession;

    #region Levels
    public void LevelStart(int worldIndex, int levelNum)
    {
        GameAnalytics.NewProgressionEvent(GAProgressionStatus.Start, World(worldIndex), Level(levelNum));
    }

    public void LevelCompleted(int worldIndex, int levelNum, int stars, int jumps, int collectables, int deaths, float time)
    {
        // Stars go in as the progression score, and the other figures become separate design
        // events: world 0, level 3 with 12 jumps sends Level:Jumps:World1:Level3 with value 12.
        GameAnalytics.NewProgressionEvent(GAProgressionStatus.Complete, World(worldIndex), Level(levelNum), stars);
        Design("Level:Jumps", worldIndex, levelNum, jumps);
        Design("Level:Collectables", worldIndex, levelNum, collectables);
        Design("Level:Deaths", worldIndex, levelNum, deaths);
        Design("Level:Time", worldIndex, levelNum, time);
    }

    public void LevelFirstComplete(int worldIndex, int levelNum)
    {
        Design("Level:FirstComplete", worldIndex, levelNum, 1);
    }

    public void LevelFail(int worldIndex, int levelNum, int deaths, float time)
    {
        // The death count is the fail event's score here, while the time goes out as a design
        // event.
        GameAnalytics.NewProgressionEvent(GAProgressionStatus.Fail, World(worldIndex), Level(levelNum), deaths);
        Design("Level:FailTime", worldIndex, levelNum, time);
    }

    public void LevelGiveUp(int worldIndex, int levelNum, int deaths, float time)
    {
        // Giving up sends no progression event, only these two design events.
        Design("Level:GiveUp", worldIndex, levelNum, time);
        Design("Level:GiveUpDeaths", worldIndex, levelNum, deaths);
    }

    public void LevelRetry(int worldIndex, int levelNum)
    {
        Design("Level:Retry", worldIndex, levelNum, 1);
    }

    public void WorldUnlocked(int worldIndex)
    {
        // No level part here, so the name ends at the world: index 1 gives World:Unlocked:World2.
        GameAnalytics.NewDesignEvent("World:Unlocked:" + World(worldIndex), 1);
    }
    #endregion

    #region Lives
    public void LevelLifeUsed(int amount, string reason)
    {
        // The reason string becomes part of the event name, so each distinct reason shows as its
        // own event.
        GameAnalytics.NewDesignEvent("Lives:Used:" + reason, amount);
    }

    public void LivesUsedSession(int amount)
    {
        _livesUsedThisSession += amount;
        // Sends the accumulated total, not the amount: calls with 2 and then 3 send 2 and then 5.
        GameAnalytics.NewDesignEvent("Lives:UsedSession", _livesUsedThisSession);
    }

    public void LifeGained(int amount, string source)
    {
        GameAnalytics.NewDesignEvent("Lives:Gained:" + source, amount);
    }
    #endregion

    #region Ads
    public void AdShown()
    {
        GameAnalytics.NewDesignEvent("Ads:Shown", 1);
    }

    public void AdClicked()
    {
        GameAnalytics.NewDesignEvent("Ads:Clicked", 1);
    }
    #endregion

    #region Tutorial
    public void TutorialStart(int worldIndex, int levelNum)
    {
        Design("Tutorial:Start", worldIndex, levelNum, 1);
    }

    public void TutorialCompleted(int worldIndex, int levelNum, float time)
    {
        Design("Tutorial:Complete", worldIndex, levelNum, time);
    }

    public void TutorialFail(int worldIndex, int levelNum, int deaths)
    {
        Design("Tutorial:Fail", worldIndex, levelNum, deaths);
    }

    public void TutorialRestart(int worldIndex, int levelNum)
    {
        Design("Tutorial:Restart", worldIndex, levelNum, 1);
    }
    #endregion

    #region Time Trial
    public void TimeTrialComplete(int worldIndex, int levelNum, float time, int badge)
    {
        Design("TimeTrial:Complete", worldIndex, levelNum, time);
        Design("TimeTrial:Badge", worldIndex, levelNum, badge);
    }

    public void TimeTrialFail(int worldIndex, int levelNum, float time)
    {
        Design("TimeTrial:Fail", worldIndex, levelNum, time);
    }
    #endregion

    public void LogError(GAErrorSeverity severity, string message)
    {
        GameAnalytics.NewErrorEvent(severity, message);
    }

    private void Design(string eventName, int worldIndex, int levelNum, float value)
    {
        // Integer counts such as jumps arrive here widened to float.
        GameAnalytics.NewDesignEvent(eventName + ":" + World(worldIndex) + ":" + Level(levelNum), value);
    }

    private static string World(int worldIndex)
    {
        // Shifts the zero-based index to one-based: 0 gives World1.
        return "World" + (worldIndex + 1);
    }

    private static string Level(int levelNum)
    {
        // The number is used unchanged: 3 gives Level3.
        return "Level" + levelNum;
    }
}
