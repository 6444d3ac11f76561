/*
 * Camera singleton that compares the player's viewport position each frame and invokes
 * OnCameraEdge once each time the player leaves the view. It also shakes the camera and handles
 * the continue and double-coin buttons on level end screens, using Heyzap video ads,
 * CurrencyManager and LevelUIManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Heyzap;
using DG.Tweening;

public class CameraController : Singleton<CameraController>
{
    /// <summary>
    /// Assigned in Start, so TrackPlayerPosition depends on Start having run first.
    /// </summary>
    [HideInInspector] public Camera mainCamera; //Reference to the camera component.
    public GameEvent OnCameraEdge;
    private float shakeDurationRemaining;
    private Vector3 originalPos;

    [Header("Shake Settings")]
    [Tooltip("The amount of time that shakes will last")]
    public float shakeDuration = 0.15f;
    public float shakeAmount = 0.2f;

    /// <summary>
    /// Latches after OnCameraEdge fires so the event is not repeated every frame; it clears when
    /// the player is back in view.
    /// </summary>
    private bool isPlayerOutsideCamera;
    Vector3 playerViewPos;
    void Start()
    {
        mainCamera = GetComponent<Camera>();
    }

    void Update()
    {
        TrackPlayerPosition();
    }

    void TrackPlayerPosition()
    {
        if (PlayerController.instance != null)
        {
            playerViewPos = mainCamera.WorldToViewportPoint(PlayerController.instance.transform.position);
            // Viewport coordinates run 0 to 1 inside the camera, so an x of -0.1 or a y of 1.2
            // counts as outside.
            if (playerViewPos.y < 0f || playerViewPos.y > 1f || playerViewPos.x < 0f || playerViewPos.x > 1f)
            {
                if (!isPlayerOutsideCamera)
                {
                    OnCameraEdge.Invoke();
                    isPlayerOutsideCamera = true;
                }
            }
            else if (isPlayerOutsideCamera)
            {
                isPlayerOutsideCamera = false;
            }
        }
    }

    /// <summary>
    /// Starts the shake.
    /// </summary>
    public void StartShake()
    {
        StartCoroutine(Shake());
    }

    private IEnumerator Shake()
    {
        // The saved value is a local position but it is written back as a world position, so the
        // two only match when the camera has no parent. A shake that starts while another runs
        // keeps the rest position that the first one saved.
        if (shakeDurationRemaining <= 0)
        {
            originalPos = this.transform.localPosition;
        }
        shakeDurationRemaining = shakeDuration;

        while (shakeDurationRemaining > 0)
        {
            // Random offset in the XY plane with a radius of up to shakeAmount, recomputed every
            // frame.
            transform.position = originalPos + (Vector3)Random.insideUnitCircle * shakeAmount;

            shakeDurationRemaining -= Time.deltaTime;
            yield return null;
        }

        shakeDurationRemaining = 0;
        transform.position = originalPos;
    }

    #region Continue Methods
    /// <summary>
    /// ExitAd runs whether or not a video ad was available.
    /// </summary>
    public void ContinueLevelWithAD()
    {
        if (HZVideoAd.IsAvailable())
        {
            HZVideoAd.Show();
        }
        ExitAd();
    }

    public void ContinueLevelWithCoins()
    {
        // Deducts the required collectibles from the collectables component of the currency.
        CurrencyManager.instance.SubtractCurrency(new Currency(PlayerController.instance.requiredCollectiblesToContinue, 0, 0));
        LevelUIManager.instance.coinText.text = PlayerController.instance.collectiblesNum.ToString();
        ExitAd();
    }

    public void DoubleCoinsWithAD()
    {
        if (HZVideoAd.IsAvailable())
        {
            HZVideoAd.Show();
        }

        // Adds the level's collectible count a second time, doubling it, then hides the button so
        // it cannot be used again.
        CurrencyManager.instance.AddCurrency(new Currency(ScoringManager.instance.collectibleCount, 0, 0));
        LevelUIManager.instance.coinTextAfterWin.text = PlayerController.instance.collectiblesNum.ToString();
        LevelUIManager.instance.adDoubleCoinButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Clears checkIsLose half a second after ExitAd.
    /// </summary>
    IEnumerator DelayLosing()
    {
        yield return new WaitForSeconds(0.5f);
        PlayerController.instance.checkIsLose = false;
    }

    /// <summary>
    /// Marks the player dead, shows the retry button and hides the game over panel; DelayLosing
    /// clears the lose check afterwards.
    /// </summary>
    public void ExitAd()
    {
        PlayerController.instance.isDead = true;
        StartCoroutine(DelayLosing());
        LevelUIManager.instance.retryButton.gameObject.SetActive(true);
        LevelUIManager.instance.gameOverPanel.SetActive(false);
    }

    #endregion Continue Methods
}
