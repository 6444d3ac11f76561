/*
 * Checks game rules directly on the game's classes. These cover stars per badge and level locking
 * in SaveData, badge recording in ScoringManager, and world and level opening in WorldElement.
 * They also cover the lives clamp, the ad tracker's decisions, AdsManager failure handling, and
 * the A/B test, condition, time-trial, currency and colour-swap helpers. Tests that use singletons
 * call Play.StartWith first so that those instances exist.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class SaveDataRulesTests
{
    [Fact]
    public void StarsCountPerBadgeAndUnlockingAndLockingChangeThem()
    {
        var save = new SaveData();
        // Badges 1, 2, 3 and 4 count 1, 2, 2 and 3 stars, and the badge of 7 counts none, so the
        // total is 8.
        save.levelStars = new Dictionary<int, int> { { 0, 1 }, { 1, 2 }, { 2, 3 }, { 3, 4 }, { 4, 7 } };
        Assert.Equal(1 + 2 + 2 + 3, save.GetTotalNumberOfStars());
        Assert.Equal(1, save.ValidateLevelStars(-3));
        Assert.Equal(0, save.ValidateLevelStars(9));
        Assert.False(save.IsLevelCompleted(9));
        // Unlocking level key 9 marks it completed and raises the total from 8 to 11, the three
        // stars of a badge-4 level; locking it removes it again.
        save.UnlockLevel(9);
        Assert.True(save.IsLevelCompleted(9));
        Assert.Equal(11, save.GetTotalNumberOfStars());
        save.LockLevel(9);
        Assert.False(save.IsLevelCompleted(9));
        // The argument 3 covers keys 0 to 3: unlocking sets them to badge 4 and leaves key 4 at 7,
        // and locking removes them, leaving only key 4.
        save.UnlockAllLevels(3);
        Assert.Equal(new[] { 4, 4, 4, 4, 7 }, save.levelStars.OrderBy(p => p.Key).Select(p => p.Value));
        save.LockAllLevels(3);
        Assert.Equal(new[] { 4 }, save.levelStars.Keys);
    }
}

public class ScoringRulesTests
{
    /// <summary>
    /// Writes the four scoring inputs straight into the singleton and returns the badge from
    /// RecordBadgeSituation, which also updates the current level's saved badge.
    /// </summary>
    static int Record(bool complete, int coins, int jumps, bool storedJumpGoal = false)
    {
        ScoringManager scoring = ScoringManager.instance;
        scoring.completeGoalMet = complete;
        scoring.collectibleCount = coins;
        scoring.jumpCount = jumps;
        scoring.jumpGoalMet = storedJumpGoal;
        return scoring.RecordBadgeSituation();
    }

    /// <summary>
    /// Level 3's saved badge is at index 2.
    /// </summary>
    static int Saved { get { return SaveManager.instance.saveData.levelStars[2]; } }

    [Fact]
    public void BadgeGoesFromHighestGoalDownAndIsNeverLowered()
    {
        Play.StartWith(s => s.firstTimeOpen = false);
        Play.Run("call Map Animation LoadLevelAnimEvent.LoadLevelName Level 3", "wait 4");
        // Trace: an incomplete run returns -1 and saves 0, and completion alone returns 0 and
        // saves 1. Both coins return 1 and save 2, and the stored jump goal returns 1 and saves 3.
        // Both coins with 3 jumps return 3 and save 4. A weaker run afterwards returns 0, but the
        // saved 4 is kept.
        Assert.Equal(-1, Record(false, 2, 1));
        Assert.Equal(0, Saved);
        Assert.Equal(0, Record(true, 1, 5));
        Assert.Equal(1, Saved);
        Assert.Equal(1, Record(true, 2, 5));
        Assert.Equal(2, Saved);
        Assert.Equal(1, Record(true, 1, 5, storedJumpGoal: true));
        Assert.Equal(3, Saved);
        Assert.Equal(3, Record(true, 2, 3));
        Assert.Equal(4, Saved);
        Assert.Equal(0, Record(true, 0, 9));
        Assert.Equal(4, Saved);
    }
}

public class WorldRulesTests
{
    [Fact]
    public void WorldOpensByStarsOrAnOpenedFirstLevelAndOnlyTheLevelAfterAClearedOneOpens()
    {
        Play.StartWith(s => s.firstTimeOpen = false);
        WorldElement second = WorldManager.instance.worldElements[1];
        var save = new SaveData();
        // Six badge-4 levels give 18 stars. Clearing index 7, the first world's last level, opens
        // index 8, the second world's first level, which glows and becomes the last unlocked,
        // while index 9 stays shut.
        for (int i = 0; i < 6; i++) save.levelStars[i] = 4;
        save.levelStars[7] = 1;
        second.SetupWorldInteractivity(save);
        Assert.True(second.worldUnlocked);
        Assert.Equal(new[] { true, false }, second.levelButtons.Take(2).Select(b => b.levelUnlocked));
        Assert.True(second.levelButtons[0].glow);
        Assert.Equal(8, second.lastUnlockedLevelIndex);

        var fewer = new SaveData();
        fewer.levelStars[7] = 1;
        second.SetupWorldInteractivity(fewer);
        Assert.True(second.worldUnlocked);

        WorldElement first = WorldManager.instance.worldElements[0];
        // On empty save data, the first world opens its first level only, and that level is the
        // last unlocked.
        first.SetupWorldInteractivity(new SaveData());
        Assert.Equal(new[] { true, false }, first.levelButtons.Take(2).Select(b => b.button.interactable));
        Assert.Equal(0, first.lastUnlockedLevelIndex);
    }

    [Fact]
    public void LockedWorldKeepsItsLevelsShutEvenAfterAClearedLevel()
    {
        Play.StartWith(s => s.firstTimeOpen = false);
        WorldElement second = WorldManager.instance.worldElements[1];
        var save = new SaveData();
        save.levelStars[7] = 4;
        second.SetupWorldInteractivity(save);
        Assert.False(second.worldUnlocked);
        Assert.False(second.levelButtons[0].levelUnlocked);
        Assert.False(second.levelButtons[0].levelNumText.enabled);
    }
}

public class LivesRulesTests
{
    [Fact]
    public void LivesStayBetweenNoneAndThirtyTwoAndNegativeAdRewardsAddNothing()
    {
        // Lives are clamped to the range 0 to 32, both in LivesManager and in the save, and a
        // negative ad reward changes nothing.
        Play.StartWith(s => s.firstTimeOpen = false);
        LivesManager.instance.ChangeCurrentLives(-40);
        Assert.Equal(0, LivesManager.instance.currentLives);
        Assert.Equal(0, SaveManager.instance.saveData.currentLives);
        LivesManager.instance.AddLivesWithAd(-3);
        Assert.Equal(0, LivesManager.instance.currentLives);
        LivesManager.instance.ChangeCurrentLives(40);
        Assert.Equal(32, LivesManager.instance.currentLives);
        // Play.Run with no steps returns the pending log, which must report 40 lives used in the
        // session.
        Assert.Contains("Lives:UsedSession 40", Play.Run());
    }
}

public class AdTrackerRulesTests
{
    /// <summary>
    /// Logs the given number of levels, each started and then completed after the given seconds of
    /// game time, and then asks the tracker whether to show an ad. The callback must be answered
    /// exactly once, and the 2.5-second run lets any ad that was shown finish before the next call.
    /// </summary>
    static bool Complete(int levels, float seconds = 30f)
    {
        bool shown = false;
        for (int i = 0; i < levels; i++)
        {
            AdBehaviorTracker.LogLevelStarted();
            Engine.Run(seconds);
            AdBehaviorTracker.LogLevelCompleted();
        }
        int calls = 0;
        shown = AdBehaviorTracker.ShowAdHere(s => calls++);
        Assert.Equal(1, calls);
        Engine.Run(2.5f);
        return shown;
    }

    [Fact]
    public void SixthCompletionShowsAnAdAndAnotherWaitsAMinute()
    {
        Play.StartWith(s => s.firstTimeOpen = false);
        // Five completions show nothing and the sixth shows an ad. Six more at one second each
        // fall within the one-minute wait, and after 60 seconds a check with no new levels shows
        // one.
        Assert.False(Complete(5));
        Assert.True(Complete(1));
        Assert.False(Complete(6, 1f));
        Engine.Run(60f);
        Assert.True(Complete(0));
    }

    [Fact]
    public void FastLevelsAfterLevelFiveShowAnAd()
    {
        Play.StartWith(s => s.firstTimeOpen = false);
        Assert.False(Complete(3, 2f));
        // Three 2-second levels show no ad while index 5 is uncleared; once it is cleared, the
        // next check shows one. In a new session, three 12-second levels show none, but two more
        // 2-second levels do.
        SaveManager.instance.saveData.levelStars[5] = 1;
        Assert.True(Complete(0));
        Play.StartWith(s => { s.firstTimeOpen = false; s.levelStars[5] = 1; });
        Assert.False(Complete(3, 12f));
        Assert.True(Complete(2, 2f));
    }

    [Fact]
    public void FinishedWorldShowsAnAdAndOfflineNoneIsShown()
    {
        Play.StartWith(s => s.firstTimeOpen = false);
        // The finished world asks for an ad, but none shows offline; the next check once back
        // online does show one.
        AdBehaviorTracker.LogWorldCompleted();
        Application.internetReachability = NetworkReachability.NotReachable;
        Assert.False(Complete(0));
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Assert.True(Complete(0));
    }
}

public class AdsManagerRulesTests
{
    [Fact]
    public void UnavailableAdsAnswerPendingCallbacksWithFailureAndClearThem()
    {
        Play.StartWith(s => s.firstTimeOpen = false);
        // Offline, each show call returns false and answers its waiting callbacks at once with
        // False or NotAvailable, then empties both lists; the video attempt also logs an error
        // event.
        Application.internetReachability = NetworkReachability.NotReachable;
        var answers = new List<string>();
        AdsManager ads = AdsManager.instance;
        ads.AdCallbacks.Add(shown => answers.Add("video " + shown));
        Assert.False(ads.ShowVideoAds());
        ads.AdCallbacks.Add(shown => answers.Add("interstitial " + shown));
        Assert.False(ads.ShowInterstitial());
        ads.IncentivizedAdCallbacks.Add(result => answers.Add("incentivized " + result));
        Assert.False(ads.ShowIncentivized());
        Assert.Equal(new[] { "video False", "interstitial False", "incentivized NotAvailable" }, answers);
        Assert.Empty(ads.AdCallbacks);
        Assert.Empty(ads.IncentivizedAdCallbacks);
        Assert.Contains("[analytics] error Error Tried to play video ad but none available!", Play.Run());
    }

    [Fact]
    public void FailedEventsReleaseOnlyTheirOwnCallbacksAndUnknownStatesAreLogged()
    {
        Play.StartWith(s => s.firstTimeOpen = false);
        AdsManager ads = AdsManager.instance;
        var answers = new List<string>();
        ads.AdCallbacks.Add(shown => answers.Add("ad " + shown));
        ads.IncentivizedAdCallbacks.Add(result => answers.Add("incentivized " + result));
        // The messages arrive as the ad SDK's callbacks would. A failed incentivized event touches
        // neither list, and a failed interstitial answers only the plain callbacks with False. An
        // incomplete incentivized result answers its callback with Incomplete, and an unknown
        // state is only logged.
        Engine.Send(ads, "HeyzapIncentivizedCallback", "failed", "default");
        Assert.Empty(answers);
        Engine.Send(ads, "HeyzapInterstitialCallback", "failed", "default");
        Assert.Equal(new[] { "ad False" }, answers);
        Engine.Send(ads, "HeyzapIncentivizedCallback", "incentivized_result_incomplete", "default");
        Assert.Equal(new[] { "ad False", "incentivized Incomplete" }, answers);
        Engine.Send(ads, "HeyzapVideoCallback", "odd_state", "default");
        string output = Play.Run();
        Assert.Contains("Ad is available but failed to show! Ad type: Interstitial", output);
        Assert.Contains("Unknown ad state from Heyzap: odd_state", output);
    }
}

public class PlainRulesTests
{
    [Fact]
    public void ABTestGivesAStableGroupInsideItsDatesAndTheDefaultOutside()
    {
        // The user's group stays the same across calls and lies between 0 and 2. Before the start
        // date or after the end date, the default group comes back instead, so the default is set
        // to differ from the real group. The same test object is returned each time, so its dates
        // and default are reset at the end.
        ABTest.Test test = ABTest.GetTestForUser(ABTest.TestId.AdLifeReward);
        int group = test.CurrentUserGroup;
        Assert.InRange(group, 0, 2);
        Assert.Equal(group, ABTest.GetTestForUser(ABTest.TestId.AdLifeReward).CurrentUserGroup);
        test.DefaultGroup = group == 2 ? 1 : 2;
        test.StartDate = DateTime.Now.AddDays(1);
        Assert.Equal(test.DefaultGroup, ABTest.GetTestForUser(ABTest.TestId.AdLifeReward).CurrentUserGroup);
        test.StartDate = DateTime.Now.AddDays(-2);
        test.EndDate = DateTime.Now.AddDays(-1);
        Assert.Equal(test.DefaultGroup, ABTest.GetTestForUser(ABTest.TestId.AdLifeReward).CurrentUserGroup);
        test.EndDate = DateTime.Now.AddDays(1);
        Assert.Equal(group, ABTest.GetTestForUser(ABTest.TestId.AdLifeReward).CurrentUserGroup);
        test.StartDate = test.EndDate = null;
        test.DefaultGroup = 0;
    }

    [Fact]
    public void ConditionsMatchCollectablesExactlyJumpsAtLeastAndTimeStrictlyAbove()
    {
        // Collectable goals must match exactly, and jump goals are met at or above the goal. A
        // timer of 1 min 30 s (90 s) is met only strictly above 90, and a different condition type
        // does not match.
        Assert.True(new Condition(ConditionTypes.Collectable, collectableGoal: 3).CompareCondition(ConditionTypes.Collectable, collectableGoal: 3));
        Assert.False(new Condition(ConditionTypes.Collectable, collectableGoal: 3).CompareCondition(ConditionTypes.Collectable, collectableGoal: 4));
        Assert.False(new Condition(ConditionTypes.Collectable, collectableGoal: 3).CompareCondition(ConditionTypes.Collectable, collectableGoal: 2));
        Assert.True(new Condition(ConditionTypes.Jump, jumpGoal: 3).CompareCondition(ConditionTypes.Jump, jumpGoal: 3));
        Assert.False(new Condition(ConditionTypes.Jump, jumpGoal: 3).CompareCondition(ConditionTypes.Jump, jumpGoal: 2));
        Assert.True(new Condition(ConditionTypes.Jump, jumpGoal: 3).CompareCondition(ConditionTypes.Jump, jumpGoal: 4));
        var timer = new Condition(ConditionTypes.Timer, timerMinGoal: 1, timerSecGoal: 30);
        Assert.Equal(90f, timer.GetTimerGoal());
        Assert.False(timer.CompareCondition(ConditionTypes.Timer, timerMinGoal: 1, timerSecGoal: 30));
        Assert.True(timer.CompareCondition(ConditionTypes.Timer, timerSecGoal: 91));
        Assert.False(timer.CompareCondition(ConditionTypes.Timer, timerSecGoal: 89));
        Assert.False(timer.CompareCondition(ConditionTypes.Collectable, collectableGoal: 1));
    }

    [Fact]
    public void TimeTrialMedalsNeedTheirTimeAndStars()
    {
        Play.Start();
        var level = new Level();
        TimeTrialManager trial = TimeTrialManager.instance;
        // On a default Level, 9 seconds gives a medal equal to the stars (3, 2, 1), 15 seconds
        // gives 1 and 20 seconds gives 0.
        Assert.Equal(3, trial.GetBadgeSituation(9f, 3, level));
        Assert.Equal(2, trial.GetBadgeSituation(9f, 2, level));
        Assert.Equal(1, trial.GetBadgeSituation(9f, 1, level));
        Assert.Equal(1, trial.GetBadgeSituation(15f, 3, level));
        Assert.Equal(0, trial.GetBadgeSituation(20f, 3, level));
    }

    [Fact]
    public void CurrencyCombinesFieldByFieldAndCanGoNegative()
    {
        // The operators work field by field with no clamping, so a subtraction can leave negative
        // collectables and coins.
        Currency sum = new Currency(5, 2, 1) + new Currency(1, 1, 1);
        Assert.Equal((6, 3, 2), (sum.collectables, sum.coins, sum.stars));
        Currency difference = new Currency(1, 0, 0) - new Currency(3, 1, 0);
        Assert.Equal((-2, -1, 0), (difference.collectables, difference.coins, difference.stars));
    }

    [Fact]
    public void ColorSwapMatchesAllFourChannelsAndLeavesOthersAlone()
    {
        var swap = ScriptableObject.CreateInstance<ColorSwap>();
        swap.worldColorsToSwap = new List<WorldColorSwap> { new WorldColorSwap { colorType = ColorTypes.Contrast, colorToSwap = new Color(1, 1, 0) } };
        swap.customColorsToSwap = new List<CustomColorSwap> { new CustomColorSwap { colorToSwap = Color.black, swapTo = Color.red } };
        // World colours are compared on all four channels, so the same RGB with alpha 0.5 fails.
        // An unmatched world colour falls back to Main, and a colour with no custom entry comes
        // back unchanged.
        Assert.True(swap.CompareWorldColors(new Color(1, 1, 0)));
        Assert.False(swap.CompareWorldColors(new Color(1, 1, 0, 0.5f)));
        Assert.Equal(ColorTypes.Contrast, swap.GetWorldColors(new Color(1, 1, 0)));
        Assert.Equal(ColorTypes.Main, swap.GetWorldColors(Color.blue));
        Assert.Equal(Color.red.ToString(), swap.GetCustomColor(Color.black).ToString());
        Assert.Equal(Color.blue.ToString(), swap.GetCustomColor(Color.blue).ToString());
    }
}
