/*
 * Sets the main camera's orthographic size to a per-level value on Awake. In the editor it also
 * draws the resulting view as a gizmo and can apply the size live.
 */
using UnityEngine;
/// <summary>
/// Sets the orthographic size of the main camera for this level.
/// </summary>
public class CameraScaler : MonoBehaviour
{
    [Tooltip("Manually set the orthographic size for this level.")]
    public float manualOrthographicSize = 20.0f;
    public bool autoSetSizeCamera = true;

    void Awake()
    {
        SetCameraSize();
    }

    void SetCameraSize()
    {
        if(Camera.main != null)
        {
            Camera.main.orthographicSize = manualOrthographicSize;
        }
    }

    /// <summary>
    /// Renames a root object still carrying the default name, so the scaler is easy to find in the
    /// hierarchy.
    /// </summary>
    void OnDrawGizmos()
    {
        if(transform.parent == null && gameObject.name == "GameObject")
        {
            gameObject.name = "CameraScaler";
        }

        if(Camera.main != null && !Application.isPlaying)
        {
            // Width assumes a 1.25 aspect ratio. For example, size 20 draws a 50 by 40 box.
            float ratio = 1.25f;
            float width = manualOrthographicSize * 2.0f * ratio;
            Gizmos.color = Color.cyan;
            Gizmos.DrawWireCube(Camera.main.transform.position, new Vector3(width, manualOrthographicSize * 2.0f, 0));
            if (autoSetSizeCamera)
            {
                SetCameraSize();
            }
        }
    }
}
