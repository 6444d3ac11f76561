/*
 * Builds one world page on the map and works out its locked state. SetupWorld applies the world's
 * colours and inner picture from WorldData and binds each level button to its global level.
 * SetupWorldInteractivity then reads the save data to decide whether the world is unlocked, and
 * which buttons are playable, starred or glowing. SetupWorld must run first, because the
 * interactivity pass reads starsGoal and each button's levelInfo. The pass leaves worldUnlocked
 * and lastUnlockedLevelIndex behind for WorldManager to read.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class WorldElement : MonoBehaviour {
  [Header ("World Stats")]
  public int worldIndex;
  /// <summary>
  /// Set in SetupWorld as worldIndex times the data's multiplier, so world 0 needs no stars; with a
  /// multiplier of 10, world 3 needs 30.
  /// </summary>
  public int starsGoal;
  public bool worldUnlocked;
  [Space(10)]
  public int lastUnlockedLevelIndex;

  [Header ("References")]
  public Animator animator;
  public List<WorldMapButton> levelButtons;
  public Image[] innerPic;
  public Image[] affectedByColor;
  public Image[] octagons;

  // Setup the world's visual components
  public void SetupWorld (int worldIndex, WorldData worldData, LevelsData levelsData) {
    this.worldIndex = worldIndex;
    SetupWorld (worldData);
    SetupButtons (levelsData);
  }

  private void SetupButtons (LevelsData levelsData) {
    for (int i = 0; i < levelButtons.Count; i++) {
      // Maps a button slot to a global level: with 10 levels per world, world 2's fourth button (i
      // = 3) gets level 23.
      int levelIndex = WorldData.levelsPerWorld * worldIndex + i;
      levelButtons[i].SetupButton (levelsData, levelIndex);
    }
  }

  private void SetupWorld (WorldData worldData) {
    ResetColor ();

    starsGoal = worldIndex * worldData.starGoalMultiplicationNum;

    SetMainColor (worldData.worlds[worldIndex].mainColor);
    SetMiddleColor (worldData.worlds[worldIndex].middleColor);
    SetInnerPic (worldData.worlds[worldIndex].innerPicture);

  }

  public void ApplyFontsToButton (Font newFont) {
    for (int i = 0; i < levelButtons.Count; i++) {
      levelButtons[i].levelNumText.font = newFont;
    }
  }

  // Setup the world's interactivity
  public void SetupWorldInteractivity (SaveData saveData) {
    // Both values must be cleared first. The checks below only ever set worldUnlocked to true, and
    // SetupButtonsLogic keeps the old index when it finds nothing.
    ResetWorld ();
    int starsLeft = starsGoal - saveData.GetTotalNumberOfStars ();
    // levelButtons[0].levelUnlocked still holds the value from the previous pass here, because
    // SetupWorldLevels refreshes it only afterwards.
    if (levelButtons[0].levelUnlocked || starsLeft <= 0) {
      worldUnlocked = true;
    }

    SetupWorldUIElements ();
    SetupWorldLevels (saveData);
  }

  public void SetupWorldLevels (SaveData saveData) {
    for (int i = 0; i < levelButtons.Count; i++) {
      int levelIndex = WorldData.levelsPerWorld * worldIndex + i;
      int badgeSituation = saveData.ValidateLevelStars (levelIndex);

      levelButtons[i].SetupStars (badgeSituation);
      // Runs after SetupStars and before SetButtonsInteractivity, because the latter reads the
      // levelUnlocked and glow flags set here.
      SetupButtonsLogic (levelIndex, badgeSituation, saveData, i);

      levelButtons[i].SetButtonsInteractivity (animator, worldIndex);
    }
  }

  private void SetupWorldUIElements () {
    for (int i = 0; i < innerPic.Length; i++) {
      innerPic[i].enabled = worldUnlocked;
    }

    for (int i = 0; i < octagons.Length; i++) {
      if (worldUnlocked) {
        // A zero-length DOFade sets alpha at once: full when unlocked, 0.3 for locked octagons and
        // 0.5 for locked tinted images.
        octagons[i].DOFade (1, 0);
      }
      if (!worldUnlocked) {
        octagons[i].DOFade (.3f, 0);
      }
    }

    for (int i = 0; i < affectedByColor.Length; i++) {
      if (worldUnlocked) {
        affectedByColor[i].DOFade (1, 0);
      }
      if (!worldUnlocked) {
        affectedByColor[i].DOFade (.5f, 0);

      }
    }
  }

  /// <summary>
  /// Three cases by star state. A starless level other than the game's first is unlocked and glows
  /// only if the level before it has stars and the world is open. A starred level is unlocked
  /// without glow. The starless level 0 is unlocked and glowing. For example, starless level 24
  /// after level 23 with badge 2, in an open world, becomes playable and glowing and sets the index
  /// to 24.
  /// </summary>
  private void SetupButtonsLogic (int levelIndex, int badgeSituation, SaveData saveData, int levelButtonIndex) {
    // The level is not 1-1 and has no stars yet
    if (badgeSituation == 0 && levelIndex > 0) {
      int unlockedLevel = saveData.ValidateLevelStars (levelIndex - 1);
      levelButtons[levelButtonIndex].levelNumText.enabled = unlockedLevel > 0 && worldUnlocked;
      levelButtons[levelButtonIndex].glow = levelButtons[levelButtonIndex].levelUnlocked = unlockedLevel > 0 && worldUnlocked;
      // Atleast one button should be unlocked in order to show the number and the correct glow. We will use this variable to check if there's atleast one lvl unlocked in the world!!!!
      lastUnlockedLevelIndex = (unlockedLevel > 0) ? levelIndex : lastUnlockedLevelIndex;
    }

    if (badgeSituation != 0) {
      levelButtons[levelButtonIndex].levelUnlocked = true;
      levelButtons[levelButtonIndex].glow = false;
    }

    if (badgeSituation == 0 && levelIndex == 0) {
      levelButtons[levelButtonIndex].glow = levelButtons[levelButtonIndex].levelUnlocked = true;
      lastUnlockedLevelIndex = 0;
    }
  }

  public void StartWorlAnimation () {
    animator.SetTrigger ("WorldOpened");
  }

  private void ResetWorld () {
    worldUnlocked = false;
    lastUnlockedLevelIndex = 0;
  }

  public void SetMainColor (Color newColor) {
    for (int i = 0; i < affectedByColor.Length; i++) {
      affectedByColor[i].color = newColor;
    }
    for (int i = 0; i < levelButtons.Count; i++) {
      levelButtons[i].GetComponent<Image> ().color = newColor;
    }
  }

  public void SetMiddleColor (Color newColor) {
    for (int i = 0; i < innerPic.Length; i++) {
      // Takes only the RGB of the new colour and keeps each image's own alpha.
      innerPic[i].color = new Color (newColor.r, newColor.g, newColor.b, innerPic[i].color.a);
    }
  }

  public void ResetColor () {
    for (int i = 0; i < affectedByColor.Length; i++) {
      affectedByColor[i].color = Color.white;
    }
    for (int i = 0; i < levelButtons.Count; i++) {
      levelButtons[i].GetComponent<Image> ().color = Color.white;
    }
  }

  public void SetInnerPic (Sprite newSprite) {
    for (int i = 0; i < innerPic.Length; i++) {
      innerPic[i].sprite = newSprite;
    }
  }

  /// <summary>
  /// Matches levelNum minus 1, treating levelNum as 1-based. Returns null when no button in this
  /// world holds that level.
  /// </summary>
  public GameObject GetSquareObject (int levelIndex) {
    GameObject square = null;

    for (int i = 0; i < levelButtons.Count; i++) {
      if (levelIndex == levelButtons[i].levelInfo.levelNum - 1) {
        square = levelButtons[i].square.gameObject;
      }
    }
    return square;
  }
}
