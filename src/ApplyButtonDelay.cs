/*
 * Postpones a button's click handlers by Delay seconds: Awake moves the existing onClick event
 * aside and gives the button a fresh event whose one listener starts the delayed call.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class ApplyButtonDelay : MonoBehaviour
{
    public Button TargetButton;
    private UnityEngine.Events.UnityEvent _originalEvent;
    public float Delay = 0.2f;

    private void Awake()
    {
        _originalEvent = TargetButton.onClick;
        TargetButton.onClick = new Button.ButtonClickedEvent();
        TargetButton.onClick.AddListener(OnClick);
    }

    private void OnClick()
    {
        // Each click starts its own coroutine, so rapid clicks each fire the saved handlers once,
        // each after its own delay.
        StartCoroutine(WaitThenClick());
    }

    IEnumerator WaitThenClick()
    {
        yield return new WaitForSeconds(Delay);
        _originalEvent.Invoke();
    }
}
