// Plain stand-in for Odin Inspector (Sirenix.OdinInspector), so the game's scripts can run without it.
// These attributes only tell Unity's inspector how to draw a field or method; nothing reads them here.
using System;
using System.Collections.Generic;

namespace Sirenix.OdinInspector
{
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
        public ButtonSizes Size;
        public ButtonStyle Style;

        public ButtonAttribute()
        {
            Size = ButtonSizes.Medium;
        }

        public ButtonAttribute(ButtonSizes size, ButtonStyle parameterBtnStyle)
        {
            Size = size;
            Style = parameterBtnStyle;
        }
    }

    public class FoldoutGroupAttribute : Attribute
    {
        public string GroupName;
        public float Order;

        public FoldoutGroupAttribute(string groupName, float order = 0f)
        {
            GroupName = groupName;
            Order = order;
        }
    }

    public class ShowIfAttribute : Attribute
    {
        public string Condition;
        public bool Animate;

        public ShowIfAttribute(string condition, bool animate = true)
        {
            Condition = condition;
            Animate = animate;
        }
    }

    public class HideIfAttribute : Attribute
    {
        public string Condition;
        public bool Animate;

        public HideIfAttribute(string condition, bool animate = true)
        {
            Condition = condition;
            Animate = animate;
        }
    }

    public class ListDrawerSettingsAttribute : Attribute
    {
        public bool Expanded { get; set; }
        public bool ShowIndexLabels { get; set; }
    }

    public class OnValueChangedAttribute : Attribute
    {
        public string Action;
        public bool IncludeChildren;

        public OnValueChangedAttribute(string action, bool includeChildren = false)
        {
            Action = action;
            IncludeChildren = includeChildren;
        }
    }

    public class PropertyTooltipAttribute : Attribute
    {
        public string Tooltip;

        public PropertyTooltipAttribute(string tooltip)
        {
            Tooltip = tooltip;
        }
    }

    public class ReadOnlyAttribute : Attribute
    {
    }

    public class TableColumnWidthAttribute : Attribute
    {
        public int Width;
        public bool Resizable;

        public TableColumnWidthAttribute(int width, bool resizable = true)
        {
            Width = width;
            Resizable = resizable;
        }
    }

    public class ValueDropdownAttribute : Attribute
    {
        public string ValuesGetter;

        public ValueDropdownAttribute(string valuesGetter)
        {
            ValuesGetter = valuesGetter;
        }
    }

    // The values an inspector dropdown offers
    public class ValueDropdownList<T> : List<T>
    {
    }
}
