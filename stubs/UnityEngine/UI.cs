// Stand-in for UnityEngine.UI: texts, images, buttons, scroll views and the canvas scaler, as plain
// holders; a button's click runs its onClick listeners while it is interactable.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
        public Font font;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float alphaHitTestMinimumThreshold;
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class CanvasScaler : Behaviour
    {
        public Vector2 referenceResolution = new Vector2(800, 600);
    }

    /// <summary>
    /// The vertical position follows the content: 1 with the content at the top (anchored y 0), 0
    /// once it has moved up by its height less the view's height.
    /// </summary>
    public class ScrollRect : Behaviour
    {
        public RectTransform content;
        public RectTransform viewport;

        public float verticalNormalizedPosition
        {
            get
            {
                float range = content.sizeDelta.y - (viewport != null ? viewport.sizeDelta.y : 0f);
                return range <= 0 ? 0f : Mathf.Clamp01(1f - content.anchoredPosition.y / range);
            }
        }

        public void StopMovement() { }
    }
}
