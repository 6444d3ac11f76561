using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// Reveals up to three stars in order; the second and third stars depend on collecting every coin,
/// so missing a coin hides the jump star even when the jump goal was met.
/// </summary>
public class StarAppear : MonoBehaviour
{
    public GameObject star1, star2, star3; // Star images
    public GameObject emptyStar2, emptyStar3;

    public Text star2Text, star3Text; // Star texts

    //Conditions
    private string starCoin = "Collected All Coins!";
    private string emptyStarCoin = "Collected All Coins!";
    private string starJump = "Fewest Leaps!";
    private string emptyStarJump = "Fewest Leaps!";

    private float revealSpeed = 0.5f; // Speed of the stars appear animation

    /// <summary>
    /// Start overwrites any stars assigned in the inspector with the level UI manager's objects,
    /// which must hold at least three stars and two holes.
    /// </summary>
    private void Start()
    {
        // Grab the star objects from the level UI manager
        star1 = LevelUIManager.instance.stars[0];
        star2 = LevelUIManager.instance.stars[1];
        star3 = LevelUIManager.instance.stars[2];
        emptyStar2 = LevelUIManager.instance.starHoles[0];
        emptyStar3 = LevelUIManager.instance.starHoles[1];

        // Hide all stars until they are revealed
        star1.SetActive(false);
        star2.SetActive(false);
        star3.SetActive(false);
        emptyStar2.SetActive(false);
        emptyStar3.SetActive(false);
    }

    //Wait to pause before stars to appear
    public IEnumerator PauseForStarAppear()
    {
        // numStars is set to 1, 2 or 3 but is not read afterwards.
        int numStars = 0; // Counter for stars

        yield return new WaitForSeconds(0.5f); // Wait time before the stars start appearing

        // If the player completes the level, reveal the first star
        if (ScoringManager.instance.completeGoalMet)
        {
            star1.SetActive(true);
            yield return new WaitForSeconds(revealSpeed);
            numStars = 1; // Update star count
        }

        // If the player collects all the coins, reveal the second star
        if (ScoringManager.instance.collectibleCount == ScoringManager.instance.coinGoal)
        {
            star2Text.text = starCoin;

            star2.SetActive(true);
            yield return new WaitForSeconds(revealSpeed);

            // If the player completes the level in fewest leaps, reveal the third star
            if (ScoringManager.instance.jumpCount <= ScoringManager.instance.jumpGoal)
            {
                star3Text.text = starJump;
                star3.SetActive(true);
                numStars = 3; // Update star count
            }
            // Show inactive version of third star and update star count
            else
            {
                star3Text.text = emptyStarJump;
                emptyStar3.SetActive(true);
                numStars = 2; // Update star count
            }
        }
        // Show inactive version of second star and inactive version of third star
        else
        {
            // The empty-star texts match the earned ones, so the captions read the same either
            // way.
            star2Text.text = emptyStarCoin;
            star3Text.text = emptyStarJump;

            emptyStar2.SetActive(true);
            yield return new WaitForSeconds(revealSpeed);

            emptyStar3.SetActive(true);
            yield return new WaitForSeconds(revealSpeed);
        }

        // Increment total level completions
        SaveManager.instance.saveData.totalCompletions++;
    }
}
