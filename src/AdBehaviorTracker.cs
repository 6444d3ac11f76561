/*
 * Decides when to show an interstitial ad from player behaviour kept in static state. Game code
 * reports level starts, completions, abandons, restarts, and world and game completion, and each
 * report writes the same keys into every metric's own TrackerValues dictionary. ShowAdHere first
 * enforces a cooldown since the last shown ad, then asks the metrics in array order. The first
 * metric that says yes triggers AdsManager.ShowInterstitial, and only that metric's values are
 * cleared when the ad shows. Level durations go into a queue created with size 5, and their mean
 * is stored as the average time.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

/// <summary>
/// Tracks player behavior for ad optimization and an A/B test.
/// </summary>
public static class AdBehaviorTracker
{
    /// <summary>
    /// Represents an event used to track behaviors to evaluate the optimal time to show ads.
    /// </summary>
    private abstract class AdMetric
    {
        /// <summary>
        /// Returns the metric should consider showing an ad.
        /// </summary>
        public abstract bool ShouldShowAd();

        /// <summary>
        /// Keyed by the string constants below. Each metric has its own dictionary, so clearing one
        /// after an ad leaves the other metrics' counts intact.
        /// </summary>
        public Dictionary<string, decimal> TrackerValues = new Dictionary<string, decimal>();
    }

    #region Level Completion metric
    private class LevelCompletionMetric : AdMetric
    {
        public override bool ShouldShowAd()
        {
            // Passes once more than 5 completions have been logged since this metric was last
            // cleared. For example, the sixth completion gives 6 > 5.
            return TrackerValues.ValueOrDefault(LEVELS_COMPLETED, new decimal(0)) > LEVEL_COMPLETIONS_MIN;
        }
    }
    #endregion

    #region Level Time Taken metric
    private class LevelTimeTakenMetric : AdMetric
    {
        public override bool ShouldShowAd()
        {
            if(SaveManager.instance == null)
            {
                return false;
            }
            // All three must hold: level index 5 is completed in the save, more than 2 completions
            // have been logged since the last clear, and the average level time is below 10. A
            // missing average defaults to 21, which fails the time check.
            return SaveManager.instance.saveData.IsLevelCompleted(5)
               && TrackerValues.ValueOrDefault(LEVELS_COMPLETED, new decimal(0)) > LEVEL_TIMES_COUNT_MIN
               && TrackerValues.ValueOrDefault(TIME_TAKEN, new decimal(21.0f)) < LEVEL_TIME_MAX;
        }
    }
    #endregion

    #region World Completion metric
    private class WorldCompletedMetric : AdMetric
    {
        public override bool ShouldShowAd()
        {
            // LogWorldCompleted writes 1 here, which passes until this metric is cleared after a
            // shown ad.
            return
                TrackerValues.ValueOrDefault(WORLD_COMPLETED, new decimal(0)) != 0;
        }
    }
    #endregion

    #region static defs


    /// <summary>
    /// In seconds of Time.time, compared against _lastAdTime in ShowAdHere.
    /// </summary>
    public static readonly float MIN_TIME_BETWEEN_ADS = 60f;

    private static readonly string LEVELS_COMPLETED = "LevelsCompleted";
    private static readonly string TIME_TAKEN = "AvgTimeTaken";

    private static readonly string WORLD_COMPLETED = "WorldCompleted";

    /// <summary>
    /// The total restart key only grows until a clear, while the per-level key below is zeroed by
    /// LogLevelStarted.
    /// </summary>
    private static readonly string TOTAL_RESTART_NUMBER = "LevelResetsTotal";
    private static readonly string LEVEL_RESTART_NUMBER = "LevelResets";

    private static readonly string GAME_COMPLETED = "GameCompleted";

    /// <summary>
    /// Order matters: ShowAdHere checks these in sequence and the first one that returns true gets
    /// the ad.
    /// </summary>
    private static AdMetric[] _metrics = new[]
    {
        new LevelCompletionMetric() as AdMetric,
        new LevelTimeTakenMetric() as AdMetric,
        new WorldCompletedMetric() as AdMetric,
    };

    private const decimal LEVEL_TIMES_COUNT_MIN = 2;
    private const decimal LEVEL_COMPLETIONS_MIN = 5;
    private const decimal LEVEL_TIME_MAX = 10;
    #endregion

    #region Ad Logic
    /// <summary>
    /// Zero means no ad has been shown yet, which skips the cooldown check.
    /// </summary>
    private static float _lastAdTime = 0f;

    private static FixedSizedQueue<float> _levelDurations = new FixedSizedQueue<float>(5);
    private static float _levelStartTime = 0f;
    private static bool _currentlyInLevel = false;

    /// <summary>
    /// Check whether the conditions are met to show an ad. If they are, it pops up the ad.
    /// </summary>
    /// <param name="completionCallback">Called on completion, the argument will be true if ad was shown</param>
    /// <returns>true if the ad was shown</returns>
    public static bool ShowAdHere(System.Action<bool> completionCallback)
    {
        // Example: last ad at 100s and now 130s gives 160 > 130, so the ad is refused.
        if (_lastAdTime != 0f && _lastAdTime + MIN_TIME_BETWEEN_ADS > Time.time)
        {
            Debug.Log("Was offered to show ad but another ad was shown too recently.");
            if(completionCallback != null)
            {
                completionCallback(false);
            }
            return false;
        }
        foreach (AdMetric metric in _metrics)
        {
            if (metric.ShouldShowAd())
            {
                // If the interstitial fails, the loop goes on and a later metric may try again.
                bool shown = AdsManager.instance.ShowInterstitial();
                if (shown)
                {
                    _lastAdTime = Time.time;
                    // Only the metric that triggered the ad is reset, so the other metrics keep
                    // their counts.
                    metric.TrackerValues.Clear();
                    if (completionCallback != null)
                    {
                        completionCallback(true);
                    }
                    return true;
                }
                else
                {
                    Debug.LogWarning("Tried to show ad but was unable.");
                }
            }
        }
        if (completionCallback != null)
        {
            completionCallback(false);
        }

        return false;
    }
    #endregion

    #region Level Time Taken
    public static void LogLevelCompleted()
    {
        Debug.Log("AdBehaviorTracker: LogLevelCompleted");
        // A duration is recorded only when a level is active and has a positive start time. The
        // other branches log an error and return without counting a completion.
        if (_currentlyInLevel && _levelStartTime > 0f)
        {
            _levelDurations.Enqueue(Time.time - _levelStartTime);
            _currentlyInLevel = false;
            _levelStartTime = 0f;
        }
        else if (_levelStartTime <= 0f)
        {
            AnalyticsManager.instance.LogError(
                GameAnalyticsSDK.GAErrorSeverity.Error,
                "LogLevelCompleted called with _currentlyInLevel = true, but no level start time was set.");
            return;
        }
        else if (!_currentlyInLevel)
        {
            AnalyticsManager.instance.LogError(
                GameAnalyticsSDK.GAErrorSeverity.Error,
                "LogLevelCompleted called but we're not in a level.");
            return;
        }

        _currentlyInLevel = false;
        decimal avgTimeTaken = 0.0m;
        // Mean of the stored durations. For example, 8 and 12 give 20 / 2 = 10, which fails the
        // LevelTimeTakenMetric test of being below 10.
        if (_levelDurations.Count > 0)
        {
            // A bit ugly bug due to Linq limitations on implicit type conversion from float
            avgTimeTaken = (decimal)_levelDurations.Sum() / _levelDurations.Count;
        }
        // Every metric gets the increment and the same average.
        foreach (AdMetric metric in _metrics)
        {
            metric.TrackerValues.IncrementValueSafely(LEVELS_COMPLETED);
            metric.TrackerValues[TIME_TAKEN] = avgTimeTaken;
        }
    }
    #endregion

    #region World Completion
    public static void LogWorldCompleted()
    {
        foreach (AdMetric metric in _metrics)
        {
            metric.TrackerValues[WORLD_COMPLETED] = 1;
        }
    }
    #endregion

    #region LOST Level Restarts
    public static void LogLevelRestarted()
    {
        foreach (AdMetric metric in _metrics)
        {
            metric.TrackerValues.IncrementValueSafely(LEVEL_RESTART_NUMBER);
            metric.TrackerValues.IncrementValueSafely(TOTAL_RESTART_NUMBER);
        }
    }
    #endregion

    #region Game Completion
    public static void GameCompleted()
    {
        foreach (AdMetric metric in _metrics)
        {
            metric.TrackerValues[GAME_COMPLETED] = 1;
        }
    }
    #endregion

    #region Level Structure
    public static void LogLevelStarted()
    {
        // Reset Level Retries
        foreach (AdMetric metric in _metrics)
        {
            // Zeroes the per-level restart count in every metric at each level start.
            metric.TrackerValues[LEVEL_RESTART_NUMBER] = 0;
        }

        // A second start while a level is still active counts the previous level as completed,
        // recording its duration before timing restarts.
        if (_currentlyInLevel)
        {
            AnalyticsManager.instance.LogError(
                GameAnalyticsSDK.GAErrorSeverity.Warning,
                "AdBehaviorTracker.LogLevelStarted was called a second time without a level end event.");
            LogLevelCompleted();
        }
        _levelStartTime = Time.time;
        _currentlyInLevel = true;
    }

    /// <summary>
    /// Stops timing without recording a duration or a completion.
    /// </summary>
    public static void LogLevelAbandoned()
    {
        _currentlyInLevel = false;
        _levelStartTime = 0f;
    }
    #endregion
}
