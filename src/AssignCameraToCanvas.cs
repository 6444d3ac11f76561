/*
 * Makes this object's Canvas render through the main camera at the given plane distance, from
 * Start in play and from OnDrawGizmos in the editor.
 */
using UnityEngine;

public class AssignCameraToCanvas : MonoBehaviour
{
    Canvas canvas;
    public float distance = 100;

    void Start()
    {
        AssignCamera();
    }

    void AssignCamera()
    {
        // A cached canvas means setup already ran, so it happens only once.
        if (canvas == null)
        {
            canvas = GetComponent<Canvas>();
            canvas.worldCamera = Camera.main;
            canvas.planeDistance = distance;
        }
    }

    private void OnDrawGizmos()
    {
        AssignCamera();
    }
}
