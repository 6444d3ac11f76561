/*
 * Puts the current world's gem icon on the sprite renderer. In the editor it redoes this whenever
 * gizmos are drawn, so the icon previews outside play mode.
 */
using UnityEngine;
using UnityEngine.UI;

public class GemGoal : MonoBehaviour
{
    public SpriteRenderer spriteRenderer; // This should be children of the actual polygon being rotated...

    public void Setup() {
       if(LevelManager.instance) {
            if(spriteRenderer != null) {
                int worldIndex = LevelManager.instance.CurrWorldIndex;
                spriteRenderer.sprite = LevelManager.instance.worldData.worlds[worldIndex].gemIcon;
            }
        } 
    }

    private void OnDrawGizmos() {
        if (!Application.isPlaying) {
            Setup();
        }
    }
}
