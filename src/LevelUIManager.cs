/*
 * Gathers the level's panels, buttons, texts and star objects under one singleton so other
 * scripts, such as LevelManager, reach them through instance. It has no behaviour of its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelUIManager : Singleton<LevelUIManager>
{
    #region Data Members

    #region Inspector Data
    [Header("Panels")]
    public GameObject scorePanel;
    public GameObject levelCompletePanel, gameOverPanel, noLivesPanel, currentLevelPanel, timeTrialCompletePanel;

    [Header("Buttons")]
    public Button hintButton;
    public Button retryButton, pauseButton, coinContinueButton, adDoubleCoinButton;

    [Header("Texts")]
    public Text coinScoreText;
    public Text jumpScoreText, worldLevelText, heartNum, requiredCoinText, coinText, coinTextAfterWin;
    public Text coinResultText, jumpResultText, currentLevelText, levelLostText, levelCompletedText, lifeCountText;

    [Header("Stars")]
    public GameObject[] starHoles;
    public GameObject[] stars;
    #endregion

    #region Private Stuff
    /// <summary>
    /// LevelManager calls Show on this element to reveal the life counter once a level is set up.
    /// </summary>
    public DoozyUI.UIElement lifeCountElement;
    #endregion

    #endregion
}
