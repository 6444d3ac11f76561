/*
 * Shows the credits text and scrolls it upward automatically. When the scroll view reaches the
 * bottom, it waits HideDelay seconds and then fires OnCreditsFinish if the view is still at the
 * bottom.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class Credits : MonoBehaviour
{
    [Tooltip("The text file containing all credits")]
    public TextAsset creditsTextFile;
    [Tooltip("Text UI Object")]
    public Text textUI;
    public ScrollRect CreditsScrollbar;
    public UnityEvent OnCreditsFinish;
    public RectTransform ContentTransform;
    [Tooltip("The speed at which credits will automatically scroll")]
    public float autoScrollSpeed = 50f;
    private bool _autoScrollActive = true;
    public float HideDelay = 2f;
    private bool _panelHidden;

    public void OnDisplay()
    {
        // Resets the text and scroll position so the credits restart from the top each time they
        // are shown.
        textUI.text = creditsTextFile.text;
        CreditsScrollbar.StopMovement();
        _panelHidden = false;
        ContentTransform.anchoredPosition = new Vector2(0f, 0f);
    }

    void Update()
    {
        if (_panelHidden)
        {
            return;
        }
        if (_autoScrollActive)
        {
            // A normalized position of 0 means the bottom of the content.
            if (CreditsScrollbar.verticalNormalizedPosition <= 0f)
            {
                StartCoroutine(HidePanelDelay());
                // Stops Update from starting another coroutine during the wait.
                _panelHidden = true;
                return;
            }
            ContentTransform.anchoredPosition = new Vector2(0f, ContentTransform.anchoredPosition.y + Time.deltaTime * autoScrollSpeed);
        }
    }

    /// <summary>
    /// Lets UI events pause or resume auto scrolling.
    /// </summary>
    public void changeScrollActive(bool active)
    {
        _autoScrollActive = active;
    }

    private IEnumerator HidePanelDelay()
    {
        yield return new WaitForSeconds(HideDelay);
        _panelHidden = false;
        if (CreditsScrollbar.verticalNormalizedPosition <= 0f)
        {
            OnCreditsFinish.Invoke();
        }
    }
}
