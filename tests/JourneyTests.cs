/*
 * Drives a fresh install from first launch through to a later restart. The tutorial level opens
 * first, and finishing it leads through the loading screen to Level 2. Finishing Level 2 lands on
 * the world map, and a non-fresh start after quitting reopens the map directly.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class JourneyTests
{
    [Fact]
    public void FirstOpenPlaysTheTutorialThenLevelTwoThenTheMapOpensOnEveryStart()
    {
        Play.Start();
        Assert.Equal("Level 1", SceneManager.GetActiveScene().name);
        Play.LeapRight();
        Play.LeapRight();
        Play.LeapRight();
        Play.LeapRight(2f);
        Assert.Contains("Level 1 Completed!", LevelUIManager.instance.levelCompletedText.text);
        string next = Play.Run("click Next Level Button", "wait 4");
        Assert.Contains("[scene] Loading Screen loaded", next);
        Assert.Equal("Level 2", SceneManager.GetActiveScene().name);
        Assert.Equal("Level 2", LevelUIManager.instance.currentLevelText.text);
        Play.LeapRight();
        Play.LeapRight();
        Play.LeapRight(2f);
        Play.Run("click Next Level Button", "wait 4");
        Assert.Equal("World Map", SceneManager.GetActiveScene().name);
        Play.Run("quit");
        // fresh: false keeps the save written during this run instead of starting clean, which is
        // why start-up goes to the map and not to Level 1.
        Play.Start(fresh: false);
        Assert.Equal("World Map", SceneManager.GetActiveScene().name);
    }
}
