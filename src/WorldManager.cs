/*
 * Drives the world map. On start it loads the save, refreshes every world's lock state, sets the
 * scroll controller's starting page and places the map player on the furthest playable level. Each
 * frame it watches the scroll page; on a change it updates the stars-needed warning and moves the
 * player. Inspector buttons add or remove world pages from WorldData and change save unlocks for
 * testing, each followed by a full refresh. CheckWorldStatus must run before the page and player
 * lookups, which read the values it fills in.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

public class WorldManager : SingletonSerialized<WorldManager> {
  public static bool tutorialIntroduction;

  [Title ("References", "Important references to put here before running the game.")]
  public LevelsData levelsData;
  public WorldData worldData;

  [Title ("Prefabs", "Important prefabs to spawn into world map.")]
  public GameObject mapPlayerPrefab;
  public GameObject worldPrefab;
  public GameObject indicatorPrefab;

  [Title ("Other", "Other references in the scene.")]
  [Tooltip ("The text that tells the player not enough stars.")]
  public Text worldLockedWarning;
  [Tooltip ("Container object that contains world objects.")]
  public GameObject container;
  [Tooltip ("Parent of indicators.")]
  public GameObject indicatorParent;
  public WorldScrollController scrollController;

  [Title ("Events", "Subscribe anything to run using the available events.")]
  public GameEvent OnUnlockNewWorld;
  public GameEvent OnWorldMapSetup;

  [Header ("World Stats"), DisplayAsString, Tooltip ("Total page number, which is total world number as well.")]
  public int pageNum;
  [DisplayAsString, Tooltip ("The stars that the player has gained.")]
  public int starsGained;
  [DisplayAsString, Tooltip ("Current page that the player is on.")]
  public int currentPage;
  [Tooltip ("If test is true, then you can access all the levels without star limits.")]
  public bool test = false;

  [Space (10), HorizontalGroup ("Font")]
  public Font numberFont;

  [ListDrawerSettings (IsReadOnly = true)]
  public List<WorldElement> worldElements;
  [ListDrawerSettings (IsReadOnly = true)]
  public List<GameObject> indicators;

  [HideInInspector]
  public Animator[] worldAnims;

  /// <summary>
  /// Last page handled by Update; a mismatch with the scroll controller's page triggers the warning
  /// and the player move.
  /// </summary>
  private int previousPage;
  /// <summary>
  /// Created on the first SetupMapPlayer call that finds a square, then reused for jumps.
  /// </summary>
  private GameObject currMapPlayer;

  [ButtonAttribute (ButtonSizes.Medium), HorizontalGroup ("Font")]
  public void ApplyFont () {
    for (int i = 0; i < worldElements.Count; i++) {
      worldElements[i].ApplyFontsToButton (numberFont);
    }
  }

  void Start () {
    // Must come before SetupWorldMap, which reads the loaded saveData.
    SaveManager.instance.Load ();

    SetupWorldMap ();

    SetupMapPlayer ();

    if (OnWorldMapSetup != null) {
      OnWorldMapSetup.Invoke ();
    }
  }

  void Update () {
    currentPage = scrollController._currentPage;

    if (previousPage != currentPage) {
      ShowStarsNeeded (currentPage);
      previousPage = currentPage;
      SetupMapPlayer ();
    }
  }

  // Brings the interactivity of the maps
  void SetupWorldMap () {
    CheckWorldStatus ();
    pageNum = worldElements.Count;
    // Stores the page before the scroll controller is set up, so a different page afterwards is
    // picked up by the next Update.
    previousPage = currentPage;
    scrollController.Setup (pageNum, GetSetupPage ());

    starsGained = SaveManager.instance.saveData.GetTotalNumberOfStars ();

  }

  void SetupMapPlayer () {
    // Search for appropriate square to put him on
    GameObject square = null;

    // Get the last unlocked lvl to get the appropriate square
    int lastUnlockedLevelIndex = GetLastUnlockedLevelIndex ();

    // Search for the square in the current world. If there is none, then search the latest unlocked world.
    if (worldElements[currentPage].GetSquareObject (lastUnlockedLevelIndex) != null) {
      square = worldElements[currentPage].GetSquareObject (lastUnlockedLevelIndex);
    } else {
      // The fallback uses the index stored in the last unlocked world, because the square must
      // come from that world's buttons.
      lastUnlockedLevelIndex = worldElements[GetLastUnlockedWorldIndex ()].lastUnlockedLevelIndex;
      square = worldElements[GetLastUnlockedWorldIndex ()].GetSquareObject (lastUnlockedLevelIndex);
    }

    // With no square found, the player is neither spawned nor moved.
    if (square == null) {
      return;
    }

    // Spawn or Jump to the square
    if (currMapPlayer == null) {
      currMapPlayer = Instantiate (mapPlayerPrefab);
      currMapPlayer.GetComponent<MapPlayerController> ().SetupMapPlayer (square);
    } else {
      currMapPlayer.GetComponent<MapPlayerController> ().JumpToNewPolygon (square);
    }
  }

  [ButtonAttribute ("Add a World", ButtonSizes.Medium), HorizontalGroup ("Buttons")]
  [HideIf ("IsPlaying")]
  [DisableIf ("IsWorldFull")]
  void AddWorld () {
    // The new world's index equals the current count, so worlds are appended in WorldData order.
    int currWorldIndex = worldElements.Count;

    if (currWorldIndex < worldData.worlds.Count) {
      var tempWorld = Instantiate (worldPrefab, container.transform);
      var tempIndicator = Instantiate (indicatorPrefab, indicatorParent.transform);

      tempWorld.GetComponent<WorldElement> ().SetupWorld (currWorldIndex, worldData, levelsData);
      tempWorld.GetComponent<WorldElement> ().ApplyFontsToButton (numberFont);
      tempWorld.name = "World " + (currWorldIndex + 1);
      tempIndicator.name = "Indicator " + (currWorldIndex + 1);

      worldElements.Add (tempWorld.GetComponent<WorldElement> ());
      indicators.Add (tempIndicator);
    }
  }

  [ButtonAttribute ("Remove Last World", ButtonSizes.Medium), HorizontalGroup ("Buttons")]
  [HideIf ("IsPlaying")]
  [DisableIf ("IsWorldEmpty")]
  void RemoveWorld () {
    int lastElementIndex = worldElements.Count - 1;

    if (worldElements.Count > 0) {
      DestroyImmediate (worldElements[lastElementIndex].gameObject);
      DestroyImmediate (indicators[lastElementIndex]);
      worldElements.RemoveAt (lastElementIndex);
      indicators.RemoveAt (lastElementIndex);
    }
  }

  [ButtonAttribute ("Unlock Next Level", ButtonSizes.Small), HorizontalGroup ("Locks")]
  [EnableIf ("IsPlaying")]
  [GUIColor (0.5f, 0.5f, 0f, 1f)]
  public void UnlockNextLevel () {
    // Passes the global index of the furthest open level to the save data and then rebuilds the
    // whole map.
    int lastUnlockedLevelIndex = GetLastUnlockedLevelIndex ();
    SaveManager.instance.saveData.UnlockLevel (lastUnlockedLevelIndex);
    SetupWorldMap ();
  }

  [ButtonAttribute ("Unlock All Levels", ButtonSizes.Small), HorizontalGroup ("Locks")]
  [EnableIf ("IsPlaying")]
  [GUIColor (0.5f, 0.5f, 0f, 1f)]
  public void UnlockAllLevels () {
    int allLevels = levelsData.levels.Count;
    SaveManager.instance.saveData.UnlockAllLevels (allLevels);
    SetupWorldMap ();
  }

  [ButtonAttribute ("Lock All Levels", ButtonSizes.Small), HorizontalGroup ("Locks")]
  [EnableIf ("IsPlaying")]
  [GUIColor (0.5f, 0.5f, 0f, 1f)]
  public void LockAllLevels () {
    int allLevels = levelsData.levels.Count;
    SaveManager.instance.saveData.LockAllLevels (allLevels);
    SetupWorldMap ();
  }

  void CheckWorldStatus () {
    for (int i = 0; i < worldElements.Count; i++) {
      worldElements[i].SetupWorldInteractivity (SaveManager.instance.saveData);
      // Put transition for new screen moving if new world is unlocked
      int nextLvlIndex = i * WorldData.levelsPerWorld;
      // A world whose only open starless level is its first has just been reached; with 10 levels
      // per world, world 2 matches at index 20. Open worlds play the unlock sequence; locked ones
      // only scroll.
      if (i > 0 && worldElements[i].lastUnlockedLevelIndex == nextLvlIndex) {
        if (worldElements[i].worldUnlocked) {
          TransitionToUnlockedWorldSequence (i);
        }

        if (!worldElements[i].worldUnlocked) {
          TransitionToLockedWorldSequence (i);
        }
      }
    }
  }

  void TransitionToUnlockedWorldSequence (int worldIndex) {
    var worldTransitionSequence = DOTween.Sequence ();
    // PrependInterval(.2f) is inserted before the 1-second interval. Both callbacks therefore fire
    // 1.2 seconds in, NextScreen first and then the world animation.
    worldTransitionSequence.PrependInterval (1f).AppendCallback (() => {
      scrollController.NextScreen ();
    }).PrependInterval (.2f).AppendCallback (() => {
      worldElements[worldIndex].StartWorlAnimation ();
    });
    // Analytics and the unlock event fire at once, not after the delay.
    AnalyticsManager.instance.WorldUnlocked (worldIndex);
    OnUnlockNewWorld.Invoke ();
  }

  void TransitionToLockedWorldSequence (int worldIndex) {
    var worldTransitionSequence = DOTween.Sequence ();

    worldTransitionSequence.PrependInterval (1f).AppendCallback (() => {
      scrollController.NextScreen ();
    });
  }

  // We are going to need a text to see if we need more stars to open up a new world
  void ShowStarsNeeded (int currentPage) {
    // Uses starsGained as of the last SetupWorldMap. World 0 never warns; with a goal of 30 and 18
    // stars gained, the warning shows 12.
    int starsNeeded = worldElements[currentPage].starsGoal - starsGained;
    // if starsNeeded is above 0 but the world is already unlocked then don't give text
    if (starsNeeded > 0 && currentPage != 0 && worldElements[currentPage].worldUnlocked == false) {
      worldLockedWarning.gameObject.SetActive (true);
      worldLockedWarning.text = starsNeeded.ToString ();
    } else {
      worldLockedWarning.gameObject.SetActive (false);
    }
  }

  int GetStarsNeeded (int currentPage) {
    var starsNeeded = worldElements[currentPage].starsGoal - starsGained;
    // Clamped so an already reached goal reports 0 rather than a negative number.
    if (starsNeeded < 0) {
      starsNeeded = 0;
    }
    return starsNeeded;
  }

  // Gets the appropriate world to setup the first screen
  int GetSetupPage () {
    int screenNum = 0;

    for (int i = 0; i < worldElements.Count; i++) {
      var worldUnlocked = worldElements[i].worldUnlocked;
      var innerLvlUnlocked = worldElements[i].levelButtons[1].levelUnlocked;

      // If current world is unlocked, but the second lvl is not
      if (worldUnlocked && !innerLvlUnlocked && i > 0) {
        screenNum = i - 1;
      }
      // Inner lvl is unlocked
      if (worldUnlocked && innerLvlUnlocked) {
        screenNum = i;
      }
    }

    return screenNum;
  }

  int GetLastUnlockedLevelIndex () {
    int lastLvlIndex = 0;

    // Keeps the last non-zero index, which belongs to the furthest world; with none, it returns 0,
    // the game's first level.
    for (int i = 0; i < worldElements.Count; i++) {
      if (worldElements[i].lastUnlockedLevelIndex > 0) {
        lastLvlIndex = worldElements[i].lastUnlockedLevelIndex;
      }
    }
    return lastLvlIndex;
  }

  int GetLastUnlockedWorldIndex () {
    int worldIndex = 0;

    // Returns the world before the first locked one (never below 0), or the last world when all
    // are open; an empty list gives 0.
    for (int i = 0; i < worldElements.Count; i++) {
      if (!worldElements[i].worldUnlocked) {
        worldIndex = Mathf.Max (i - 1, 0);
        return worldIndex;
      } else if (i == worldElements.Count - 1) {
        return i;
      }
    }
    return worldIndex;
  }

  public int GetCurrentLevel () {
    // We will need the level number that the player needed to play to spawn the character, if somehow it is reset.
    var lastUnlockedLevelIndex = GetLastUnlockedLevelIndex ();
    // Adds 1 to turn the index into a level number, the inverse of GetSquareObject's levelNum
    // minus 1.
    return lastUnlockedLevelIndex + 1;
  }

  bool IsWorldFull () {
    return worldElements.Count >= worldData.worlds.Count;
  }

  bool IsWorldEmpty () {
    return worldElements.Count == 0;
  }

  bool IsPlaying () {
    return Application.isPlaying;
  }
}
