/*
 * Each frame, turns the time panel back on whenever it is inactive during a time trial.
 */
using UnityEngine;

public class SetTimePanel : MonoBehaviour
{
    public GameObject timePanel;

    void Update()
    {
        if (!timePanel.activeSelf && TimeTrialManager.instance.IsTimeTrial) {
            timePanel.SetActive(true);
        }
    }
}
