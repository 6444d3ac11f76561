/*
 * Keeps the player's life count between 0 and 32 and persists it through SaveManager. A life is
 * refilled each time a wait of waitTimeMin minutes plus waitTimeSec seconds runs out. SetupLives
 * and then SetupWaitTime restore the saved count and credit lives earned while the game was
 * closed. Update then counts the wait down, and the remaining time is saved on pause and on quit.
 * Separately, restarts are counted against a random threshold so callers can show an ad every few
 * restarts.
 */
using UnityEngine;
using Sirenix.OdinInspector;
using System;

public class LivesManager : SingletonSerialized<LivesManager>
{
    #region Constants
    private const int MAX_LIVES = 32;
    #endregion

    #region Data Members

    #region Life Stats
    /// <summary>
    /// With waitTimeMin at 10 and waitTimeSec at 0, this gives 600 seconds per life.
    /// </summary>
    private int totalWaitTimeSec { get { return (waitTimeMin * 60) + waitTimeSec; } }
    public int currentLives { get { return _currentLives; } }
    public int currentMaxLives { get { return MAX_LIVES; } }

    public int waitTimeSec;
    /// <summary>
    /// Seconds left until the next life; GetWaitTimeCounter returns it, and it is kept between 0
    /// and totalWaitTimeSec.
    /// </summary>
    [DisplayAsString]
    [SerializeField]
    private float currentWaitTimerCount;

    /// <summary>
    /// Equals totalWaitTimeSec while counting down by frame time. After a restore, it holds the
    /// remaining time measured from app start instead.
    /// </summary>
    [DisplayAsString]
    [SerializeField]
    private float totalWaitTimerCount;

    [DisplayAsString]
    [SerializeField]
    [Header("Life Stats")]
    private int _currentLives;

    public bool debugInfo;
    #endregion

    #region Life Recharge Settings

    [Header("Wait Life Settings")]
    [InfoBox("Set the time for player to wait for a new life to be added.", InfoMessageType.Info)]
    public int waitTimeMin = 10;
    #endregion

    #region Restart Monetization Settings
    [Header("Restart Monetization Settings")]
    [InfoBox("These settings runs only for monetization purposes.", InfoMessageType.Info)]
    public int restartMaxCount = 8;
    public int restartMinCount = 4;
    [DisplayAsString]
    [SerializeField]
    private int _restartAdViewCount = 5;
    [DisplayAsString]
    [SerializeField]
    private int _restartCount;
    /// <summary>
    /// LevelManager reports it on give-up and clears it when the level is left.
    /// </summary>
    public int deathCount;
    #endregion

    #endregion

    #region Unity Callbacks
    private void OnApplicationQuit()
    {
        SaveWaitTime();
    }

    private void OnApplicationPause(bool pause)
    {
        if(pause == true)
        {
            SaveWaitTime();
        }
    }

    private void Update()
    {
        WaitLifeBehavior();
    }
    #endregion

    #region Functions
    public void SetupLives()
    {
        _currentLives = SaveManager.instance.saveData.currentLives;

        if (_currentLives > MAX_LIVES)
        {
            _currentLives = MAX_LIVES;
        }
    }

    public void SetupWaitTime()
    {
        // optimization
        if (_currentLives == MAX_LIVES)
        {
            // At full lives no timer runs. Both counters sit at a full period, so the next lost
            // life starts a fresh wait.
            totalWaitTimerCount = currentWaitTimerCount = totalWaitTimeSec;
            return;
        }

        totalWaitTimerCount = SaveManager.instance.saveData.currentWaitLifeTime;
        float secondsPassed = (float)TimeManager.instance.GetTimeDifference().TotalSeconds;

        // Number of lives to add while waiting
        int addLifeNum = (int)secondsPassed / totalWaitTimeSec;
        // The cast applies before the division, so this is whole-life integer division: 1300
        // seconds elapsed at 600 per life adds 2 lives.
        if (addLifeNum > 0)
        {
            ChangeCurrentLives(addLifeNum);
        }

        // Formula to setup the current wait life, when some lives added
        totalWaitTimerCount -= (secondsPassed - (totalWaitTimeSec * ((float)addLifeNum)));
        // Seconds beyond the whole lives come off the saved remaining time: a saved 400 with 650
        // seconds elapsed leaves 400 - (650 - 600) = 350.
        currentWaitTimerCount = totalWaitTimerCount;

        if(debugInfo == true)
        {
            Debug.Log("Number of lives to add at start is: " + addLifeNum);
            Debug.Log("Time passed is: " + secondsPassed);
            Debug.Log("Total Wait Timer Count is: " + totalWaitTimerCount);
        }
    }

    public void SetupRestartCount()
    {
        ResetRestartCount();
    }

    private void WaitLifeBehavior()
    {
        // optimization
        if(_currentLives == MAX_LIVES)
        {
            totalWaitTimerCount = currentWaitTimerCount = totalWaitTimeSec;
            return;
        }

        // just in case, if the number at timer exceeds wait time, resetting
        if(currentWaitTimerCount > totalWaitTimeSec)
        {
            currentWaitTimerCount = totalWaitTimeSec;
        }

        // Equality means a fresh period, counted down by frame time. Otherwise the restored value
        // is drawn down by Time.unscaledTime, the real seconds since launch.
        if (totalWaitTimerCount == totalWaitTimeSec)
        {
            currentWaitTimerCount -= Time.deltaTime;
        }
        else
        {
            currentWaitTimerCount = totalWaitTimerCount - Time.unscaledTime;
        }

        currentWaitTimerCount = Mathf.Clamp(currentWaitTimerCount, 0, totalWaitTimeSec);

        // timer is at 0 then adding new life to player
        if (currentWaitTimerCount <= 0)
        {
            ChangeCurrentLives(1);
            AnalyticsManager.instance.LifeGained(1, "timer");

            if(debugInfo == true)
            {
                Debug.Log("+1 life after waiting!");
            }

            // Resetting both counters to a full period switches the next wait into frame-time
            // mode. The new remaining time is saved at once.
            totalWaitTimerCount = currentWaitTimerCount = totalWaitTimeSec;
            SaveWaitTime();
        }
    }

    private void SaveWaitTime()
    {
        // Rounded up, so 12.3 seconds left is stored as 13.
        SaveManager.instance.saveData.currentWaitLifeTime = Mathf.Ceil(currentWaitTimerCount);

        if (debugInfo == true)
        {
            Debug.Log("Saved Current Wait Time: " + SaveManager.instance.saveData.currentWaitLifeTime);
        }

        SaveManager.instance.Save();
    }

    public float GetWaitTimeCounter()
    {
        return currentWaitTimerCount;
    }

    /// <summary>
    /// Overshoot is dropped: 30 lives plus 5 stays at 32, and 1 minus 3 stays at 0. Every call
    /// writes the save file.
    /// </summary>
    public void ChangeCurrentLives(int amount)
    {
        _currentLives += amount;
        _currentLives = Mathf.Clamp(_currentLives, 0, MAX_LIVES);
        SaveManager.instance.saveData.currentLives = currentLives;
        SaveManager.instance.Save();

        if(amount < 0)
        {
            // Reports the requested amount, not the amount actually removed after clamping.
            AnalyticsManager.instance.LivesUsedSession(Mathf.Abs(amount));
        }
    }

    public void AddLivesWithAd(int addLivesNum)
    {
        // A negative amount or no connection returns before any ad is shown; zero still goes on
        // and shows one.
        if(addLivesNum < 0)
        {
            return;
        }

        if (AdsManager.instance.IsInternetConnected() == false)
        {
            return;
        }

        // The lives come only with a completed ad; an ad that could not show queues nothing.
        if (AdsManager.instance.ShowVideoAds())
        {
            // The handler grants lives only when the ad system reports Complete; any other result
            // grants nothing.
            AdsManager.instance.IncentivizedAdCallbacks.Add(result =>
            {
                if (result == AdsManager.IncentivizedAdResult.Complete)
                {
                    ChangeCurrentLives(addLivesNum);
                    AnalyticsManager.instance.LifeGained(addLivesNum, "ad");
                }
            });
        }
    }

    public void AddRestartCount()
    {
        _restartCount++;
    }

    public bool CanViewAdAfterRestarts()
    {
        // Reaching the threshold both returns true and draws a new threshold, so each true needs a
        // new run of restarts.
        if (_restartCount >= _restartAdViewCount)
        {
            ResetRestartCount();
            return true;
        }
        return false;
    }

    private void ResetRestartCount()
    {
        _restartCount = 0;
        // Integer Random.Range excludes its max, so with 4 and 8 the next threshold is 4 to 7
        // restarts.
        _restartAdViewCount = UnityEngine.Random.Range(restartMinCount, restartMaxCount);
    }

    #endregion
}
