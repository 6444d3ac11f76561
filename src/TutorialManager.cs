/*
 * Holds the tutorial visuals and switches them on and off for other scripts: the hand, the arrow,
 * the dialogue character with its text box, and a background block with a circle mask. The Trigger
 * methods move a piece to a given transform when one is passed and keep its last spot otherwise.
 * Awake hides them all after the singleton setup.
 */
using UnityEngine;
using UnityEngine.UI;
using Sirenix.OdinInspector;

public class TutorialManager : Singleton<TutorialManager>
{
    public bool tutorialEnabled;

    [Header("Tutorial Components")]
    public GameObject handObject;
    public Button handTouchArea;
    public GameObject arrowObject;
    public Transform circleMasking;
    public GameObject backgroundBlockGroup;

    [Header("Dialogue Character")]
    public GameObject dialogueCharacterObject;
    public GameObject characterObject;
    public GameObject boxObject;
    public Text textBox;

    protected override void Awake()
    {
        base.Awake();

        ResetTutorial();
    }

    public void ResetTutorial()
    {
        TriggerHand(false);
        TriggerArrow(false);
        TriggerTheCharacter(false);

        // Also hides the background block; the hand is hidden here a second time, since handOn
        // defaults to false.
        TriggerBackgroundHand(false, null);
    }

    /// <summary>
    /// The text is set even when hiding, so hiding with the default clears the box.
    /// </summary>
    public void TriggerTheCharacter(bool on, string dialogueText = "")
    {
        textBox.text = dialogueText;
        characterObject.SetActive(on);
        boxObject.SetActive(on);
    }

    public void TriggerHand(bool on, Transform newHandLocation = null)
    {
        if(newHandLocation != null)
        {
            handObject.transform.position = newHandLocation.position;
        }

        handObject.SetActive(on);
    }

    public void TriggerArrow(bool on, Transform location = null)
    {
        if(location != null)
        {
            arrowObject.transform.position = location.position;
            arrowObject.transform.rotation = location.rotation;
        }

        arrowObject.SetActive(on);
    }

    /// <summary>
    /// The hand follows handOn, not on, so the block can appear with or without the hand; hand and
    /// mask move together to the new location.
    /// </summary>
    public void TriggerBackgroundHand(bool on, Transform newMaskingLocation = null, bool handOn = false)
    {
        handObject.SetActive(handOn);

        backgroundBlockGroup.SetActive(on);

        if (newMaskingLocation != null)
        {
            handObject.transform.position = newMaskingLocation.position;
            circleMasking.transform.position = newMaskingLocation.position;
        }
    }
}
