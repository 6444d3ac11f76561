/*
 * Records when the app was opened and compares it with the exit time stored in save data. It
 * exposes the open time, the last exit and the difference, and fires OnTimeSetup once all three
 * are set. On quit, or when the app pauses, it writes the current local time as the exit time and
 * saves.
 */
using System;
using UnityEngine;

public class TimeManager : Singleton<TimeManager> {
    public GameEvent OnTimeSetup;
    public bool debugInfo;
    
    [HideInInspector]
    private DateTime _openTime;
    [HideInInspector]
    private DateTime _lastExitTime;
    [HideInInspector]
    private TimeSpan _timeDifference;

    private void OnApplicationQuit() {
        SaveTime();
    }

    private void OnApplicationPause(bool pause) {
        if (pause) {
            SaveTime();
        }
    }

    private void Start() {
        SetupTime();
    }

    // Setup the time, allows us to catch the last time that the player has played.
    // Also fires a game event for any other script to run at this point.
    private void SetupTime() {
        _openTime = System.DateTime.Now;
        _lastExitTime = SaveManager.instance.saveData.savedExitTime;
        // E.g. an exit saved two hours before opening gives a difference of two hours.
        _timeDifference = _openTime.Subtract(_lastExitTime);
        // Listeners run after all three values are set, so they can read GetTimeDifference.
        if (OnTimeSetup != null) {
            OnTimeSetup.Invoke();
        }
        if (debugInfo) {
            Debug.Log("Current Open Time: " + _openTime);
            Debug.Log("Last Previous Open Time: " + _lastExitTime);
        }
    }

    private void SaveTime() {
        DateTime currentTime = System.DateTime.Now;
        SaveManager.instance.saveData.savedExitTime = currentTime;
        SaveManager.instance.Save();
        if (debugInfo) {
            Debug.Log("Saved Exit Time: " + SaveManager.instance.saveData.savedExitTime);
        }
    }

    public DateTime GetOpenTime() {
        return _openTime;
    }

    public DateTime GetLastTimeExit() {
        return _lastExitTime;
    }

    public TimeSpan GetTimeDifference() {
        return _timeDifference;
    }
}
