/*
 * Recolors a sprite at runtime. Start picks the current world. SwapColor builds a recolored copy
 * of the sprite's texture. LateUpdate applies that copy each frame through a
 * MaterialPropertyBlock, so the shared material is left unchanged.
 */
using Sirenix.OdinInspector;
using UnityEngine;

public class SpriteColorSwapper : SerializedMonoBehaviour
{
    public SpriteRenderer spriteRenderer;
    public WorldData worldData;
    public ColorSwap colorSwap;

    private int worldIndex;
    private Texture2D texture;
    private MaterialPropertyBlock block;

    public void Start() {
        // Needs to be setup on start since the level manager is setup after this object.
        if (!worldData) {
            // A world data set in the inspector takes priority over the level manager's.
            worldData = LevelManager.instance.worldData;
        }

        // The world index is read once here, so later SwapColor calls still use the world current
        // at Start.
        worldIndex = LevelManager.instance.CurrWorldIndex;
        
        if (colorSwap != null && worldData != null) {
            SwapColor(colorSwap);
        }
    }

    /// <summary>
    /// Reads every pixel of the sprite's whole texture, which must be readable for GetPixels to
    /// work. For a sprite packed in an atlas, the copy covers the full atlas.
    /// </summary>
    public void SwapColor(ColorSwap colorSwap) {
        // Get our texture (2d image of player).
        texture = spriteRenderer.sprite.texture;
        int width = texture.width;
        int height = texture.height;

        // Create a new texture with same size of the old one.
        Texture2D newTexture = new Texture2D(width, height);
        newTexture.wrapMode = TextureWrapMode.Clamp;
        newTexture.filterMode = FilterMode.Point;
        
        // Save the old colors before convert.
        Color[] colors = texture.GetPixels();

        // convert colors
        if (colorSwap.setCustomColors) {
            // Custom colors are applied first, so the world-color pass below matches against
            // colors already converted.
            for (int i = 0; i < colors.Length; i++) {
                colors[i] = colorSwap.GetCustomColor(colors[i]);
            }
        }

        if (colorSwap.setWorldColors) {
            for (int i = 0; i < colors.Length; i++) {
                // Each type check reads colors[i] again, after any replacement made earlier for
                // this same pixel.
                if (colorSwap.CompareWorldColors(colors[i])) {
                    if (colorSwap.GetWorldColors(colors[i]) == ColorTypes.Main) {
                        colors[i] = worldData.worlds[worldIndex].mainColor;
                    }

                    if (colorSwap.GetWorldColors(colors[i]) == ColorTypes.Middle) {
                        colors[i] = worldData.worlds[worldIndex].middleColor;
                    }

                    if (colorSwap.GetWorldColors(colors[i]) == ColorTypes.Contrast) {
                        colors[i] = worldData.worlds[worldIndex].contrastColor;
                    }                    
                }
            }
        }

        // Setup new texture.
        newTexture.SetPixels(colors);
        newTexture.Apply();

        // https://forum.unity.com/threads/change-sprite-color-at-runtime.914531/
        block = new MaterialPropertyBlock();
        // The block replaces _MainTex for this renderer only.
        block.SetTexture("_MainTex", newTexture);
    }

    void LateUpdate()
    {
       // Reapplied every frame, after all Update calls.
       spriteRenderer.SetPropertyBlock(block);
    }
}
