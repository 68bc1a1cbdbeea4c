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
        [SerializeField] internal Color m_Color = new Color(1f, 1f, 1f, 1f);
        [SerializeField] internal bool m_RaycastTarget = true;

        public Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        public bool raycastTarget
        {
            get { return m_RaycastTarget; }
            set { m_RaycastTarget = value; }
        }
    }

    public class Image : Graphic
    {
        [SerializeField] internal Sprite m_Sprite;
        [SerializeField] internal float m_FillAmount = 1f;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        // 0 to 1
        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Math.Clamp(value, 0f, 1f); }
        }
    }

    public class Selectable : MonoBehaviour
    {
        [SerializeField] internal bool m_Interactable = true;

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        // Takes pointer input: interactable, enabled, on an active object
        internal bool Accepts
        {
            get { return m_Interactable && enabled && gameObject.activeInHierarchy; }
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField] internal ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
            set { m_OnClick = value; }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (Accepts)
            {
                m_OnClick.Invoke();
            }
        }
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        [SerializeField] internal float m_MinValue;
        [SerializeField] internal float m_MaxValue = 1f;
        [SerializeField] internal float m_Value;
        [SerializeField] internal SliderEvent m_OnValueChanged = new SliderEvent();

        public float minValue
        {
            get { return m_MinValue; }
            set { m_MinValue = value; }
        }

        public float maxValue
        {
            get { return m_MaxValue; }
            set { m_MaxValue = value; }
        }

        // Kept between minValue and maxValue; a change calls onValueChanged
        public float value
        {
            get { return m_Value; }
            set
            {
                float v = Math.Clamp(value, Math.Min(m_MinValue, m_MaxValue), Math.Max(m_MinValue, m_MaxValue));
                if (v != m_Value)
                {
                    m_Value = v;
                    m_OnValueChanged.Invoke(v);
                }
            }
        }

        public SliderEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        [SerializeField] internal bool m_IsOn;
        [SerializeField] internal ToggleEvent m_OnValueChanged = new ToggleEvent();

        // A change calls onValueChanged
        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (value != m_IsOn)
                {
                    m_IsOn = value;
                    m_OnValueChanged.Invoke(value);
                }
            }
        }

        public ToggleEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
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
        [SerializeField] internal bool m_Vertical = true;

        public bool vertical
        {
            get { return m_Vertical; }
            set { m_Vertical = value; }
        }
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
