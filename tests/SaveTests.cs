/*
 * Checks that save data survives a quit and a restart without a fresh save. It also checks that an
 * unreadable save file is copied to a backup, reported as an error and replaced by the default
 * values.
 */
using System.IO;
using Xunit;

public class SaveTests
{
    [Fact]
    public void NewSaveIsKeptOverQuitAndACorruptFileIsReplacedByAFreshOne()
    {
        Play.Start();
        Assert.Equal(200, SaveManager.instance.saveData.currency.collectables);
        Assert.Equal(32, SaveManager.instance.saveData.currentLives);

        LivesManager.instance.ChangeCurrentLives(-2);
        Play.Run("quit");
        Play.Start(fresh: false);
        Assert.Equal(30, SaveManager.instance.saveData.currentLives);

        Play.Run("quit");
        File.WriteAllText(Play.SaveFile, "not a save");
        string output = Play.Start(fresh: false);
        Assert.True(output.Contains("Error: Failed to load correctly"), output);
        Assert.Equal("not a save", File.ReadAllText(Play.SaveFile + ".bak"));
        // After the corrupt file is replaced, lives and currency return to the defaults of 32 and
        // 200 seen at the first start.
        Assert.Equal(32, SaveManager.instance.saveData.currentLives);
        Assert.Equal(200, SaveManager.instance.saveData.currency.collectables);
    }
}
