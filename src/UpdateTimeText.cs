using UnityEngine;
using UnityEngine.UI;

public class UpdateTimeText : MonoBehaviour
{
    public Text countText;

    // Update is called once per frame
    void Update()
    {
        // Once isWin is set, the text keeps the last value shown, freezing the time with one
        // decimal.
        if (!ScoringManager.instance.isWin)
        countText.text = LevelManager.instance.TimeTaken.ToString("F1");
    }
}
