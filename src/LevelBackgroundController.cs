/*
 * Controls the level background. SetupOverlay, called after the level loads, applies the current
 * world's background sprite and color tint. TriggerDarkenBackground uses DOTween to fade a
 * darkening image between transparent and maxDarkenerAlpha.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class LevelBackgroundController : Singleton<LevelBackgroundController>
{
    public Image BGSprite;
    [Tooltip("Used for darkening effect when fading.")]
    public Image BGDarkener;
    [Tooltip("Setting color overlay from Worlds Data. Will change background color based on what world you on.")]
    public Image BGOverlayColor;
    public float fadeDuration = 0.1f;
    public float maxDarkenerAlpha = 0.5f;

    void Start()
    {
        if (BGDarkener != null) {
            BGDarkener.color = BGDarkener.color.WithAlpha(0f);
        }
    }

    // Call after level is loaded.
    public void SetupOverlay() {
        if (LevelManager.instance != null && BGOverlayColor != null) {
            
            // Since this is called AFTER the fade in begins ...
            // Set the bg color to alpha 1 since we are using world colors.
            
            int worldIndex = LevelManager.instance.CurrWorldIndex;
            // The overlay keeps its existing alpha, so only the hue comes from the world's main
            // color.
            float alpha = BGOverlayColor.color.a;
            BGOverlayColor.color = LevelManager.instance.worldData.worlds[worldIndex].mainColor.WithAlpha(alpha); 
            BGSprite.sprite = LevelManager.instance.worldData.worlds[worldIndex].levelBackground;
        }
    }

    public void TriggerDarkenBackground(bool on) {
        if(on) {
            // A fade starts only from fully clear here, or from fully darkened below. A call made
            // while a fade is running, when alpha is in between, does nothing.
            if (BGDarkener.color.a == 0f) {
                BGDarkener.DOFade(maxDarkenerAlpha, fadeDuration);
            }
        }
        if(!on) {
            if (BGDarkener.color.a == maxDarkenerAlpha) {
                BGDarkener.DOFade(0f, fadeDuration);
            }
        }
    } 
}
