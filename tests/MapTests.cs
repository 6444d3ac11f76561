/*
 * Checks the world map built from save data. It covers button numbers and stars, which levels are
 * open, where the map player stands, and world unlocking by stars with its page scroll. It also
 * covers the confirm panel, the loading-screen path into a level, a click at zero lives, scene
 * loads from animation events, and the debug commands that rebuild the map.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MapTests
{
    /// <summary>
    /// Buttons are flattened across worlds in order, so level n is element n - 1; for example,
    /// Button(9) is the first button of the second world.
    /// </summary>
    static WorldMapButton Button(int levelNum)
    {
        return WorldManager.instance.worldElements.SelectMany(w => w.levelButtons).ElementAt(levelNum - 1);
    }

    [Fact]
    public void MapShowsNumbersStarsAndOnlyTheNextLevelOpenWithThePlayerOnIt()
    {
        // Badges 4, 2, 3 and 1 show 3, 2, 2 and 1 stars. Four cleared levels open levels 1 to 5,
        // and the map player stands on level 5's square.
        Play.StartWith(s => { s.firstTimeOpen = false; s.levelStars[0] = 4; s.levelStars[1] = 2; s.levelStars[2] = 3; s.levelStars[3] = 1; });
        Assert.Equal("World Map", SceneManager.GetActiveScene().name);
        Assert.Equal(Enumerable.Range(1, 16).Select(i => i.ToString()), Enumerable.Range(1, 16).Select(i => Button(i).levelNumText.text));
        Assert.Equal(new[] { 3, 2, 2, 1, 0 }, Enumerable.Range(1, 5).Select(i => Button(i).stars.Count(s => s.activeSelf)));
        Assert.Equal(Enumerable.Range(1, 16).Select(i => i <= 5), Enumerable.Range(1, 16).Select(i => Button(i).button.interactable));
        Assert.Equal(0, WorldManager.instance.currentPage);
        Assert.Equal(Button(5).square.transform.position, MapPlayerController.instance.transform.position);
        // Paging to the second world shows the warning "10", which is the 18 stars that world
        // needs minus the 3 + 2 + 2 + 1 = 8 already earned.
        Play.Run("call Scroll WorldScrollController.NextScreen", "wait 0.1");
        Assert.Equal("10", WorldManager.instance.worldLockedWarning.text);
        Assert.True(WorldManager.instance.worldLockedWarning.gameObject.activeInHierarchy);
    }

    [Fact]
    public void SecondWorldOpensAtEighteenStarsAndItsPageScrollsIn()
    {
        // Six badge-4 levels give 18 stars and two badge-1 levels add 2, so the second world
        // opens. Within 1.5 seconds the map scrolls to page 1 and logs the unlock, with only level
        // 9 open there.
        string output = Play.StartWith(s => { s.firstTimeOpen = false; for (int i = 0; i < 8; i++) s.levelStars[i] = i < 6 ? 4 : 1; });
        Assert.True(WorldManager.instance.worldElements[1].worldUnlocked);
        Assert.Equal(0, WorldManager.instance.currentPage);
        output += Play.Run("wait 1.5");
        Assert.Equal(1, WorldManager.instance.currentPage);
        Assert.Contains("World:Unlocked:World2", output);
        Assert.True(Button(9).button.interactable);
        Assert.False(Button(10).button.interactable);
        Assert.False(WorldManager.instance.worldLockedWarning.gameObject.activeSelf);
    }

    [Fact]
    public void LockedSecondWorldScrollsInWithTheStarsStillNeeded()
    {
        // Eight badge-1 levels give just 8 stars, so the second world stays locked; the map still
        // scrolls to it, and the warning shows the 10 stars missing.
        Play.StartWith(s => { s.firstTimeOpen = false; for (int i = 0; i < 8; i++) s.levelStars[i] = 1; });
        Play.Run("wait 1.5");
        Assert.Equal(1, WorldManager.instance.currentPage);
        Assert.False(WorldManager.instance.worldElements[1].worldUnlocked);
        Assert.Equal("10", WorldManager.instance.worldLockedWarning.text);
        Assert.False(Button(9).button.interactable);
    }

    [Fact]
    public void PickingALevelShowsTheConfirmPanelAndPlayLoadsItThroughTheLoadingScreen()
    {
        Play.StartWith(s => { s.firstTimeOpen = false; s.levelStars[0] = 4; s.levelStars[1] = 4; });
        // Two cleared levels open only up to level 3, so Button 4 refuses the click while Button 3
        // opens the confirm panel.
        Assert.Contains("not interactable", Play.Try("click Level Button 4"));
        Play.Run("click Level Button 3");
        Assert.Equal("Level 3", GameObject.Find("Confirm Level Text").GetComponent<UnityEngine.UI.Text>().text);
        // Play first activates the Loading Screen. Its shapes then move into the level scene and
        // keep animating there, and three seconds later they are gone and only one scene remains.
        string output = Play.Run("click Play Level Button", "wait 0.3");
        Assert.Equal("Loading Screen", SceneManager.GetActiveScene().name);
        Vector3 shape = GameObject.Find("Loading Shape 4").transform.localPosition;
        output += Play.Run("wait 1");
        Assert.Equal("Level 3", SceneManager.GetActiveScene().name);
        Assert.NotEqual(shape, GameObject.Find("Loading Shape 4").transform.localPosition);
        Assert.Equal(SceneManager.GetActiveScene(), GameObject.Find("Loading Shape 4").scene);
        output += Play.Run("wait 3");
        Assert.Null(GameObject.Find("Loading Shape 4"));
        Assert.Equal(1, SceneManager.sceneCount);
        Assert.Contains("[scene] Loading Screen loaded", output);
    }

    [Fact]
    public void WithNoLivesALevelButtonOnlyPlaysTheCrumbleSound()
    {
        Play.StartWith(s => { s.firstTimeOpen = false; s.currentLives = 0; });
        GameObject button = GameObject.Find("Level Button 1");
        // Toggling the button makes Unity run its OnDisable and OnEnable again before the click.
        button.SetActive(false);
        button.SetActive(true);
        string output = Play.Run("click Close Window Button", "click Level Button 1");
        // The watch window is closed first; at zero lives, the level click then plays the crumble
        // sound exactly once and leaves the confirm panel shut.
        Assert.Single(output.Split("[sound] cramble").Skip(1));
        Assert.False(GameObject.Find("Confirm").GetComponent<WorldConfirmPanel>().panel.activeSelf);
    }

    [Fact]
    public void AnimationEventsLoadScenesByIndexAndName()
    {
        Play.StartWith(s => s.firstTimeOpen = false);
        Play.Run("call Map Animation LoadLevelAnimEvent.LoadLevelName Level 1", "wait 4");
        Assert.Equal("Level 1", SceneManager.GetActiveScene().name);
        Play.Run("click Map Button", "wait 4");
        // Build index 4 is expected to be Level 2, the same scene that a load by name would reach.
        Play.Run("call Map Animation LoadLevelAnimEvent.LoadLevelIndex 4", "wait 4");
        Assert.Equal("Level 2", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void DebugButtonsRebuildTheMap()
    {
        Play.StartWith(s => s.firstTimeOpen = false);
        // Each debug command rebuilds the buttons. UnlockNextLevel opens level 2 only,
        // UnlockAllLevels opens all 16 with three stars, and LockAllLevels shuts them again.
        // Removing and re-adding a world numbers the new world's buttons from 9.
        Play.Run("call World Manager WorldManager.UnlockNextLevel");
        Assert.True(Button(2).button.interactable);
        Assert.False(Button(3).button.interactable);
        Play.Run("call World Manager WorldManager.UnlockAllLevels");
        Assert.True(Button(16).button.interactable);
        Assert.Equal(3, Button(16).stars.Count(s => s.activeSelf));
        Play.Run("call World Manager WorldManager.LockAllLevels");
        Assert.False(Button(2).button.interactable);
        Play.Run("call World Manager WorldManager.RemoveWorld");
        Assert.Single(WorldManager.instance.worldElements);
        Play.Run("call World Manager WorldManager.AddWorld");
        Assert.Equal(2, WorldManager.instance.worldElements.Count);
        Assert.Equal("9", WorldManager.instance.worldElements[1].levelButtons[0].levelNumText.text);
        Play.Run("call World Manager WorldManager.ApplyFont");
        Assert.Same(WorldManager.instance.numberFont, Button(9).levelNumText.font);
    }
}
