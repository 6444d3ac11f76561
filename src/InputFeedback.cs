/*
 * On each left click or tap, spawns the feedback prefab as a child of this object at the pointer's
 * world position and names it Tap Feedback.
 */
using UnityEngine;

public class InputFeedback : MonoBehaviour
{
    public GameObject feedbackParticlePrefab;

    void Update()
    {
        if (Input.GetMouseButtonDown(0) && feedbackParticlePrefab != null)
        {
            GameObject feedback = Instantiate(feedbackParticlePrefab, transform);
            feedback.name = "Tap Feedback";
            feedback.transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        }
    }
}
