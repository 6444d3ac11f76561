/*
 * Shows a world-map overlay tutorial after a delay: a background block with a circle mask over
 * handLocation, an optional hand and an optional character line. Tapping the shared hand touch
 * area closes the overlay and passes the tap on by invoking deactivateButton's onClick.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Sirenix.OdinInspector;

public class WorldMapTutorial : SerializedMonoBehaviour
{
    [SerializeField, Multiline(3), HideLabel, SuffixLabel("Description", Overlay = true)] private string description;

    public bool useManualButton;
    [EnableIf("useManualButton")]
    public Button deactivateButton;

    public bool useCharacter;
    [ShowIf("useCharacter", true)]
    public string characterText;

    public bool useHand;
    public Transform handLocation;

    public float delay;

    private void Start()
    {
        // Each WorldMapTutorial in the scene adds its own listener, so one tap closes all of them.
        TutorialManager.instance.handTouchArea.onClick.AddListener(DeactivateBlockOverlay);
    }

    public void ActivateOverlayTutorial()
    {
        // Each call starts another delayed activation.
        StartCoroutine(ActivateDelay());
    }

    IEnumerator ActivateDelay()
    {
        yield return new WaitForSeconds(delay);
        TutorialManager.instance.TriggerBackgroundHand(true, handLocation, useHand);
        TutorialManager.instance.TriggerTheCharacter(useCharacter, characterText);
    }

    public void DeactivateBlockOverlay()
    {
        // With no deactivateButton, the tap only closes the overlay.
        if(deactivateButton != null)
        {
            deactivateButton.onClick.Invoke();
        }

        TutorialManager.instance.TriggerBackgroundHand(false, handLocation);
        TutorialManager.instance.TriggerTheCharacter(false, characterText);
    }
}
