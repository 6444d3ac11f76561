/*
 * Plays levels frame by frame through the Play helper and checks the in-level rules. These cover
 * jump and coin counts, crumbling shapes, winning and the complete panel, and losing off-screen
 * with both ways to continue. They also cover retry costs, the wrap level, hints and the time
 * text. OpenLevel starts on the map with optional save edits and then loads a level through its
 * animation event.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class PlayTests
{
    /// <summary>
    /// The edit runs after firstTimeOpen is cleared, so callers can seed lives or stars without
    /// landing in the tutorial.
    /// </summary>
    static void OpenLevel(int levelNum, System.Action<SaveData> edit = null)
    {
        Play.StartWith(s => { s.firstTimeOpen = false; if (edit != null) edit(s); });
        Play.Run("call Map Animation LoadLevelAnimEvent.LoadLevelName Level " + levelNum, "wait 4");
    }

    [Fact]
    public void TapJumpsCollectsCoinsLandsAndCrumblesTheShapeLeft()
    {
        OpenLevel(2);
        Play.LeapRight();
        // One leap counts one of three jumps and one of two coins, and the collectable total reads
        // 201 afterwards.
        Assert.Equal("1/3", LevelUIManager.instance.jumpScoreText.text);
        Assert.Equal("1/2", LevelUIManager.instance.coinScoreText.text);
        Assert.Equal(201, CurrencyManager.instance.currency.collectables);
        Assert.False(GameObject.Find("Coin 1"));
        Assert.Equal("Polygon 2", PlayerController.instance.currentPolygon.name);
        Assert.NotNull(GameObject.Find("Tap Feedback"));
        // The second leap crumbles the shape the player left, so Polygon 2 is destroyed and
        // Polygon 3 becomes current.
        string output = Play.LeapRight();
        Assert.Contains("[sound] cramble", output);
        Assert.Null(GameObject.Find("Polygon 2"));
        Assert.Equal("Polygon 3", PlayerController.instance.currentPolygon.name);
        Assert.Equal("2/2", LevelUIManager.instance.coinScoreText.text);
    }

    [Fact]
    public void LandingOnTheGoalWinsWithStarsBadgeCoinsAndDoubleCoins()
    {
        OpenLevel(3);
        Play.LeapRight();
        Play.LeapRight();
        string output = Play.LeapRight(0.2f);
        Assert.Equal("Level 3 Completed!", LevelUIManager.instance.levelCompletedText.text);
        Assert.Contains("[sound] win", output);
        // The complete panel appears only after a delay. It is still hidden right after the win
        // and shows two seconds later with every star lit, 202 coins and a saved badge of 4.
        Assert.False(LevelUIManager.instance.levelCompletePanel.activeSelf);
        Play.Run("wait 2");
        Assert.True(LevelUIManager.instance.levelCompletePanel.activeSelf);
        Assert.True(LevelUIManager.instance.stars.All(s => s.activeSelf));
        Assert.Equal("202", LevelUIManager.instance.coinTextAfterWin.text);
        Assert.Equal(4, SaveManager.instance.saveData.levelStars[2]);
        // The double-coins ad adds the level's two coins a second time (202 to 204) and hides its
        // button.
        Play.Run("click Double Coins Button", "wait 3");
        Assert.Equal(204, CurrencyManager.instance.currency.collectables);
        Assert.False(LevelUIManager.instance.adDoubleCoinButton.gameObject.activeSelf);
        Play.Run("click Next Level Button", "wait 4");
        Assert.Equal("Level 4", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void LeavingTheScreenMidJumpLosesAndEitherContinueShowsRetry()
    {
        OpenLevel(3);
        Play.LeapRight(0.05f, edge: 0);
        while (!PlayerController.instance.isDead) Engine.Step(Host.Frame);
        // One frame after death the camera is off its rest position, and once the 0.5-second shake
        // ends it is back at (0, 0, -10).
        Engine.Step(Host.Frame);
        Assert.NotEqual(new Vector3(0, 0, -10), Camera.main.transform.position);
        Play.Run("call Main Camera CameraController.StartShake", "wait 0.5");
        Assert.Equal(new Vector3(0, 0, -10), Camera.main.transform.position);
        Assert.Equal("Level 3 Failed!", LevelUIManager.instance.levelLostText.text);
        Assert.Equal("1/3", LevelUIManager.instance.jumpResultText.text);
        Assert.Equal("0/2", LevelUIManager.instance.coinResultText.text);
        Assert.True(LevelUIManager.instance.gameOverPanel.activeSelf);
        Assert.False(LevelUIManager.instance.retryButton.gameObject.activeSelf);
        // The coin continue leaves 180 collectables, closes the game-over panel and brings back
        // the retry button.
        Play.Run("click Continue Coins Button", "wait 1");
        Assert.Equal(180, CurrencyManager.instance.currency.collectables);
        Assert.Equal("180", LevelUIManager.instance.coinText.text);
        Assert.False(LevelUIManager.instance.gameOverPanel.activeSelf);
        Assert.True(LevelUIManager.instance.retryButton.gameObject.activeSelf);
        Assert.False(PlayerController.instance.checkIsLose);

        // Taking 161 more leaves 19, too few for the coin continue, so only the ad continue works
        // and the balance stays at 19.
        CurrencyManager.instance.SubtractCurrency(new Currency(161, 0, 0));
        SceneManager.LoadScene("Level 3");
        Play.Run("wait 0.5");
        Play.LeapRight(1f, edge: 0);
        Assert.Contains("not interactable", Play.Try("click Continue Coins Button"));
        string output = Play.Run("click Continue Ad Button", "wait 3");
        Assert.Contains("[ad] video ad playing", output);
        Assert.Equal(19, CurrencyManager.instance.currency.collectables);
        Assert.True(LevelUIManager.instance.retryButton.gameObject.activeSelf);
    }

    [Fact]
    public void RetryCostsALifeOnlyAfterProgressAndIsFreeAfterAWin()
    {
        OpenLevel(3);
        // A retry before any progress only plays the crumble sound and keeps all 32 lives. After
        // one leap, a retry costs a life and reloads Level 3 directly, without the Loading Screen.
        Assert.Contains("[sound] cramble", Play.Run("click Retry Button"));
        Assert.Equal(32, LivesManager.instance.currentLives);
        Play.LeapRight();
        string output = Play.Run("click Retry Button");
        Assert.Equal(31, LivesManager.instance.currentLives);
        Assert.Contains("[scene] Level 3 loaded", output);
        Assert.DoesNotContain("Loading Screen", output);
        Play.LeapRight();
        Play.LeapRight();
        Play.LeapRight();
        Assert.True(ScoringManager.instance.isWin);
        // After a win, RestartGame reloads the level for free. Leaving for the map after a leap in
        // the new run then costs a life (31 to 30).
        Assert.Contains("[scene] Level 3 loaded", Play.Run("call Level RestartController.RestartGame"));
        Assert.Equal(31, LivesManager.instance.currentLives);
        Play.LeapRight();
        Play.Run("click Map Button", "wait 4");
        Assert.Equal("World Map", SceneManager.GetActiveScene().name);
        Assert.Equal(30, LivesManager.instance.currentLives);
    }

    [Fact]
    public void TutorialRetryIsFreeAndWithNoLivesRetryGoesToTheMap()
    {
        Play.Start();
        Play.LeapRight();
        Assert.Contains("[scene] Level 1 loaded", Play.Run("click Retry Button"));
        Assert.Equal(32, LivesManager.instance.currentLives);

        // At zero lives, a retry shows the no-lives panel and returns to the map a second later.
        OpenLevel(3, s => s.currentLives = 0);
        Play.Run("click Retry Button");
        Assert.True(LevelUIManager.instance.noLivesPanel.activeSelf);
        Play.Run("wait 1");
        Assert.Equal("World Map", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void WrapLevelJumpComesBackAcrossTheScreenAndItsTutorialRunsOnce()
    {
        OpenLevel(5);
        Assert.True(GameObject.Find("Wrap Tutorial").GetComponent<LevelTutorialObject>().enabled);
        // The wrap leap carries the player past x = -10 while shot off the shape; the win and the
        // coin follow. The cleared firstScreenWrap flag keeps the tutorial object disabled on the
        // next visit.
        Play.LeapRight(0.05f);
        while (PlayerController.instance.shotOffPolygon) Engine.Step(Host.Frame);
        Assert.True(PlayerController.instance.transform.position.x < -10f);
        Play.Run("wait 1");
        Assert.Equal("1/1", LevelUIManager.instance.coinScoreText.text);
        Assert.True(ScoringManager.instance.isWin);
        Assert.False(SaveManager.instance.saveData.firstScreenWrap);
        Play.Run("click Home Button", "wait 4", "call Map Animation LoadLevelAnimEvent.LoadLevelName Level 5", "wait 4");
        Assert.False(GameObject.Find("Wrap Tutorial").GetComponent<LevelTutorialObject>().enabled);
    }

    [Fact]
    public void HintTurnsTheChosenEdgesOnInGoldAndTheyDriveDetection()
    {
        OpenLevel(3);
        PolygonController first = GameObject.Find("Polygon 1").GetComponent<PolygonController>();
        GameObject second = GameObject.Find("Polygon 2");
        // Before the hint, the first polygon does not detect the second. The hint lights the edge
        // child of corner 2 in gold (1, 0.84, 0), and detection succeeds until the highlight is
        // switched off.
        Assert.False(first.DetectNearbyPolygon(second));
        Play.Run("click Hint Button");
        GameObject edge = first.corners[2].transform.GetChild(0).gameObject;
        Assert.True(edge.activeSelf);
        Assert.Equal(new Color(1f, 0.84f, 0f).ToString(), edge.GetComponent<SpriteRenderer>().color.ToString());
        Assert.True(first.DetectNearbyPolygon(second));
        Play.Run("call Level HintPowerUp.DisableHighlightedEdge");
        Assert.False(first.DetectNearbyPolygon(second));
    }

    [Fact]
    public void TimeTextRunsToOneDecimalAndStopsOnAWinWithTimeTrialOff()
    {
        OpenLevel(4);
        Text time = LevelUIManager.instance.scorePanel.GetComponent<UpdateTimeText>().countText;
        // The time text shows TimeTaken to one decimal. After the winning third leap it stops
        // changing while TimeTaken keeps counting, and with time trial off its panel stays hidden.
        Assert.Equal(LevelManager.instance.TimeTaken.ToString("F1"), time.text);
        Play.LeapRight();
        Play.LeapRight();
        Play.LeapRight();
        string stopped = time.text;
        Play.Run("wait 2");
        Assert.Equal(stopped, time.text);
        Assert.NotEqual(stopped, LevelManager.instance.TimeTaken.ToString("F1"));
        Assert.False(LevelUIManager.instance.timeTrialCompletePanel.activeSelf);
    }
}
