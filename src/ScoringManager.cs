/*
 * Tracks the current level's coin and jump counts against their goals, shows them in the level UI,
 * and turns the result into a saved star value from 0 to 4, with analytics. SetupScoringManager
 * must run first: it loads the saved stars into the goal flags and fixes currentLevelIndex, which
 * the save and analytics calls use. During play, ChangeJumpScore, ChangeCollectablesScore and
 * CheckGoalsMet update the counts and flags. PauseForWin or Lose then call RecordBadgeSituation,
 * which never lowers the saved value.
 */
using System.Collections;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ScoringManager : SingletonSerialized<ScoringManager> {
    [Space(10)]
    [InfoBox("To enter custom goals, check this variable.")]
    public bool customGoals = false;
    [EnableIfAttribute("customGoals")]
    public int coinGoal = 0;
    [EnableIfAttribute("customGoals")]
    public int jumpGoal = 0;
    [FoldoutGroup("Score Stats")]
    [DisplayAsString]
    [InfoBox("Progression or scoring status of the current Level by player.")]
    public int collectibleCount = 0;
    [FoldoutGroup("Score Stats")]
    [DisplayAsString]
    public int jumpCount = 0;
    [FoldoutGroup("Score Stats")]
    [DisplayAsString]
    public bool completeGoalMet = false;
    [FoldoutGroup("Score Stats")]
    [DisplayAsString]
    public bool jumpGoalMet = false;
    [FoldoutGroup("Score Stats")]
    [DisplayAsString]
    public bool coinGoalMet = false;
    [FoldoutGroup("Score Stats")]
    [DisplayAsString]
    public bool isWin = false;
    /// <summary>
    /// Set in SetBadgeSituation; RecordBadgeSituation writes save data under this key.
    /// </summary>
    private int currentLevelIndex;
    /// <summary>
    /// Star value loaded from save data; RecordBadgeSituation raises it but never lowers it.
    /// </summary>
    private int badgeSituation;
    private int collectiblesNum;
    private Text coinTextAfterWin;

    /// <summary>
    /// Also hides the complete panel so a new attempt starts without it. Needs LevelUIManager to be
    /// ready.
    /// </summary>
    public void SetupScoringManager() {
        // This reads the badge/star situation and set bool values of goals met.
        // Also defines currentLevelIndex.
        SetBadgeSituation();

        // With customGoals checked, the coinGoal and jumpGoal entered in the inspector are kept.
        if (!customGoals) {
            SetGoals();
        } 
        coinTextAfterWin = LevelUIManager.instance.coinTextAfterWin;

        // Counts show as count/goal, e.g. 3 jumps against a goal of 5 reads 3/5.
        LevelUIManager.instance.jumpScoreText.text = jumpCount.ToString() + "/" + jumpGoal.ToString();
        LevelUIManager.instance.coinScoreText.text = collectibleCount.ToString() + "/" + coinGoal.ToString();

        LevelUIManager.instance.levelCompletePanel.SetActive(false);
    }

    /// <summary>
    /// Scans every level. If several match, the last one's goals win; if none matches, the goals
    /// stay unchanged.
    /// </summary>
    private void SetGoals() {
        // This sets coin/jump goals from scene worlds data. 
        for (int i =0; i < LevelManager.instance.levelsData.levels.Count; i++) {
            if (Utilities.IsLevelCurrent(LevelManager.instance.levelsData.levels[i])) {
                coinGoal = LevelManager.instance.levelsData.levels[i].collectablesGoal;
                jumpGoal = LevelManager.instance.levelsData.levels[i].jumpsGoal;
            }
        }
    }
    
    // saves badge situation of previous level
    // Check persistent data for star count/badge situation.
    private void SetBadgeSituation() {
        currentLevelIndex = LevelManager.instance.CurrLevelIndex;
        badgeSituation = SaveManager.instance.saveData.ValidateLevelStars(currentLevelIndex);

        // Analytics.
        AnalyticsManager.instance.LevelStart(LevelManager.instance.CurrWorldIndex, LevelManager.instance.CurrLevelIndex+1);
        if (TutorialManager.instance.tutorialEnabled) {
            AnalyticsManager.instance.TutorialStart(LevelManager.instance.CurrWorldIndex, LevelManager.instance.CurrLevelIndex+1);
        }

        // Saved stars map to flags: 1 complete, 2 complete and coin, 3 complete and jump, 4 all
        // three. Any other value clears all three flags.
        switch (badgeSituation) {
            default:
                coinGoalMet = false;
                jumpGoalMet = false;
                completeGoalMet = false;
                break;
            case 1:
                completeGoalMet = true;
                break;
            case 2:
                completeGoalMet = true;
                coinGoalMet = true;
                break;
            case 3:
                completeGoalMet = true;
                jumpGoalMet = true;
                break;
            case 4:
                completeGoalMet = true;
                coinGoalMet = true;
                jumpGoalMet = true;
                break;
        }
    }

    // When player gets collectables, this is called by controller.
    public void CheckGoalsMet() {
        // Jumps are checked only once the coin goal is met, and they count as met at or below the
        // goal, so fewer jumps is better. Flags are set here but never cleared.
        if (collectibleCount>= coinGoal) {
        coinGoalMet = true;
        
            if (jumpCount <= jumpGoal) {
                jumpGoalMet = true; 
            }
        }
    }

    /// <summary>
    /// The win bookkeeping runs once per level because of isWin. The reparenting and the start of a
    /// new rotation coroutine at the end happen on every call.
    /// </summary>
    public void PauseForWin(GameObject currentPolygon, GameObject player) {
        if (!isWin) {
            isWin = true;

            if (TimeTrialManager.instance.IsTimeTrial) {
                // In a time trial, the level time is frozen at the moment of winning.
                TimeTrialManager.instance.CurrentLevelTime = LevelManager.instance.TimeTaken;
            }

            AudioManager.instance.PlaySound(AudioManager.instance.win);
            LevelUIManager.instance.retryButton.gameObject.SetActive(false);
            LevelUIManager.instance.pauseButton.gameObject.SetActive(false);
            LevelUIManager.instance.hintButton.gameObject.SetActive(false);
            LevelUIManager.instance.levelCompletedText.text = string.Format("Level {0} Completed!", LevelManager.instance.CurrLevelNum);        
            
            StartCoroutine(DelayLevelCompletePanel());
            
            collectiblesNum = CurrencyManager.instance.currency.collectables;
            // Shows the player's total currency collectables, not this level's count.
            coinTextAfterWin.text = collectiblesNum.ToString();

            // Local variable holding the converted star count, separate from the badgeSituation
            // field.
            int badgeSituation = RecordBadgeSituation();
            
            if (TimeTrialManager.instance.IsTimeTrial) {
                int currentLevelIndex = LevelManager.instance.CurrLevelIndex;
                // The converted star count is passed as starCount to the time-trial badge check.
                int timeTrialBadgeSituation = TimeTrialManager.instance.GetBadgeSituation(TimeTrialManager.instance.CurrentLevelTime, badgeSituation, LevelManager.instance.levelsData.levels[currentLevelIndex]);
                SaveManager.instance.saveData.levelTimeBadges[currentLevelIndex] = timeTrialBadgeSituation;
                // The personal best is replaced only by a faster time; a missing entry is always
                // filled.
                if (SaveManager.instance.saveData.levelPersonalBests.ContainsKey(currentLevelIndex)) {
                    if (SaveManager.instance.saveData.levelPersonalBests[currentLevelIndex] > TimeTrialManager.instance.CurrentLevelTime) {
                        SaveManager.instance.saveData.levelPersonalBests[currentLevelIndex] = LevelManager.instance.TimeTaken;
                    }
                } else {
                    SaveManager.instance.saveData.levelPersonalBests[currentLevelIndex] = LevelManager.instance.TimeTaken;
                }
                AnalyticsManager.instance.TimeTrialComplete(LevelManager.instance.CurrWorldIndex, LevelManager.instance.CurrLevelNum, TimeTrialManager.instance.CurrentLevelTime, timeTrialBadgeSituation);
            }

            AdBehaviorTracker.LogLevelCompleted();
            // E.g. with ten levels per world, finishing level 20 also logs a world completion.
            if (LevelManager.instance.CurrLevelNum % WorldData.levelsPerWorld == 0) {
                AdBehaviorTracker.LogWorldCompleted();
            }
            
            // Time trials show their own panel; otherwise the star reveal coroutine runs.
            if (TimeTrialManager.instance.IsTimeTrial) {
                LevelUIManager.instance.timeTrialCompletePanel.SetActive(true);
            } else {
                StartCoroutine(LevelUIManager.instance.GetComponent<StarAppear>().PauseForStarAppear());
            }
        }

        // Parenting the player to the polygon makes it follow the spinning polygon.
        player.transform.parent = currentPolygon.transform;
        StartCoroutine(ContinuousRotation(currentPolygon, player));
    }

    public void Lose() {
        LivesManager.instance.deathCount++;
        AudioManager.instance.PlaySound(AudioManager.instance.die);
        // Stars are saved even on a loss. With isWin false no completion analytics fire, and the
        // saved value cannot drop.
        RecordBadgeSituation();
        AnalyticsManager.instance.LevelFail(LevelManager.instance.CurrWorldIndex, currentLevelIndex +1, LivesManager.instance.deathCount, LevelManager.instance.TimeTaken);
        if (TutorialManager.instance.tutorialEnabled) {
            AnalyticsManager.instance.TutorialFail(LevelManager.instance.CurrWorldIndex, currentLevelIndex +1, LivesManager.instance.deathCount);
        }
        if (TimeTrialManager.instance.IsTimeTrial) {
            AnalyticsManager.instance.TimeTrialFail(LevelManager.instance.CurrWorldIndex, currentLevelIndex + 1, LevelManager.instance.TimeTaken);
        }

        // Setting score text for when Level is failed.
        LevelUIManager.instance.jumpResultText.text = LevelUIManager.instance.jumpScoreText.text;
        // Together with the jump line above, this makes the failure panel show the same count/goal
        // strings as the in-level display.
        LevelUIManager.instance.coinResultText.text = LevelUIManager.instance.coinScoreText.text;
        LevelUIManager.instance.levelLostText.text = string.Format("Level {0} Failed!", LevelManager.instance.CurrLevelNum);

        LevelUIManager.instance.retryButton.gameObject.SetActive(false);
        LevelUIManager.instance.pauseButton.gameObject.SetActive(false);
        LevelUIManager.instance.hintButton.gameObject.SetActive(false);
    }

    public int RecordBadgeSituation() {
        // Check if goals are met and updates level stars achieved or level stars needed values.
        int prevBadgeSituation = badgeSituation;
        // Coin and jump results come from the live counts, not from the goal flags.
        bool coinGoalOnComplete = (collectibleCount >= coinGoal);
        bool jumpGoalOnComplete = (jumpCount <= jumpGoal);

        // Set new badge situation
        int newBadgeSituation = 0;
        // Checked from best to worst, and every case needs completeGoalMet. Situation 3 uses the
        // jumpGoalMet flag rather than the live jump count.
        if (completeGoalMet && coinGoalOnComplete && jumpGoalOnComplete) {
            newBadgeSituation = 4;
        } else if (completeGoalMet && jumpGoalMet) {
            newBadgeSituation = 3;
        } else if (completeGoalMet && coinGoalOnComplete) {
            newBadgeSituation = 2;
        } else if (completeGoalMet) {
            newBadgeSituation = 1;
        }

        // If new situation is greater than what player originally had,
        // Set the current badge situation to new badge situation. 
        if (newBadgeSituation > badgeSituation) {
            // Keeps the best result across attempts: a saved 3 followed by a new 2 stays 3.
            badgeSituation = newBadgeSituation;
        }
        
        // For receiving rewards do a Stars - 1 so that
        // Rewards are given based on very specific goals.
        // I.E., from design 0 <= receive stars < 1 for no goals.
        // 1 <= receive stars < 2 for complete goal.
        // 2 <= receive stars < 3 for complete + coin goals.
        // 3 <= receive stars < 4 for complete + coin + jump goals.

        // but in the analytics this is intended more logically, i.e. 0 goals complete, etc.
        // This is why difference between goal amount - analytics is 1 for the most part
        // but 2 when received 3 goals.

        // Conversion of Star Goals Met for Rewards Manager
        int numberOfStarsAchieved = (newBadgeSituation - 1);
        // Together with the line above, this converts badge to stars: 4 gives 3, 3 and 2 give 1, 1
        // gives 0, and 0 gives -1.
        if (newBadgeSituation == 3) {
            numberOfStarsAchieved = 1;
        }

        // Analytics, only for a win: a loss or a restart records the badge without a completion.
        if (isWin) {
            AnalyticsManager.instance.LevelCompleted(LevelManager.instance.CurrWorldIndex, LevelManager.instance.CurrLevelIndex + 1, numberOfStarsAchieved, 
                                                        ScoringManager.instance.jumpCount, ScoringManager.instance.collectibleCount, 
                                                        LivesManager.instance.deathCount, LevelManager.instance.TimeTaken);
            if (TutorialManager.instance.tutorialEnabled) {
                AnalyticsManager.instance.TutorialCompleted(LevelManager.instance.CurrWorldIndex, LevelManager.instance.CurrLevelIndex + 1, LevelManager.instance.TimeTaken);
            }
        }
        // Analytics (first time)
        if (prevBadgeSituation == 0) {
            // Fires when the saved value goes from no stars to any stars.
            if (badgeSituation > 0) {
                AnalyticsManager.instance.LevelFirstComplete(LevelManager.instance.CurrWorldIndex, currentLevelIndex + 1);
            }
        }

        // Record star situation in save data.
        if (SaveManager.instance.saveData.levelStars.ContainsKey(currentLevelIndex)) {
            SaveManager.instance.saveData.levelStars[currentLevelIndex] = badgeSituation;
        } else {
            SaveManager.instance.saveData.levelStars[currentLevelIndex] = badgeSituation;
        }
        Debug.Log("Saved the level: " + (currentLevelIndex+1) + ", Count in savedata: " + SaveManager.instance.saveData.levelStars.Count);
        // Persists on every call, whether the level was won or lost.
        SaveManager.instance.Save();
        return numberOfStarsAchieved;
    }

    /// <summary>
    /// The amount may have either sign. The text is refreshed, but goal flags are not rechecked.
    /// </summary>
    public void ChangeJumpScore(int amount) { 
        jumpCount += amount;
        LevelUIManager.instance.jumpScoreText.text = jumpCount.ToString() + "/" + jumpGoal.ToString();
    }

    public void ChangeCollectablesScore(int amount) {
        // Change collectables count 
        // attach to coin scoring region with trigger for 10 collectables
        // to prevent excessive calling of checkcollectables goals function.
        collectibleCount += amount;
        LevelUIManager.instance.coinScoreText.text = collectibleCount.ToString() + "/" + coinGoal.ToString();
        // Collected coins also go straight into the player's currency, as the first Currency
        // constructor argument.
        CurrencyManager.instance.AddCurrency(new Currency(amount, 0, 0));
    }

    public void SetCompleteGoal(bool b) {
        completeGoalMet = b;
    }

    /// <summary>
    /// While editing, keeps the inspector goals in sync with level data unless custom goals are
    /// used.
    /// </summary>
    private void OnDrawGizmosSelected() {
        // Updates goals if in editor.
        if (!Application.isPlaying && !customGoals) {
            SetGoals();
        }
    }

    private IEnumerator DelayLevelCompletePanel() {
        // A half-second pause before the complete panel appears.
        yield return new WaitForSeconds(0.5f); 
        LevelUIManager.instance.levelCompletePanel.SetActive(true); 
    }

    /// <summary>
    /// Runs until the object is destroyed or its coroutines stop. Each step turns the polygon 5
    /// degrees and restores the player's rotation, so only the player's position follows the
    /// polygon. A wait shorter than a frame resumes once per frame, so the spin speed tracks frame
    /// rate.
    /// </summary>
    private IEnumerator ContinuousRotation(GameObject currentPolygon, GameObject player) {
        while (true) {
            Quaternion PrevSnekRot = player.transform.rotation;
            currentPolygon.transform.Rotate(Vector3.forward, 5f);
            player.transform.rotation = PrevSnekRot;
            yield return new WaitForSeconds(0.01f);
        }
    }
}
