using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;

namespace Play
{
    // Small helpers for the scene builders: objects, texts and buttons made in code. UI objects and art are
    // blank placeholders; what the scripts read is set by the builders.
    public static class Build
    {
        public static GameObject Object(string name, Transform parent = null)
        {
            GameObject go = new GameObject(name);
            if (parent != null)
                go.transform.SetParent(parent, false);
            return go;
        }

        // A new object holding a T.
        public static T Add<T>(string name, Transform parent = null) where T : Component =>
            Object(name, parent).AddComponent<T>();

        public static GameObject UI(string name, Transform parent = null)
        {
            GameObject go = Object(name, parent);
            go.AddComponent<RectTransform>();
            return go;
        }

        public static TextMeshProUGUI Text(string name, Transform parent = null, string text = "")
        {
            TextMeshProUGUI t = UI(name, parent).AddComponent<TextMeshProUGUI>();
            t.text = text;
            return t;
        }

        // A button whose click calls onClick (what a persistent onClick in the scene would do).
        public static Button Button(string name, Transform parent = null, UnityAction onClick = null)
        {
            Button b = UI(name, parent).AddComponent<Button>();
            if (onClick != null)
                b.onClick.AddListener(onClick);
            return b;
        }
    }
}
