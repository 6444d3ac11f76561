/*
 * Each time the object is enabled, writes the time trial manager's current level time into the
 * Text component on the same object.
 */
using UnityEngine;
using UnityEngine.UI;

public class InitTimeTrialComplete : MonoBehaviour
{
    Text text;
    private void OnEnable() {
        text = GetComponent<Text>();
        SetWinText(TimeTrialManager.instance.finalBadgeSituation);
    }

    public void SetWinText(int badgeSituation) {
        text.text = "Your time: " + TimeTrialManager.instance.CurrentLevelTime.ToString(); 
    }
}
