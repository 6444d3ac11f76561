// Stand-in for Sirenix Odin Inspector: its inspector attributes, which change nothing at run time,
// and its serialized base classes, which here are the engine's own.
using System;
using UnityEngine;

namespace Sirenix.OdinInspector
{
    public enum InfoMessageType { Info }
    public enum TitleAlignments { Left }
    public enum ButtonSizes { Small, Medium }
    public enum InlineEditorModes { GUIOnly }

    /// <summary>
    /// Being a plain MonoBehaviour, this does not serialize fields that Unity cannot, such as
    /// dictionaries, which Odin's real class does serialize.
    /// </summary>
    public class SerializedMonoBehaviour : MonoBehaviour { }
    public class SerializedScriptableObject : ScriptableObject { }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class OdinAttribute : Attribute { }

    public class ShowIfAttribute : OdinAttribute { public ShowIfAttribute(string condition, bool animate = true) { } }
    public class HideIfAttribute : OdinAttribute { public HideIfAttribute(string condition, bool animate = true) { } }
    public class EnableIfAttribute : OdinAttribute { public EnableIfAttribute(string condition) { } }
    public class DisableIfAttribute : OdinAttribute { public DisableIfAttribute(string condition) { } }
    public class LabelWidthAttribute : OdinAttribute { public LabelWidthAttribute(float width) { } }
    public class LabelTextAttribute : OdinAttribute { public LabelTextAttribute(string text) { } }
    public class HorizontalGroupAttribute : OdinAttribute { public HorizontalGroupAttribute() { } public HorizontalGroupAttribute(string group) { } }
    public class BoxGroupAttribute : OdinAttribute { public BoxGroupAttribute(string group) { } }
    public class FoldoutGroupAttribute : OdinAttribute { public FoldoutGroupAttribute(string group) { } }
    public class TabGroupAttribute : OdinAttribute { public TabGroupAttribute(string tab) { } }
    public class InfoBoxAttribute : OdinAttribute { public InfoBoxAttribute(string message, InfoMessageType type = InfoMessageType.Info) { } }
    public class MinValueAttribute : OdinAttribute { public MinValueAttribute(double value) { } }
    public class MaxValueAttribute : OdinAttribute { public MaxValueAttribute(double value) { } }
    public class DisplayAsStringAttribute : OdinAttribute { }
    public class ShowInInspectorAttribute : OdinAttribute { }
    public class ColorPaletteAttribute : OdinAttribute { }
    public class HideLabelAttribute : OdinAttribute { }
    public class PropertyOrderAttribute : OdinAttribute { public PropertyOrderAttribute(float order) { } }
    public class GUIColorAttribute : OdinAttribute { public GUIColorAttribute(float r, float g, float b, float a = 1f) { } }
    public class SuffixLabelAttribute : OdinAttribute { public bool Overlay; public SuffixLabelAttribute(string label) { } }
    public class TitleAttribute : OdinAttribute { public TitleAttribute(string title, string subtitle = null, TitleAlignments alignment = TitleAlignments.Left) { } }
    public class ButtonAttribute : OdinAttribute { public ButtonAttribute() { } public ButtonAttribute(ButtonSizes size) { } public ButtonAttribute(string name, ButtonSizes size = ButtonSizes.Small) { } }
    public class ListDrawerSettingsAttribute : OdinAttribute { public int NumberOfItemsPerPage; public bool IsReadOnly, ShowIndexLabels; }

    public class InlineEditorAttribute : OdinAttribute
    {
        public bool DrawPreview, Expanded, DrawGUI;
        public float PreviewHeight;
        public InlineEditorAttribute(InlineEditorModes mode) { }
    }
}
