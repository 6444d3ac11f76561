/*
 * Setup points tutorial1 at the third level button of the first world, then starts that tutorial's
 * overlay only when the current level is 3.
 */
using UnityEngine;

public class WorldTutorialController : MonoBehaviour
{
    public WorldMapTutorial tutorial1;

    public void Setup()
    {
        if(tutorial1 != null)
        {
            // Index 2 is the third button, which the tutorial's tap will press.
            tutorial1.deactivateButton = WorldManager.instance.worldElements[0].levelButtons[2].button;
        }

        CheckTutorialConditions();
    }

    private void CheckTutorialConditions()
    {
        if (WorldManager.instance.GetCurrentLevel() == 3 && tutorial1 != null)
        {
            tutorial1.ActivateOverlayTutorial();
        }
    }
}
