using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The world map's panel that confirms the picked level; its play button starts that level.
/// </summary>
public class WorldConfirmPanel : MonoBehaviour
{
    private static WorldConfirmPanel _current;

    public GameObject panel;
    public Text levelText;

    private Level _level;

    private void Awake()
    {
        _current = this;
    }

    public static void AssignConfirmPanel(Level level)
    {
        _current._level = level;
        _current.levelText.text = "Level " + level.levelNum;
        _current.panel.SetActive(true);
    }

    /// <summary>
    /// Starts the level as LevelManager.LoadNextLevel does, logging it for the ad tracker.
    /// </summary>
    public void PlayLevel()
    {
        AdBehaviorTracker.LogLevelStarted();
        LoadingManager.LoadScene(_level.levelName);
    }
}
