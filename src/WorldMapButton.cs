/*
 * Shows one level square on a world page. SetupButton binds it to a level entry, or hides it when
 * the level data runs out. SetupStars shows up to three stars from a badge code, and
 * SetButtonsInteractivity applies the unlock and glow flags that WorldElement writes into it. A
 * click with lives left opens the confirm panel for this level, raises the pressed event and jumps
 * the map player to this square.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent (typeof (Button))]
public class WorldMapButton : MonoBehaviour {
  [Header ("Stats")]
  public Level levelInfo;

  [Space (20f)]
  public int badgeSituation;
  public int availableStars;
  public bool levelUnlocked;
  public bool glow;

  [Header ("Events")]
  public GameEvent OnButtonPressed;

  [Header ("References")]
  public Button button;
  public GameObject square;
  public List<GameObject> stars;
  public Text levelNumText;

  void OnEnable () {
    // Added on every enable and removed on disable, so a click calls it once.
    button.onClick.AddListener (SetupButtonClick);
  }

  void OnDisable () {
    button.onClick.RemoveListener (SetupButtonClick);
  }

  public void SetupButton (LevelsData levelsData, int levelIndex) {
    // This is to check if there's enough level data to setup button.
    if (levelIndex < levelsData.levels.Count) {
      gameObject.SetActive (true);
      levelInfo = levelsData.levels[levelIndex];
      levelNumText.text = levelsData.levels[levelIndex].levelNum.ToString ();
    } else {
      gameObject.SetActive (false);
    }
  }

  public void SetupStars (int badgeSituation) {
    this.badgeSituation = badgeSituation;
    availableStars = 0;

    // Codes 2 and 3 both show two stars and 4 shows three. Any other value leaves the stars
    // unchanged with availableStars at 0.
    switch (badgeSituation) {
      case 0:
        stars[0].SetActive (false);
        stars[1].SetActive (false);
        stars[2].SetActive (false);
        break;
      case 1:
        stars[0].SetActive (true);
        stars[1].SetActive (false);
        stars[2].SetActive (false);
        availableStars = 1;
        break;
      case 2:
        stars[0].SetActive (true);
        stars[1].SetActive (true);
        stars[2].SetActive (false);
        availableStars = 2;
        break;
      case 3:
        stars[0].SetActive (true);
        stars[1].SetActive (true);
        stars[2].SetActive (false);
        availableStars = 2;
        break;
      case 4:
        stars[0].SetActive (true);
        stars[1].SetActive (true);
        stars[2].SetActive (true);
        availableStars = 3;
        break;
    }
  }

  public void SetButtonsInteractivity (Animator worldAnim, int worldIndex) {
    button.interactable = levelUnlocked;

    // if this level is one of the cleared levels, lets make it float
    int tempLevelIndex = levelInfo.levelNum - worldIndex * WorldData.levelsPerWorld;
    if (glow) {
      // Only glowing buttons write this value, so the last glowing button on a page decides the
      // world animator's integer.
      worldAnim.SetInteger ("LevelCleared", tempLevelIndex);
    }
  }

  public void SetupButtonClick () {
    // With no lives left, a click only plays a sound and does nothing else.
    if (LivesManager.instance.currentLives <= 0) {
      AudioManager.instance.PlaySound (AudioManager.instance.cramble);
      return;
    }

    WorldConfirmPanel.AssignConfirmPanel (levelInfo);
    OnButtonPressed.Invoke ();

    if (MapPlayerController.instance) {
      MapPlayerController.instance.JumpToNewPolygon (square);
    }
  }

  private void OnDrawGizmos () {
  }
}
