/*
 * Holds a reference to a panel object; its Start does nothing.
 */
using UnityEngine;

public class ActivateTrialCompletePanel : MonoBehaviour
{
    public GameObject trialCompletPanel;

    private void Start()
    {
    }
}
