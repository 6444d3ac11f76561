using UnityEngine;

/// <summary>
/// Custom sorting order for a Trail Renderer.
/// </summary>
public class CustomSortingOrder : MonoBehaviour
{
    /// <summary>
    /// Applied in Start and again by ResetingTrail, so inspector edits take effect only at those
    /// calls.
    /// </summary>
    public int sortingOrder = 20; // The default sorting order for the trail
    public string sortingName = "Gameplay"; // The default sorting layer for the trail

    // Start is called before the first frame update
    void Start()
    {
        // Set the sorting order and sorting layer of the trail
        GetComponent<TrailRenderer>().sortingOrder = sortingOrder;
        GetComponent<TrailRenderer>().sortingLayerName = sortingName;
    }

    // Resets the sorting order and sorting layer of the trail
    public void ResetingTrail()
    {
        // Set the sorting order and sorting layer of the trail
        GetComponent<TrailRenderer>().sortingOrder = sortingOrder;
        GetComponent<TrailRenderer>().sortingLayerName = sortingName;
    }
}
