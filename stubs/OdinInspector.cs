// Plain stand-in for Odin Inspector (Sirenix.OdinInspector), so the game's scripts can run without it.
// These attributes only tell Unity's inspector how to draw a field or method; nothing reads them here,
// so they keep none of their arguments.
using System;
using System.Collections.Generic;

namespace Sirenix.OdinInspector
{
    /// <summary>
    /// Odin's ButtonSizes and ButtonStyle have more values (such as Small, Large, Box); this stub
    /// offers only these.
    /// </summary>
    public enum ButtonSizes
    {
        Medium
    }

    public enum ButtonStyle
    {
        FoldoutButton
    }

    // A method shown as a button in the inspector
    public class ButtonAttribute : Attribute
    {
        public ButtonAttribute()
        {
        }

        public ButtonAttribute(ButtonSizes size, ButtonStyle parameterBtnStyle)
        {
        }
    }

    public class FoldoutGroupAttribute : Attribute
    {
        public FoldoutGroupAttribute(string groupName, float order = 0f)
        {
        }
    }

    public class ShowIfAttribute : Attribute
    {
        public ShowIfAttribute(string condition, bool animate = true)
        {
        }
    }

    public class HideIfAttribute : Attribute
    {
        public HideIfAttribute(string condition, bool animate = true)
        {
        }
    }

    public class ListDrawerSettingsAttribute : Attribute
    {
        public bool Expanded { get; set; }
        public bool ShowIndexLabels { get; set; }
    }

    public class OnValueChangedAttribute : Attribute
    {
        public OnValueChangedAttribute(string action, bool includeChildren = false)
        {
        }
    }

    public class PropertyTooltipAttribute : Attribute
    {
        public PropertyTooltipAttribute(string tooltip)
        {
        }
    }

    public class ReadOnlyAttribute : Attribute
    {
    }

    public class TableColumnWidthAttribute : Attribute
    {
        public TableColumnWidthAttribute(int width, bool resizable = true)
        {
        }
    }

    public class ValueDropdownAttribute : Attribute
    {
        public ValueDropdownAttribute(string valuesGetter)
        {
        }
    }

    // The values an inspector dropdown offers
    public class ValueDropdownList<T> : List<T>
    {
    }
}
