/*
 * Sends startup to the tutorial scene on first open and otherwise to the world map, both by scene
 * name.
 */
using UnityEngine.SceneManagement;
using UnityEngine;

public class LoadWorldMap : MonoBehaviour
{
    public string WorldMapSceneName;
    public string TutorialSceneName;

    public void Start()
    {
        if (SaveManager.instance.saveData.firstTimeOpen)
        {
            SceneManager.LoadScene(TutorialSceneName);
        }
        else
        {
            SceneManager.LoadScene(WorldMapSceneName);
        }
    }
}
