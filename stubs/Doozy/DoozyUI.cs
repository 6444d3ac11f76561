// Stand-in for DoozyUI: a UI element that shows its object, and a UI button with its click event.
using UnityEngine;
using UnityEngine.Events;

namespace DoozyUI
{
    public class UIElement : MonoBehaviour
    {
        public void Show(bool instantAction) { gameObject.SetActive(true); }
    }

    public class UIButton : MonoBehaviour
    {
        public UnityEvent OnClick = new UnityEvent();
    }
}
