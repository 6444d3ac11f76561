/*
 * Shows the lives counter on the map every frame. While below the maximum it also shows a
 * minutes:seconds countdown to the next life, and it shows the add-lives button when a reward
 * would fit and there is internet. A static flag, shared by all instances, opens the reward window
 * only on the first start with no lives left.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class WorldLifeDisplay : MonoBehaviour {
  private static bool _hasPromptedUser = false;
  public CanvasGroup nextLifeDisplay;
  public Text timerText;
  public Text heartText;
  public GameObject addLivesButton;
  public WatchLivesUI watchAdWindow;
  private int _addLivesCount;

  private void Start () {
    _addLivesCount = WatchLivesUI.CurrentRewardAmount;
    if (SaveManager.instance.saveData.currentLives <= 0 && !_hasPromptedUser) {
      watchAdWindow.ShowWindow ();
      _hasPromptedUser = true;
    }
  }

  private void Update () {
    if (LivesManager.instance.currentLives < LivesManager.instance.currentMaxLives) {
      TimeSpan t = TimeSpan.FromSeconds (Math.Round (LivesManager.instance.GetWaitTimeCounter ()));
      var minutes = t.Minutes;
      var seconds = t.Seconds;
      string timerTextDisplay = minutes.ToString ();
      // Pads seconds to two digits: a wait of 125.4 seconds rounds to 125 and shows 2:05. Hours
      // are not shown.
      timerTextDisplay += (seconds <= 9) ? ":0" + seconds : ":" + seconds;
      timerText.text = timerTextDisplay;
      nextLifeDisplay.gameObject.SetActive (true);
    } else {
      nextLifeDisplay.gameObject.SetActive (false);
    }

    addLivesButton.SetActive (LivesManager.instance.currentLives + _addLivesCount <= LivesManager.instance.currentMaxLives && AdsManager.instance.IsInternetConnected ());
    heartText.text = LivesManager.instance.currentLives.ToString ();
  }
}
