using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Window that offers lives for watching a video ad. The reward is the amount of the player's
/// AdLifeReward test group.
/// </summary>
public class WatchLivesUI : MonoBehaviour
{
    private static readonly int[] REWARD_AMOUNTS = { 3, 5, 10 };

    public Text rewardText;

    public static int CurrentRewardAmount
    {
        get { return REWARD_AMOUNTS[ABTest.GetTestForUser(ABTest.TestId.AdLifeReward).CurrentUserGroup]; }
    }

    public void ShowWindow()
    {
        rewardText.text = "+" + CurrentRewardAmount;
        gameObject.SetActive(true);
    }

    public void WatchAd()
    {
        LivesManager.instance.AddLivesWithAd(CurrentRewardAmount);
        gameObject.SetActive(false);
    }
}
