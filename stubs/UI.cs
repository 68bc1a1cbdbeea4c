// Plain stand-in for the Unity engine's UI (UnityEngine.UI), so the game's scripts can run without Unity.
// The components hold their state and call their events; there is no canvas layout and nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color { get; set; } = new Color(1f, 1f, 1f, 1f);
        public bool raycastTarget { get; set; } = true;
    }

    public class Image : Graphic
    {
        float m_FillAmount = 1f;

        public Sprite sprite { get; set; }

        // 0 to 1
        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Math.Clamp(value, 0f, 1f); }
        }
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable { get; set; } = true;

        // Takes pointer input: interactable, enabled, on an active object
        internal bool Accepts
        {
            get { return interactable && enabled && gameObject.activeInHierarchy; }
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            if (Accepts)
            {
                onClick.Invoke();
            }
        }
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        float m_Value;

        public float minValue { get; set; }
        public float maxValue { get; set; } = 1f;
        public SliderEvent onValueChanged { get; } = new SliderEvent();

        // Kept between minValue and maxValue; a change calls onValueChanged
        public float value
        {
            get { return m_Value; }
            set
            {
                float v = Math.Clamp(value, Math.Min(minValue, maxValue), Math.Max(minValue, maxValue));
                if (v != m_Value)
                {
                    m_Value = v;
                    onValueChanged.Invoke(v);
                }
            }
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        bool m_IsOn;

        public ToggleEvent onValueChanged { get; } = new ToggleEvent();

        // A change calls onValueChanged
        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (value != m_IsOn)
                {
                    m_IsOn = value;
                    onValueChanged.Invoke(value);
                }
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (Accepts)
            {
                isOn = !isOn;
            }
        }
    }

    public class ScrollRect : MonoBehaviour
    {
        public bool vertical { get; set; } = true;
    }

    public class GraphicRaycaster : MonoBehaviour
    {
        // Finds the UI under the pointer. Here there is no canvas layout (no rectangles on screen), so no
        // graphic is ever under it and nothing is added: taps always reach the world.
        public void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            // nothing to append: see above
        }
    }
}
