/*
 * Serializable data for levels and worlds, laid out for the Odin inspector. Level holds per-level
 * settings, jump and collectable goals and time-trial medal thresholds. WorldClass holds one
 * world's sprites and colour palette. WorldData is a ScriptableObject asset that lists the worlds,
 * with a fixed level count per world and a star count for unlocking worlds.
 */
using UnityEngine;
using Sirenix.OdinInspector;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

[System.Serializable]
public class Level
{
    [HorizontalGroup("Properties")]
    [BoxGroup("Properties/Settings")]
    [LabelWidth(50)]
    [LabelText("Name")]
    public string levelName;
    /// <summary>
    /// DisplayAsString shows this and worldIndex as read-only text in the inspector, so they cannot
    /// be typed in there.
    /// </summary>
    [HorizontalGroup("Properties")]
    [BoxGroup("Properties/Settings")]
    [LabelWidth(50)]
    [LabelText("Number")]
    [DisplayAsString]
    public int levelNum;
    [HorizontalGroup("Properties")]
    [BoxGroup("Properties/Settings")]
    [LabelWidth(50)]
    [LabelText("World")]
    [DisplayAsString]
    public int worldIndex;
    [HorizontalGroup("Properties")]
    [BoxGroup("Properties/Settings")]
    [LabelWidth(70)]
    [LabelText("Description")]
    public string levelDescription;
    [HorizontalGroup("Properties")]
    [BoxGroup("Properties/Settings")]
    [LabelWidth(100)]
    [LabelText("Screen Wrap")]
    public bool useScreenWrapping;
    [BoxGroup("Properties/Settings")]
    [LabelWidth(100)]
    [LabelText("Time Trial")]
    public bool useTimeTrial;

    [HorizontalGroup("Properties")]
    [BoxGroup("Properties/Goals")]
    [LabelWidth(150)]
    public int jumpsGoal;
    [HorizontalGroup("Properties")]
    [BoxGroup("Properties/Goals")]
    [LabelWidth(150)]
    public int collectablesGoal;

    /// <summary>
    /// Default medal thresholds fall from bronze 20 to silver 15 to gold 10.
    /// </summary>
    [HorizontalGroup("Properties")]
    [BoxGroup("Properties/Time Trial")]
    [LabelWidth(75)]
    public float bronzeGoal = 20;
    [HorizontalGroup("Properties")]
    [BoxGroup("Properties/Time Trial")]
    [LabelWidth(75)]
    public float silverGoal = 15;
    [HorizontalGroup("Properties")]
    [BoxGroup("Properties/Time Trial")]
    [LabelWidth(75)]
    public float goldGoal = 10;
}

[System.Serializable]
public class WorldClass
{
    /// <summary>
    /// These InlineEditor settings draw a 100-pixel preview of each sprite and hide the sprite's
    /// own inspector GUI.
    /// </summary>
    [LabelWidth(100)]
    [InlineEditor(InlineEditorModes.GUIOnly, DrawPreview = true, Expanded = true, DrawGUI = false, PreviewHeight = 100)]
    [HorizontalGroup("Sprites")]
    public Sprite background;

    [LabelWidth(100)]
    [InlineEditor(InlineEditorModes.GUIOnly, DrawPreview = true, Expanded = true, DrawGUI = false, PreviewHeight = 100)]
    [HorizontalGroup("Sprites")]
    public Sprite levelBackground;

    [LabelWidth(70)]
    [InlineEditor(InlineEditorModes.GUIOnly, DrawPreview = true, Expanded = true, DrawGUI = false, PreviewHeight = 100)]
    [HorizontalGroup("Sprites")]
    public Sprite gemIcon;

    [LabelWidth(70)]
    [InlineEditor(InlineEditorModes.GUIOnly, DrawPreview = true, Expanded = true, DrawGUI = false, PreviewHeight = 100)]
    [HorizontalGroup("Sprites")]
    public Sprite innerPicture;

    [ColorPalette]
    [LabelWidth(100)]
    public Color mainColor;
    [ColorPalette]
    [LabelWidth(100)]
    public Color middleColor;
    [ColorPalette]
    [LabelWidth(100)]
    public Color contrastColor;
}

[CreateAssetMenu(fileName = "WorldData", menuName = "Data/World Data", order = 1)]
public class WorldData : SerializedScriptableObject
{
    /// <summary>
    /// Being const, this count is not serialized into the asset and can only change in code.
    /// </summary>
    public const int levelsPerWorld = 8;
    public List<WorldClass> worlds;

    /// <summary>
    /// This field is serialized, so the value stored in an existing asset takes precedence over the
    /// initializer of 18.
    /// </summary>
    [Tooltip("The number of stars to unlock one world.")]
    public int starGoalMultiplicationNum = 18;
}
