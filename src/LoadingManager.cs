/*
 * Drives a loading screen placed between scenes. The static LoadScene overloads store the target
 * in static fields, which outlive the scene change, and then open the loading scene. That scene's
 * Start reads the fields and starts LoadAsynchronously. The coroutine waits out any ad, loads the
 * target additively with activation held back and slides four shapes in. It then activates the
 * scene, flings the shapes with physics, fades the background, merges the loading scene into the
 * target and finally destroys the leftover loading objects.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using DoozyUI;

public class LoadingManager : MonoBehaviour
{
    #region Data Members

    #region Binding
    [Header("Binding")]
    public static string LoadingScreenSceneName = "Loading Screen";
    private static string _sceneNameToLoad = string.Empty;
    /// <summary>
    /// -1 means no index target. The index wins over the name when both are set, which is why each
    /// LoadScene overload clears the other.
    /// </summary>
    private static int _sceneIndexToLoad = -1;
    #endregion

    #region Loading Shapes 
    [Header("Loading Shapes")]
    public GameObject MainCamera;
    public Canvas LoadingCanvas;
    public GameObject BGGroup;
    private bool DebugLoad = false;
    private AsyncOperation _asyncOperation;
    private string DebugLoadScene = string.Empty;
    /// <summary>
    /// Exactly four shapes are expected: Start, the visual update and the force code all index 0 to
    /// 3.
    /// </summary>
    public GameObject[] Shapes = new GameObject[4];

    private Vector3[] _originalPositions = new Vector3[4];
    private Vector2 _canvasDimensions = Vector2.zero;

    #endregion

    #region Time
    [Header("Time")]
    public float FakeAnimationDuration = 0.5f;
    public float LoadCompleteDelay = 0.5f;
    public float ShapeDeletionDelay = 2f;
    #endregion

    #endregion

    #region Unity Callbacks

    private void Start()
    {

        // Stores each shape's resting spot before the first visual update moves it off screen.
        for (int i = 0; i < 4; i++)
        {
            _originalPositions[i] = Shapes[i].transform.localPosition;
        }

        // The reference resolution width sets how far to the right, off screen, each shape starts.
        _canvasDimensions = LoadingCanvas.GetComponent<UnityEngine.UI.CanvasScaler>().referenceResolution;
        UpdateLoadingScreenVisual(0, true);

        if (DebugLoad)
        {
            _sceneNameToLoad = DebugLoadScene;
        }

        if (_sceneNameToLoad != string.Empty || _sceneIndexToLoad != -1 || DebugLoad)
        {
            StartCoroutine(LoadAsynchronously());
        }
    }
    #endregion

    #region Functions
    private void UpdateLoadingScreenVisual(float progress, bool goingIn)
    {
        for (int i = 0; i < 4; i++)
        {
            Vector3 originalPos = _originalPositions[i];
            Vector3 outTransform = new Vector3(originalPos.x + _canvasDimensions.x, originalPos.y, originalPos.z);
            // Progress is split into four quarters, one per shape, each remapped to 0..1. At
            // progress 0.6, shapes 0 and 1 are home, shape 2 is at 0.4 and shape 3 has not moved.
            float shapeProgress = Mathf.Clamp(((progress - (0.25f * i))), 0, 0.25f) * 4f;
            Shapes[i].transform.localPosition = new Vector3(LeanTween.easeOutQuart(outTransform.x, originalPos.x, shapeProgress), originalPos.y, originalPos.z);
        }
    }

    IEnumerator LoadAsynchronously()
    {
        if (DebugLoad && string.IsNullOrEmpty(DebugLoadScene))
        {
            Debug.Log("Loading screen in debug mode - not truly functional!");
            while (true)
            {
                // With no scene set, progress follows a sine between 0 and 1, so the shapes slide
                // back and forth forever.
                UpdateLoadingScreenVisual(0.5f + Mathf.Sin(-Mathf.PI * 0.5f + Time.time) / 2f, true);
                yield return null;
            }
        }

        // If an ad is due here, loading waits, checking every 0.05 seconds, until the ad stops
        // playing.
        if (AdBehaviorTracker.ShowAdHere(null) == true)
        {
            while (AdsManager.instance.IsAdPlaying == true)
            {
                yield return new WaitForSeconds(0.05f);
            }
        }

        Scene nextScene;

        if (_sceneIndexToLoad != -1)
        {
            _asyncOperation = SceneManager.LoadSceneAsync(_sceneIndexToLoad, LoadSceneMode.Additive);
            nextScene = SceneManager.GetSceneByBuildIndex(_sceneIndexToLoad);
        }
        else if (_sceneNameToLoad != string.Empty)
        {
            _asyncOperation = SceneManager.LoadSceneAsync(_sceneNameToLoad, LoadSceneMode.Additive);
            nextScene = SceneManager.GetSceneByName(_sceneNameToLoad);
        }
        else
        {
            Debug.LogError("No scene to load.");
            yield break;
        }

        // Holding activation keeps the new scene inactive. Unity then stops reporting progress at
        // 0.9 until activation is allowed, which is why the wait below checks 0.9 rather than 1.
        _asyncOperation.allowSceneActivation = false;

        float timer = 0;
        // Minimum loading time
        while (timer < FakeAnimationDuration)
        {
            // This loop guarantees at least FakeAnimationDuration of slide-in, even if loading
            // finished earlier.
            UpdateLoadingScreenVisual(timer / FakeAnimationDuration, true);
            timer += Time.deltaTime;

            yield return null;
        }

        while (_asyncOperation.progress < 0.9f)
        {
            yield return null;
        }

        // Taken before activation, so the target scene's objects are not in it. Persistent objects
        // are, but the final filter keeps only those in the active scene.
        GameObject[] allLoadingScreenObjects = FindObjectsOfType<GameObject>();

        _asyncOperation.allowSceneActivation = true;

        UpdateLoadingScreenVisual(1, true);

        Rigidbody2D[] rigidbodies = new Rigidbody2D[4];

        for (int i = 0; i < Shapes.Length; i++)
        {
            Rigidbody2D rig = Shapes[i].GetComponent<Rigidbody2D>();
            rig.isKinematic = false;
            rig.AddForce(Vector2.up * 500f);
            rig.AddTorque(i < 2 ? 100 : -100);

            rigidbodies[i] = rig;
        }

        // The outer shapes get the stronger sideways push, so the four spread apart as they rise
        // and spin.
        rigidbodies[0].AddForce(Vector2.left * 100f);
        rigidbodies[1].AddForce(Vector2.left * 50f);
        rigidbodies[2].AddForce(Vector2.right * 50f);
        rigidbodies[3].AddForce(Vector2.right * 100f);

        if (SaveManager.instance != null)
        {
            SaveManager.instance.Save();
        }

        LTDescr outTween = LeanTween.alphaCanvas(BGGroup.GetComponent<CanvasGroup>(), 0, LoadCompleteDelay);
        outTween.setEaseInCubic();

        yield return new WaitForSeconds(LoadCompleteDelay);

        // Moves everything from the loading scene into the target and unloads the loading scene,
        // so the snapshot objects now live in the target scene.
        SceneManager.MergeScenes(SceneManager.GetActiveScene(), nextScene);

        SceneManager.SetActiveScene(nextScene);

        yield return new WaitForSeconds(ShapeDeletionDelay);

        // After ShapeDeletionDelay, destroys the snapshot objects that ended up in the now-active
        // scene. Objects in other scenes, and ones already destroyed, are skipped.
        foreach (GameObject go in allLoadingScreenObjects)
        {
            if (go != null && go.scene == SceneManager.GetActiveScene())
            {
                Destroy(go);
            }
        }
    }

    /// <summary>
    /// Handles level loading via string
    /// </summary>
    /// <param name="sceneToLoad">Target scene name</param>
    public static void LoadScene(string sceneToLoad)
    {
        // When Utilities.IsLevelCurrent accepts the target, it is loaded directly without the
        // loading screen, and the static targets stay untouched.
        if (Utilities.IsLevelCurrent(sceneToLoad))
        {
            SceneManager.LoadScene(sceneToLoad);
        }
        else
        {
            _sceneNameToLoad = sceneToLoad;
            _sceneIndexToLoad = -1;
            Application.backgroundLoadingPriority = ThreadPriority.High;
            if (LoadingScreenSceneName != null)
            {
                SceneManager.LoadScene(LoadingScreenSceneName);
            }
        }
    }

    /// <summary>
    /// Handles level loading via int
    /// </summary>
    /// <param name="sceneToLoad">Target scene index</param>
    public static void LoadScene(int sceneToLoad)
    {
        if (Utilities.IsLevelCurrent(sceneToLoad))
        {
            SceneManager.LoadScene(sceneToLoad);
        }
        else
        {
            _sceneIndexToLoad = sceneToLoad;
            _sceneNameToLoad = string.Empty;
            Application.backgroundLoadingPriority = ThreadPriority.High;
            if (LoadingScreenSceneName != null)
            {
                SceneManager.LoadScene(LoadingScreenSceneName);
            }
        }
    }
    #endregion
}
