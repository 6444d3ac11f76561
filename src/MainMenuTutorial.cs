/*
 * Shows a hint hand on the main menu after the player stays idle for delayWait seconds while on is
 * true. Clicking any registered button restarts the wait and hides the hand; tapping the hand's
 * touch area hides it and presses the play button.
 */
using UnityEngine;
using UnityEngine.UI;
using Sirenix.OdinInspector;

public class MainMenuTutorial : MonoBehaviour
{
    public bool on;
    public Transform handLocation;

    [Tooltip("Buttons to detect and turn off hand tutorial.")]
    public Button[] buttonsToRegister;

    public DoozyUI.UIButton playButton;

    float timeCount;

    [Tooltip("How much should we wait for player to show the hand tutorial.")]
    public float delayWait = 10;

    private void Start()
    {
        for(int i = 0; i < buttonsToRegister.Length; i++)
        {
            buttonsToRegister[i].onClick.AddListener(ResetTutorial);
        }

        TutorialManager.instance.handTouchArea.onClick.AddListener(PlayGame);

        if (!SaveManager.instance.saveData.firstTimeOpen)
        {
            // Returning players wait 20 seconds, overriding the inspector value.
            delayWait = 20;
        }
    }

    void Update()
    {
        if (on)
        {
            timeCount += Time.deltaTime;

            if (timeCount > delayWait)
            {
                // Called every frame once the wait has passed, until a click resets the timer.
                TutorialManager.instance.TriggerHand(true, handLocation);
            }
        }
        else
        {
            // While off, the timer stays at zero and the hand is hidden every frame.
            ResetTutorial();
        }
    }

    void ResetTutorial()
    {
        timeCount = 0;
        TutorialManager.instance.TriggerHand(false);
    }

    void PlayGame()
    {
        ResetTutorial();
        playButton.OnClick.Invoke();
    }
}
