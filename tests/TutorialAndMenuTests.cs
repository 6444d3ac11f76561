/*
 * Drives the game through scripted taps, waits and clicks, then asserts on scene objects, manager
 * state and console output. The tests cover the gameplay tutorial, the first and later map
 * openings, the level-three overlay, credits scrolling, sharing, disabled purchases and small
 * setup components. Each test begins with Play.Start or Play.StartWith, so it starts from a known
 * save. Many timings are cumulative sums of consecutive waits.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TutorialAndMenuTests
{
    /// <summary>
    /// Unity's GameObject.Find returns only active objects, so this reports false both for missing
    /// objects and for inactive ones.
    /// </summary>
    static bool Active(string name) { return GameObject.Find(name) != null; }

    [Fact]
    public void LevelTutorialHoldsTheJumpUntilItsApproachThenSlowsDarkensShowsAndFreesThePlayer()
    {
        Play.Start();
        // A tap in the first 0.2 seconds must not count as a jump, because jumping is held back
        // until the tutorial's approach.
        Play.Run("tap", "wait 0.2");
        Assert.Equal(0, ScoringManager.instance.jumpCount);
        PlayerController player = PlayerController.instance;
        while (!player.canJump) Engine.Step(Host.Frame);
        Vector3 before = player.transform.position;
        Play.Run("wait 0.5");
        // With slowed motion the player moves about one unit in 0.5 seconds, compared to one
        // decimal place.
        Assert.Equal(1f, Vector3.Distance(before, player.transform.position), 1);
        Assert.Equal(0.5f, LevelBackgroundController.instance.BGDarkener.color.a);
        Assert.Equal("Tap to leap to the next shape!", TutorialManager.instance.textBox.text);
        Assert.True(Active("Character") && Active("Hand"));
        // The first leap brings up the arrow. The second leap clears the arrow and character and
        // resets the darkener's alpha to 0.
        Play.LeapRight(0.5f);
        Assert.True(Active("Arrow"));
        Play.LeapRight(0.5f);
        Assert.False(Active("Arrow") || Active("Character"));
        Assert.Equal(0f, LevelBackgroundController.instance.BGDarkener.color.a);
        Play.Run("wait 0.2");
        Assert.True(player.canJump);
        // Once the tutorial has ended, a leap with edge 0 must leave the player dead.
        Play.LeapRight(0.5f, edge: 0);
        Assert.True(player.isDead);
    }

    [Fact]
    public void FirstMapOpenHidesObjectsAndTheIdleHandPlays()
    {
        Play.Start();
        Play.Run("click Map Button", "wait 4");
        Assert.False(Active("Credits Button") || Active("Share Button") || Active("Buy Coins Button"));
        // On the first open the hand is still hidden after 9.5 seconds in total (4 plus 5.5), and
        // it appears by 11 seconds.
        Play.Run("wait 5.5");
        Assert.False(Active("Hand"));
        Play.Run("wait 1.5");
        Assert.True(Active("Hand"));
        Play.Run("click Hand Touch Area");
        Assert.Equal("Level 1", GameObject.Find("Confirm Level Text").GetComponent<Text>().text);

        // A returning player sees the hidden buttons again. The hand is absent at 15 seconds and
        // present by 21 seconds.
        Play.StartWith(s => s.firstTimeOpen = false);
        Assert.True(Active("Credits Button"));
        Play.Run("wait 15");
        Assert.False(Active("Hand"));
        Play.Run("wait 6");
        Assert.True(Active("Hand"));
    }

    [Fact]
    public void AtLevelThreeTheOverlayShowsAfterItsDelayAndItsTapPressesLevelThree()
    {
        // Four stars on each of the first two levels makes level 3 the next level. The overlay is
        // absent at first and shown after 0.5 seconds.
        Play.StartWith(s => { s.firstTimeOpen = false; s.levelStars[0] = 4; s.levelStars[1] = 4; });
        Assert.False(Active("Tutorial Overlay"));
        Play.Run("wait 0.5");
        Assert.True(Active("Tutorial Overlay"));
        Assert.Equal("Tap here to play the next level!", TutorialManager.instance.textBox.text);
        Play.Run("click Hand Touch Area");
        Assert.False(Active("Tutorial Overlay"));
        Assert.Equal("Level 3", GameObject.Find("Confirm Level Text").GetComponent<Text>().text);
    }

    [Fact]
    public void CreditsScrollToTheEndAndFinishTwoSecondsLaterUnlessHeld()
    {
        Play.StartWith(s => s.firstTimeOpen = false);
        Play.Run("click Credits Button", "wait 1");
        Credits credits = GameObject.Find("Credits Panel").GetComponent<Credits>();
        Assert.StartsWith("Credits", credits.textUI.text);
        // With scrolling turned off, the content position must stay unchanged for a full second.
        Play.Run("call Credits Panel Credits.changeScrollActive False");
        float held = credits.ContentTransform.anchoredPosition.y;
        Play.Run("wait 1");
        Assert.Equal(held, credits.ContentTransform.anchoredPosition.y);
        // Once scrolling resumes, the panel is still open after 3.5 seconds and closed 2 seconds
        // later.
        Play.Run("call Credits Panel Credits.changeScrollActive True", "wait 3.5");
        Assert.True(Active("Credits Panel"));
        Play.Run("wait 2");
        Assert.False(Active("Credits Panel"));
    }

    [Fact]
    public void ShareHandsTheTextAndStoreLinkToTheShareSheetAndPurchasesStayDisabled()
    {
        Play.StartWith(s => s.firstTimeOpen = false);
        string output = Play.Run("click Share Button", "click Buy Coins Button", "click Restore Purchases Button");
        Assert.Contains("subject \"I'm playing ", output);
        Assert.Contains("text \"https://play.google.com/store/apps/details?id=" + Application.identifier, output);
        // Splitting on the warning and subtracting one counts its occurrences: one each for the
        // coin and restore buttons, none for sharing.
        Assert.Equal(2, output.Split("Warning: IAP has been disabled for now.").Length - 1);
        // Loads level 3 directly. The three leaps finish it, so the share subject switches to the
        // completion message.
        Play.Run("call Map Animation LoadLevelAnimEvent.LoadLevelName Level 3", "wait 4");
        Play.LeapRight();
        Play.LeapRight();
        Play.LeapRight(1.5f);
        Assert.Contains("subject \"I completed level 3 in ", Play.Run("click Share Button"));
    }

    [Fact]
    public void HelperComponentsSetTheirValuesAndTheDelayedButtonWaits()
    {
        Play.StartWith(s => s.firstTimeOpen = false);
        Assert.Equal(0.1f, GameObject.Find("Level Button 1").GetComponent<Image>().alphaHitTestMinimumThreshold);
        Play.Run("call Map Animation LoadLevelAnimEvent.LoadLevelName Level 3", "wait 4");
        Assert.Equal(10f, Camera.main.orthographicSize);
        Assert.Same(Camera.main, GameObject.Find("Canvas").GetComponent<Canvas>().worldCamera);
        Assert.Equal(10f, GameObject.Find("Canvas").GetComponent<Canvas>().planeDistance);
        TrailRenderer trail = PlayerController.instance.GetComponent<TrailRenderer>();
        Assert.Equal(20, trail.sortingOrder);
        Assert.Equal("Gameplay", trail.sortingLayerName);
        Assert.Single(Object.FindObjectsOfType<AudioListener>());
        Assert.Null(Camera.main.GetComponent<AudioListener>());
        Play.LeapRight();
        Play.LeapRight();
        Play.LeapRight(1.5f);
        // The next-level message is expected only after a short delay, not on the click itself.
        Assert.DoesNotContain("Next level is loading", Play.Run("click Next Level Button"));
        Assert.Contains("Next level is loading", Play.Run("wait 0.2"));
    }
}
