/*
 * Checks that loading a level sets itself up from its world's data and its own flags. The first
 * test loads Level 9 through the map's animation event and compares UI texts, the overlay colour,
 * the background and gem sprites, the player's palette texture, wrap state, music pitch and the
 * life counter against worlds[1]. The second test checks that wrap mode is on in Level 5, off in
 * Level 6, and on again only after the debug flag is set and SetupLevel is rerun.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class LevelSetupTests
{
    [Fact]
    public void LevelTakesItsTextsColoursGemSpritesLivesAndPitchFromItsWorld()
    {
        Play.StartWith(s => s.firstTimeOpen = false);
        Play.Run("call Map Animation LoadLevelAnimEvent.LoadLevelName Level 9", "wait 1.5");
        // Level 9 is expected to belong to the second world, so its reference data is taken from
        // index 1.
        WorldClass world = Scenes.worldData.worlds[1];
        Assert.Equal("Level 9", SceneManager.GetActiveScene().name);
        Assert.Equal("Level 9", LevelUIManager.instance.currentLevelText.text);
        Assert.Equal("0/2", LevelUIManager.instance.coinScoreText.text);
        Assert.Equal("0/3", LevelUIManager.instance.jumpScoreText.text);
        Color overlay = LevelBackgroundController.instance.BGOverlayColor.color;
        // The overlay's alpha is dropped before the comparison, so only its RGB channels have to
        // equal the world's main colour.
        Assert.Equal(world.mainColor.ToString(), new Color(overlay.r, overlay.g, overlay.b).ToString());
        Assert.Same(world.levelBackground, LevelBackgroundController.instance.BGSprite.sprite);
        Assert.Same(world.gemIcon, GameObject.Find("Gem").GetComponent<GemGoal>().spriteRenderer.sprite);
        var swapped = (Texture2D)PlayerController.instance.GetComponent<SpriteRenderer>().propertyBlock.textures["_MainTex"];
        // The palette texture on the player's property block must hold the main, middle and
        // contrast colours followed by a fixed dark grey, in that order.
        Assert.Equal(new[] { world.mainColor, world.middleColor, world.contrastColor, new Color(0.2f, 0.2f, 0.2f) }, swapped.GetPixels());
        Assert.False(LevelManager.instance.WrapMode);
        Assert.False(LevelManager.instance.screenWrapController.activeSelf);
        Assert.Equal(0.65f, AudioManager.instance.musicSource.pitch, 3);
        Assert.True(LevelUIManager.instance.lifeCountElement.gameObject.activeSelf);
        Assert.Equal("32", LevelUIManager.instance.lifeCountText.text);
    }

    [Fact]
    public void WrapModeIsOnOnlyInTheWrapLevelOrWhenDebugged()
    {
        Play.StartWith(s => s.firstTimeOpen = false);
        Play.Run("call Map Animation LoadLevelAnimEvent.LoadLevelName Level 5", "wait 4");
        Assert.True(LevelManager.instance.WrapMode);
        Assert.True(LevelManager.instance.screenWrapController.activeSelf);
        Assert.False(LevelUIManager.instance.pauseButton.gameObject.activeSelf);
        Play.Run("call Level LevelManager.ReturnToWorldMap", "wait 4");
        Assert.Equal(1f, AudioManager.instance.musicSource.pitch);
        Play.Run("call Map Animation LoadLevelAnimEvent.LoadLevelName Level 6", "wait 4");
        SceneManager.LoadScene("Level 6");
        Play.Run("wait 0.7");
        Assert.False(LevelManager.instance.WrapMode);
        // Setting the debug flag alone changes nothing here; SetupLevel has to run again before
        // wrap mode and the wrap controller switch on.
        LevelManager.instance.debugWrapMode = true;
        Play.Run("call Level LevelManager.SetupLevel");
        Assert.True(LevelManager.instance.WrapMode);
        Assert.True(LevelManager.instance.screenWrapController.activeSelf);
    }
}
