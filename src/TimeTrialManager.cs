using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TimeTrialManager : Singleton<TimeTrialManager> {
    /// <summary>
    /// Always returns false, and the setter discards its value, so time trial branches elsewhere
    /// never run.
    /// </summary>
    public bool IsTimeTrial {
        get {
            // Time trial mode is currently disabled.
            return false;
        }
        set {
        }
    }
    [HideInInspector]
    public float CurrentLevelTime;

    public int finalBadgeSituation;

    // Gets our bronze, silver, gold badges(badgeSituation) based on time, and the star situation in the current level.
    // The star situation is needed so that we know our star minimum, as a requirement for silver and gold.
    // It is also used in the achievement receiving process.
    public int GetBadgeSituation(float seconds, int starCount, Level level) {
        
        // Strict less-than against each goal. Gold needs starCount 3, silver more than 1, bronze
        // only time; e.g. under the gold time with 2 stars gives silver if also under the silver
        // time.
        if(seconds < level.goldGoal && starCount == 3) {
            finalBadgeSituation = 3;
        }
        else if (seconds < level.silverGoal && starCount>1 ) {
            finalBadgeSituation = 2;
        }
        else if (seconds < level.bronzeGoal) {
            finalBadgeSituation = 1;
        }
        else {
            finalBadgeSituation = 0;
        }
        return finalBadgeSituation;
    }
}
