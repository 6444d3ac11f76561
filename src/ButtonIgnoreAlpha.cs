/*
 * Sets this object's Image so that clicks register only on pixels whose alpha reaches
 * alphaThreshold.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonIgnoreAlpha : MonoBehaviour
{
    [Tooltip("If the alpha is below this value the click will hit whatever is behind it instead")]
    public float alphaThreshold = 0.1f;

    void Start()
    {
        GetComponent<Image>().alphaHitTestMinimumThreshold = alphaThreshold;
    }
}
