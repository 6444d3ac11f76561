/*
 * Handles the restart button, and on Start sets the level's heart count and hides the no-lives
 * panel. RestartGame picks one outcome: a free reload after a win or during a tutorial, or a
 * return to the world map with an ad when no lives remain. It makes a reload costing one life once
 * the player has moved, jumped or died, and otherwise only plays a sound.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class RestartController : Singleton<RestartController>
{
    // Start is called before the first frame update
    void Start()
    {
        LevelUIManager.instance.heartNum.text = SaveManager.instance.saveData.currentLives.ToString();
        LevelUIManager.instance.noLivesPanel.SetActive(false);
    }

    public void RestartGame()
    {
        // Recorded before the branch, so badges are logged for every outcome.
        ScoringManager.instance.RecordBadgeSituation();

        if (ScoringManager.instance.isWin || TutorialManager.instance.tutorialEnabled)
        {
            if (TutorialManager.instance.tutorialEnabled)
            {
                // Level indices are logged one-based.
                AnalyticsManager.instance.TutorialRestart(LevelManager.instance.CurrWorldIndex, LevelManager.instance.CurrLevelIndex + 1);
            }

            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);

            // SceneManager.LoadScene takes effect later in the frame, so this analytics call after
            // it still runs.
            AnalyticsManager.instance.LevelRetry(LevelManager.instance.CurrWorldIndex, LevelManager.instance.CurrLevelIndex + 1);
        }
        else if (SaveManager.instance.saveData.currentLives <= 0)
        {
            // The wait and the ad run in a coroutine while the no-lives panel is shown.
            StartCoroutine(PauseForReturnToWorldMap());

            AnalyticsManager.instance.LevelGiveUp(LevelManager.instance.CurrWorldIndex, LevelManager.instance.CurrLevelIndex + 1,
                LivesManager.instance.deathCount, LevelManager.instance.TimeTaken);
            AdBehaviorTracker.LogLevelAbandoned();

            // The death count is cleared and time-trial mode is ended because the player leaves
            // the level.
            LivesManager.instance.deathCount = 0;

            TimeTrialManager.instance.IsTimeTrial = false;
        }
        else if (PlayerController.instance.currentPolygon.tag != "Current Polygon" || ScoringManager.instance.jumpCount > 0 || PlayerController.instance.isDead)
        {
            LivesManager.instance.ChangeCurrentLives(-1);

            AnalyticsManager.instance.LevelLifeUsed(1, "restart");

            AnalyticsManager.instance.LevelRetry(LevelManager.instance.CurrWorldIndex, LevelManager.instance.CurrLevelIndex + 1);

            AdBehaviorTracker.LogLevelRestarted();
            // The ad check runs before the reload is requested.
            PlayAd();

            LoadingManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
        }
        else
        {
            // Nothing has happened in the level yet, so no life is spent and nothing reloads.
            AudioManager.instance.PlaySound(AudioManager.instance.cramble);
        }
    }

    IEnumerator PauseForReturnToWorldMap()
    {
        LevelUIManager.instance.noLivesPanel.SetActive(true);

        yield return new WaitForSeconds(0.5f);

        // The world map loads from the ad callback, whatever result it passes.
        AdBehaviorTracker.ShowAdHere(_ => {
            SceneManager.LoadScene("World Map");
        });
    }

    private void PlayAd()
    {
        // Offline, neither an interstitial nor a restart count happens.
        if(AdsManager.instance.IsInternetConnected())
        {
            //This means we're connected to internet, we can show ads...
            Debug.Log("Monetization - Device is online...");

            if (LivesManager.instance.CanViewAdAfterRestarts())
            {
                Debug.Log("Monetization - Can watch the ads!");

                AdsManager.instance.ShowInterstitial();
            }

            Debug.Log("Monetization - Adding restart count...");
            // Counted whenever the device is online, whether or not an ad was shown.
            LivesManager.instance.AddRestartCount();
        }
    }
}
