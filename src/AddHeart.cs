using UnityEngine;
using UnityEngine.UI;

public class AddHeart : MonoBehaviour
{
    public Text heartNum;

    /// <summary>
    /// Shows the saved life count, falling back to the level UI's heart text when none is set.
    /// </summary>
    private void Awake()
    {
        if(heartNum == null)
        {
            heartNum = LevelUIManager.instance.heartNum;
        }

        heartNum.text = SaveManager.instance.saveData.currentLives.ToString();
    }

    public void AddLives(int amount)
    {
        LivesManager.instance.ChangeCurrentLives(amount);
        heartNum.text = LivesManager.instance.currentLives.ToString();
    }

    public void AddHeartWithAD()
    {
        if(Heyzap.HZVideoAd.IsAvailable())
        {
            // The hearts come when the ad closes; an ad that fails to show adds none.
            AdsManager.instance.AdCallbacks.Add(shown => { if (shown) AddLives(5); });
            Heyzap.HZVideoAd.Show();
        }
    }
}
