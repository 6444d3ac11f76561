/*
 * Runs one level scene's lifecycle. Awake spawns any missing UI, player, background and camera
 * prefabs and then raises OnInitializeLevel. Start finds the current level's entry in levelsData,
 * copies its number, world and wrap setting, and then raises OnSetupLevel. Update adds frame time
 * to TimeTaken from that reset onward. LoadNextLevel and ReturnToWorldMap are the exits: both
 * clear the time-trial flag and the death count, and go through LoadingManager either to build
 * index 1 or to the next level by name.
 */
using UnityEngine;
using System.Collections;
using Sirenix.OdinInspector;

public class LevelManager : SingletonSerialized<LevelManager>
{
    #region Data Members

    #region Internal Status
    [ShowInInspector, DisplayAsString]
    [InfoBox("Internal Status of the Level.", InfoMessageType.Info)]
    [FoldoutGroup("Level Stats")]
    public int CurrLevelNum { get; private set; }
    [ShowInInspector, DisplayAsString]
    [FoldoutGroup("Level Stats")]
    public int CurrLevelIndex { get; private set; }
    [ShowInInspector, DisplayAsString]
    [FoldoutGroup("Level Stats")]
    public int CurrWorldIndex { get; private set; }
    [ShowInInspector, DisplayAsString]
    [FoldoutGroup("Level Stats")]
    public bool WrapMode { get; private set; }
    [ShowInInspector, DisplayAsString]
    [FoldoutGroup("Level Stats")]
    public float TimeTaken { get; private set; }
    #endregion

    #region Important
    [Title("Data", "Important data to put here before running the game.")]
    public LevelsData levelsData;
    public WorldData worldData;
    #endregion

    #region References
    [Title("References", "Important references to initialize the game.")]
    [InfoBox("The prefabs below are only being spawned if the current scene doesn't contain one of these prefabs.", InfoMessageType.Info)]
    [SerializeField] private GameObject levelsUIPrefab;
    [SerializeField] private GameObject playerPrefab;
    [SerializeField] private GameObject backgroundPrefab;
    [SerializeField] private GameObject cameraPrefab;
    #endregion

    #region Events
    [Title("Events", "Events that are being called by this script.")]
    public GameEvent OnInitializeLevel;
    public GameEvent OnSetupLevel;
    #endregion

    #region Debugging
    [InfoBox("Allows to override settings from LevelsData.", InfoMessageType.Info)]
    [FoldoutGroup("Debugging")]
    public bool debugWrapMode;
    #endregion

    #region Additional Mechanics
    [InfoBox("References to child objects that enables certain mechanics.", InfoMessageType.Info)]
    [FoldoutGroup("Additional Mechanics")]
    public GameObject screenWrapController;
    #endregion

    #endregion

    #region Unity Callbacks
    /// <summary>
    /// The prefabs are spawned before OnInitializeLevel fires, so its listeners can already find
    /// them.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        Init();

        if (OnInitializeLevel != null)
        {
            OnInitializeLevel.Invoke();
        }
    }

    private void Start()
    {
        SetupLevel();

        if (OnSetupLevel != null)
        {
            OnSetupLevel.Invoke();
        }
    }

    private void Update()
    {
        TimeTaken += Time.deltaTime;
    }
    #endregion

    #region Functions

    private void Init()
    {

        if (LevelUIManager.instance == null && levelsUIPrefab != null)
        {
            Instantiate(levelsUIPrefab);
        }

        if (PlayerController.instance == null)
        {
            Instantiate(playerPrefab);
        }

        if (LevelBackgroundController.instance == null && backgroundPrefab != null)
        {

            Instantiate(backgroundPrefab);
        }

        if (CameraController.instance == null && cameraPrefab != null)
        {
            Instantiate(cameraPrefab);
        }
    }

    private void SetupLevel()
    {
        // Takes the first entry that Utilities.IsLevelCurrent accepts. If none matches, the fields
        // keep their previous values, so a fresh instance stays at level 0 and the UI shows Level
        // 0.
        for (int i = 0; i < levelsData.levels.Count; i++)
        {
            if (Utilities.IsLevelCurrent(levelsData.levels[i]))
            {
                CurrLevelNum = levelsData.levels[i].levelNum;
                CurrWorldIndex = levelsData.levels[i].worldIndex;
                // This is the zero-based position: levelNum 5 gives 4. LoadNextLevel uses it to
                // index levelsData.levels, so entries must be listed in levelNum order.
                CurrLevelIndex = CurrLevelNum - 1;
                WrapMode = levelsData.levels[i].useScreenWrapping;

                break;
            }
        }

        if (LevelUIManager.instance != null)
        {
            LevelUIManager.instance.currentLevelText.text = "Level " + CurrLevelNum.ToString();
        }

        // The debug flag can only force wrapping on; it never turns it off for a level that
        // already wraps.
        if (debugWrapMode == true)
        {
            WrapMode = true;
        }

        screenWrapController.SetActive(WrapMode);

        // TimeTaken restarts at zero every time setup runs, including the edit-mode calls from
        // OnDrawGizmos.
        TimeTaken = 0f;

        StartCoroutine(ShowLifePanel());
    }

    /// <summary>
    /// Waits 0.75 seconds. Unless the tutorial is enabled, it then reveals the life counter and
    /// fills it with the current life count.
    /// </summary>
    private IEnumerator ShowLifePanel()
    {
        yield return new WaitForSeconds(0.75f);

        if (TutorialManager.instance.tutorialEnabled == false)
        {
            LevelUIManager.instance.lifeCountElement.Show(false);
            LevelUIManager.instance.lifeCountText.text = LivesManager.instance.currentLives.ToString();
        }
    }

    public void LoadNextLevel()
    {
        LivesManager.instance.deathCount = 0;
        TimeTrialManager.instance.IsTimeTrial = false;

        // Goes to build index 1 after level 2 on first open, and after every level that closes a
        // world; with levelsPerWorld at 10, that is levels 10, 20 and 30. Clearing firstTimeOpen
        // makes the level-2 case happen only once.
        if ((CurrLevelNum == 2 && SaveManager.instance.saveData.firstTimeOpen) || CurrLevelNum % WorldData.levelsPerWorld == 0)
        {
            SaveManager.instance.saveData.firstTimeOpen = false;
            LoadingManager.LoadScene(1);
        }
        else
        {
            AdBehaviorTracker.LogLevelStarted();

            // Level 5 sits at index 4, so entry 5 is level 6.
            int nextLevelIndex = CurrLevelIndex + 1;
            Debug.Log("Next level is loading: " + nextLevelIndex + " - " + levelsData.levels[nextLevelIndex].levelName);

            LoadingManager.LoadScene(levelsData.levels[nextLevelIndex].levelName);
        }
    }

    public void ReturnToWorldMap()
    {
        TimeTrialManager.instance.IsTimeTrial = false;

        // A life is taken only when the level is not won and the player has done something in it:
        // the current polygon no longer carries the Current Polygon tag, at least one jump was
        // made, or the player died.
        if (PlayerController.instance.currentPolygon.tag != "Current Polygon" || ScoringManager.instance.jumpCount > 0 || PlayerController.instance.isDead == true)
        {
            if (ScoringManager.instance.isWin == false)
            {
                LivesManager.instance.ChangeCurrentLives(-1);
                AnalyticsManager.instance.LevelLifeUsed(1, "give_up");
            }
        }

        if (ScoringManager.instance.isWin == false)
        {
            AnalyticsManager.instance.LevelGiveUp(LevelManager.instance.CurrWorldIndex, LevelManager.instance.CurrLevelIndex + 1, LivesManager.instance.deathCount, LevelManager.instance.TimeTaken);
            AdBehaviorTracker.LogLevelAbandoned();
        }

        // Death count is reported in LevelGiveUp above, then cleared.
        LivesManager.instance.deathCount = 0;

        LoadingManager.LoadScene(1);
    }

    /// <summary>
    /// In the editor, when not playing, this runs setup on every gizmo draw so the Level Stats in
    /// the Inspector follow the open scene.
    /// </summary>
    private void OnDrawGizmos()
    {
        if (Application.isPlaying == false)
        {
            SetupLevel();
        }
    }

    #endregion
}
