/*
 * Color swap data stored as an asset, edited with Odin. World entries map a color to a ColorTypes
 * value; custom entries map a color to a replacement color. All three lookups compare every RGBA
 * channel with Mathf.Approximately, so colors must be effectively equal, and the first matching
 * entry in list order wins. CompareWorldColors reports whether a color is listed. GetWorldColors
 * returns the listed type or falls back to Main. GetCustomColor returns the replacement, or the
 * input color unchanged when nothing matches.
 */
using System.Collections.Generic;

using Sirenix.OdinInspector;
using UnityEngine;

/// <summary>
/// Pairs a color with the world color type that should replace it.
/// </summary>
[System.Serializable]
public class WorldColorSwap
{
    [LabelWidth(100)]
    [HorizontalGroup("Color")]
    public ColorTypes colorType;
    [LabelWidth(100)]
    [HorizontalGroup("Color")]
    public Color colorToSwap;
}

/// <summary>
/// Pairs a color with a fixed replacement color.
/// </summary>
[System.Serializable]
public class CustomColorSwap
{
    [LabelWidth(100)]
    [HorizontalGroup("Color")]
    public Color colorToSwap;
    [LabelWidth(100)]
    [HorizontalGroup("Color")]
    public Color swapTo;
}

[CreateAssetMenu(fileName = "ColorSwap", menuName = "Data/Color Swap", order = 1)]
public class ColorSwap : SerializedScriptableObject
{
    public bool setWorldColors;
    [ShowIf("setWorldColors")]
    [InfoBox("Set up which the type of the color to change to let the other scripts handle the color swapping based on colors in Worlds Data.")]
    public List<WorldColorSwap> worldColorsToSwap;

    public bool setCustomColors;
    [ShowIf("setCustomColors")]
    [InfoBox("Manually assign which color to swap.")]
    public List<CustomColorSwap> customColorsToSwap;

    public bool CompareWorldColors(Color color)
    {
        for (int i = 0; i < worldColorsToSwap.Count; i++)
        {
            if(Mathf.Approximately(color.r, worldColorsToSwap[i].colorToSwap.r) &&
                Mathf.Approximately(color.g, worldColorsToSwap[i].colorToSwap.g) && 
                Mathf.Approximately(color.b, worldColorsToSwap[i].colorToSwap.b) && 
                Mathf.Approximately(color.a, worldColorsToSwap[i].colorToSwap.a))
            {
                return true;
            }
        }
        return false;
    }

    public ColorTypes GetWorldColors(Color color)
    {
        // Unlisted colors fall back to Main, so callers cannot tell them apart from colors listed
        // as Main; CompareWorldColors answers that.
        ColorTypes defaultType = ColorTypes.Main;
        for(int i = 0; i < worldColorsToSwap.Count; i++)
        {
            if(Mathf.Approximately(color.r, worldColorsToSwap[i].colorToSwap.r) &&
                Mathf.Approximately(color.g, worldColorsToSwap[i].colorToSwap.g) &&
                Mathf.Approximately(color.b, worldColorsToSwap[i].colorToSwap.b) &&
                Mathf.Approximately(color.a, worldColorsToSwap[i].colorToSwap.a))
            {
                return worldColorsToSwap[i].colorType;
            }
        }
        return defaultType;
    }

    public Color GetCustomColor(Color color)
    {
        for(int i=0;i<customColorsToSwap.Count;i++)
        {
            if(Mathf.Approximately(color.r, customColorsToSwap[i].colorToSwap.r) &&
                Mathf.Approximately(color.g, customColorsToSwap[i].colorToSwap.g) &&
                Mathf.Approximately(color.b, customColorsToSwap[i].colorToSwap.b) &&
                Mathf.Approximately(color.a, customColorsToSwap[i].colorToSwap.a))
            {
                return customColorsToSwap[i].swapTo;
            }
        }
        // No match returns the input color, so unlisted colors pass through unchanged.
        return color;
    }
}
