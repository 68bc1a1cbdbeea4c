// Plain stand-in for TextMeshPro (TMPro), so the game's scripts can run without it.
// Texts hold their string and colour; input fields their text and submit events. Nothing is drawn.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : Graphic
    {
        public string text { get; set; } = "";
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TMP_InputField : Selectable
    {
        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        string m_Text = "";

        public TMP_Text textComponent { get; set; }
        public SubmitEvent onSubmit { get; } = new SubmitEvent();
        public SubmitEvent onEndEdit { get; } = new SubmitEvent();

        // Setting it also shows it in the text component
        public string text
        {
            get { return m_Text; }
            // TextMeshPro's setter also raises onValueChanged, but this stub has no such event.
            set
            {
                m_Text = value ?? "";
                if (textComponent != null)
                {
                    textComponent.text = m_Text;
                }
            }
        }
    }
}
