/*
 * Turns the screen-wrap tutorial (this object's LevelTutorialObject) on for the first wrap-mode
 * level played and off after that, hiding the pause button while it runs. EndScreenWrap saves that
 * the first wrap is done, so later wrap levels take the off path.
 */
using UnityEngine;
using UnityEngine.UI;
using DoozyUI;

public class ScreenWrapTutorial : MonoBehaviour
{
    public void SetupWrapMode()
    {
        // Outside play mode or in non-wrap levels the tutorial component is left as it is.
        if(!Application.isPlaying || !LevelManager.instance.WrapMode)
        {
            return;
        }

        if (SaveManager.instance.saveData.firstScreenWrap && LevelManager.instance.WrapMode)
        {
            LevelUIManager.instance.pauseButton.gameObject.SetActive(false);
            GetComponent<LevelTutorialObject>().enabled = true;
        }

        if (!SaveManager.instance.saveData.firstScreenWrap)
        {
            GetComponent<LevelTutorialObject>().enabled = false;
        }
    }

    public void EndScreenWrap()
    {
        SaveManager.instance.saveData.firstScreenWrap = false;
        SaveManager.instance.Save();
    }
}
