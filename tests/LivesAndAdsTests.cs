/*
 * Exercises lives, ads and analytics through full scene runs. Each test seeds save data with
 * Play.StartWith, drives the game with scripted clicks, waits and leaps, and then reads
 * LivesManager, AdsManager and scene state. It also reads the tagged log text that each Play call
 * returns, such as the "[ad]" and "[analytics]" lines. The "network off" and "network on" steps
 * decide whether an ad can show at all.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class LivesAndAdsTests
{
    [Fact]
    public void MapCountsDownTheNextLifeAndTimeAwayAddsLives()
    {
        // A saved wait of 65 seconds with no time away reads 1:04 on the map, and 64.5 more
        // seconds is enough for the timer to grant the 32nd life.
        Play.StartWith(s => { s.firstTimeOpen = false; s.currentLives = 31; s.currentWaitLifeTime = 65; s.savedExitTime = DateTime.Now; });
        Assert.Equal("1:04", GameObject.Find("Life Timer").GetComponent<UnityEngine.UI.Text>().text);
        Assert.Equal("31", GameObject.Find("Hearts").GetComponent<UnityEngine.UI.Text>().text);
        string output = Play.Run("wait 64.5");
        Assert.Equal(32, LivesManager.instance.currentLives);
        Assert.Contains("Lives:Gained:timer", output);
        // At 32 lives the next-life element no longer exists, so Find returns null and Unity's
        // implicit bool conversion gives false.
        Assert.False(GameObject.Find("Next Life"));

        // Trace: 25 minutes away against a 600-second wait grants one life at 10 minutes and
        // another at 20, taking the count from 28 to 30. The last 5 minutes count toward the next
        // life, so the timer reads 5:00, or 4:59 if a second passes during start-up.
        Play.StartWith(s => { s.firstTimeOpen = false; s.currentLives = 28; s.currentWaitLifeTime = 600; s.savedExitTime = DateTime.Now.AddMinutes(-25); });
        Assert.Equal(30, LivesManager.instance.currentLives);
        Assert.Matches("^(5:00|4:59)$", GameObject.Find("Life Timer").GetComponent<UnityEngine.UI.Text>().text);
    }

    [Fact]
    public void WatchWindowOpensOnceASessionAtNoLivesAndWatchingAddsTheGroupsReward()
    {
        Play.StartWith(s => { s.firstTimeOpen = false; s.currentLives = 0; });
        // Starting at zero lives opens the watch-ad window straight away, and its reward label
        // shows the current reward amount.
        Assert.True(GameObject.Find("Watch Ad Window"));
        Assert.Equal("+" + WatchLivesUI.CurrentRewardAmount, GameObject.Find("Reward").GetComponent<UnityEngine.UI.Text>().text);
        // One second after the click the ad is still playing, so no lives have been granted yet;
        // the reward only arrives within the further two seconds.
        string output = Play.Run("click Watch Button", "wait 1");
        Assert.Equal(0, LivesManager.instance.currentLives);
        output += Play.Run("wait 2");
        Assert.Contains("[ad] incentivized ad playing", output);
        Assert.Equal(WatchLivesUI.CurrentRewardAmount, LivesManager.instance.currentLives);
        // After another level and a return to the map, with the lives drained again, the window
        // must stay closed because it opens only once per session.
        Play.Run("call Map Animation LoadLevelAnimEvent.LoadLevelName Level 2", "wait 4", "click Map Button", "wait 4");
        LivesManager.instance.ChangeCurrentLives(-32);
        Play.Run("call Map Animation LoadLevelAnimEvent.LoadLevelName Level 2", "wait 4", "click Map Button", "wait 4");
        Assert.False(GameObject.Find("Watch Ad Window"));
    }

    [Fact]
    public void OfflineNoLivesAreAddedAndTheAddLivesButtonHides()
    {
        Play.StartWith(s => { s.firstTimeOpen = false; s.currentLives = 10; });
        // The Add Lives click opens the watch window before the network is cut. Offline, the
        // button is hidden, so a second click finds no active button, and watching grants nothing.
        Play.Run("click Add Lives Button", "network off", "wait 0.1");
        Assert.Contains("no active button", Play.Try("click Add Lives Button"));
        Play.Run("click Watch Button", "wait 3");
        Assert.Equal(10, LivesManager.instance.currentLives);
        // Back online, the in-level Add Hearts button adds five lives (10 to 15), and the level's
        // heart counter shows the new total.
        Play.Run("network on", "call Map Animation LoadLevelAnimEvent.LoadLevelName Level 2", "wait 4", "click Add Hearts Button", "wait 3");
        Assert.Equal(15, LivesManager.instance.currentLives);
        Assert.Equal("15", LevelUIManager.instance.heartNum.text);
    }

    [Fact]
    public void AdEventsMuteTheGameAndAnswerEachCallbackOnce()
    {
        Play.StartWith(s => s.firstTimeOpen = false);
        var results = new System.Collections.Generic.List<AdsManager.IncentivizedAdResult>();
        int closed = 0;
        // Both callbacks are registered before the ad is shown. Both lists are empty after the ad
        // is answered, so each callback runs exactly once.
        AdsManager.instance.IncentivizedAdCallbacks.Add(results.Add);
        AdsManager.instance.AdCallbacks.Add(shown => closed++);
        Assert.True(AdsManager.instance.ShowIncentivized());
        Assert.True(AdsManager.instance.IsAdPlaying);
        // The music stays muted while the ad plays and is unmuted once the ad closes within the
        // 2.5-second wait.
        Assert.True(AudioManager.instance.musicSource.mute);
        Play.Run("wait 2.5");
        Assert.False(AdsManager.instance.IsAdPlaying);
        Assert.False(AudioManager.instance.musicSource.mute);
        Assert.Equal(new[] { AdsManager.IncentivizedAdResult.Complete }, results);
        Assert.Equal(1, closed);
        Assert.Empty(AdsManager.instance.AdCallbacks);
        Assert.Empty(AdsManager.instance.IncentivizedAdCallbacks);
    }

    /// <summary>
    /// Opens a level through its map button and the confirm panel, then wins it with three leaps.
    /// </summary>
    static void WinFromTheMap(int levelNum)
    {
        Play.Run("click Level Button " + levelNum, "click Play Level Button", "wait 4");
        Play.LeapRight();
        Play.LeapRight();
        Play.LeapRight(1.5f);
    }

    [Fact]
    public void InterstitialShowsBetweenScenesOnTheSixthCompletedLevel()
    {
        Play.StartWith(s => { s.firstTimeOpen = false; s.UnlockAllLevels(16); });
        string output = "";
        // Six wins in a row, returning home after each one, must produce exactly one interstitial,
        // and the map must still be the active scene at the end.
        foreach (int level in new[] { 2, 3, 4, 6, 9, 10 })
        {
            WinFromTheMap(level);
            output += Play.Run("click Home Button", "wait 4");
        }
        // Splitting on the marker and skipping the first piece leaves one piece per occurrence, so
        // Single means the ad played exactly once.
        Assert.Single(output.Split("[ad] interstitial ad playing").Skip(1));
        Assert.Equal("World Map", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void AGiveUpAlsoAtNoLivesEndsTheLevelForTheTracker()
    {
        // With one life, the first retry after a leap spends that life, and the second retry at
        // zero lives counts as giving up. After an ad, Level 3 is played again, and no "second
        // time" text may appear in the log.
        Play.StartWith(s => { s.firstTimeOpen = false; s.UnlockAllLevels(16); s.currentLives = 1; });
        Play.Run("click Level Button 3", "click Play Level Button", "wait 4");
        Play.LeapRight();
        Play.Run("click Retry Button", "wait 1");
        string output = Play.Run("click Retry Button", "wait 1", "click Watch Button", "wait 3", "click Level Button 3", "click Play Level Button", "wait 4");
        output += Play.LeapRight() + Play.Run("click Map Button", "wait 4", "click Level Button 3", "click Play Level Button", "wait 4");
        Assert.DoesNotContain("second time", output);
    }

    [Fact]
    public void RestartsShowAnInterstitialAfterFourToSevenWhenOnline()
    {
        Play.StartWith(s => s.firstTimeOpen = false);
        // Eight offline restarts never show an ad; once back online, the interstitial is expected
        // on the fifth to eighth restart.
        Play.Run("call Map Animation LoadLevelAnimEvent.LoadLevelName Level 3", "wait 4", "network off");
        for (int i = 0; i < 8; i++)
        {
            Play.LeapRight(0.1f);
            Assert.DoesNotContain("[ad]", Play.Run("click Retry Button", "wait 0.5"));
        }
        Play.Run("network on");
        int shownAt = 0;
        for (int i = 1; i <= 8 && shownAt == 0; i++)
        {
            Play.LeapRight(0.1f);
            if (Play.Run("click Retry Button", "wait 2.5").Contains("[ad] interstitial ad playing")) shownAt = i;
        }
        Assert.InRange(shownAt, 5, 8);
    }
}

/// <summary>
/// Runs the tutorial with a restart and a win, then edits the save directly so that world 2 unlocks
/// and Level 3 can be failed, given up and retried. The test collects every "[analytics]" line from
/// the whole run.
/// </summary>
public class AnalyticsTests
{
    [Fact]
    public void EachGameEventIsSentToAnalytics()
    {
        string output = Play.Start();
        output += Play.LeapRight() + Play.Run("click Retry Button", "wait 1");
        output += Play.LeapRight() + Play.LeapRight() + Play.LeapRight() + Play.LeapRight();
        Play.Run("quit");
        SaveManager.instance.saveData.firstTimeOpen = false;
        // Badge 4 on seven of the first eight levels gives 7 × 3 = 21 stars, which clears the
        // second world's 18. Index 6 is left out so that Level 7 is still uncleared and its win
        // logs a first completion.
        for (int i = 0; i < 8; i++) if (i != 6) SaveManager.instance.saveData.levelStars[i] = 4;
        SaveManager.instance.saveData.currentLives = 15;
        SaveManager.instance.Save();
        output += Play.Start(fresh: false) + Play.Run("wait 2", "click Level Button 3", "click Play Level Button", "wait 4");
        // The edge: 0 leap fails Level 3, as the expected Fail event shows; declining the offer
        // and retrying then spends a life.
        output += Play.LeapRight(1f, edge: 0) + Play.Run("click No Thanks Button", "click Retry Button", "wait 1");
        output += Play.LeapRight() + Play.Run("click Map Button", "wait 4");
        output += Play.Run("click Add Lives Button", "click Watch Button", "wait 3");
        output += Play.Run("click Level Button 7", "click Play Level Button", "wait 4") + Play.LeapRight() + Play.LeapRight() + Play.LeapRight();
        foreach (string expected in new[]
        {
            "progression Start World1:Level1", "Tutorial:Start:World1:Level1", "Tutorial:Restart:World1:Level1", "Level:Retry:World1:Level1", "Tutorial:Complete:World1:Level1",
            "progression Start World1:Level3", "progression Fail World1:Level3", "Lives:Used:restart", "Lives:UsedSession", "Level:Retry:World1:Level3",
            "Level:GiveUp:World1:Level3", "Level:GiveUpDeaths:World1:Level3 1", "Lives:Used:give_up", "World:Unlocked:World2", "Ads:Shown", "Lives:Gained:ad",
            "progression Complete World1:Level7", "Level:FirstComplete:World1:Level7", "error Error LogLevelCompleted",
        })
            Assert.Contains("[analytics] " + (expected.StartsWith("progression") || expected.StartsWith("error") ? "" : "design ") + expected, output);
        // Level 3 is failed and given up but never won, so no completion event for it may appear.
        Assert.DoesNotContain("progression Complete World1:Level3", output);
    }
}
