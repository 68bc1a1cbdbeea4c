using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;

namespace Play
{
    // Objects, texts and buttons made in code for the scene builders. UI objects and art are blank placeholders;
    // what the scripts read is set by the builders.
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

        // A button whose click calls onClick (what a persistent onClick in the scene would do), with its label.
        public static Button Button(string name, Transform parent, UnityAction onClick, string label = null)
        {
            Button b = UI(name, parent).AddComponent<Button>();
            b.onClick.AddListener(onClick);
            if (label != null)
                Text(name + "Text", b.transform, label);
            return b;
        }

        // A blank UI part under parent: the object itself, its RectTransform, or a new component of that type on it.
        public static UnityEngine.Object Part(Type type, string name, Transform parent)
        {
            GameObject go = UI(name, parent);
            if (type == typeof(GameObject))
                return go;
            return type == typeof(Transform) || type == typeof(RectTransform) ? go.transform : go.AddComponent(type);
        }

        // A list of definitions that ships with the game (src/Assets/Data/NAME.xml), read with XmlSerializer.
        public static T Data<T>(string name)
        {
            using (FileStream stream = File.OpenRead(Path.Combine(AppContext.BaseDirectory, "Data", name + ".xml")))
                return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
        }

        // What the scene file would hold for the serialized fields a builder leaves empty, as Unity's inspector
        // gives them: a reference to the one object of that type under the roots (not the owner's own type),
        // blank placeholder children for engine parts (UI, art, panels: named after the field), and empty
        // strings, arrays, lists and serializable classes. Builders set what matters first; Wire fills the rest.
        public static void Wire(params GameObject[] roots)
        {
            List<Component> all = new List<Component>();
            foreach (GameObject root in roots)
                Collect(root.transform, all);
            foreach (Component c in all.ToArray())
            {
                if (c is MonoBehaviour)
                    Fill(c, c, all, new HashSet<object>());
            }
        }

        static void Collect(Transform t, List<Component> all)
        {
            all.AddRange(t.gameObject.GetComponents<Component>());
            foreach (Transform child in t)
                Collect(child, all);
        }

        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        // Serialized fields the scene leaves empty (None in the inspector: a script sets them at run time)
        static readonly ConditionalWeakTable<object, HashSet<string>> none = new ConditionalWeakTable<object, HashSet<string>>();

        // Wire leaves these fields of owner (a component or a serializable object it holds) as they are
        public static void None(object owner, params string[] fields) => none.GetOrCreateValue(owner).UnionWith(fields);

        static void Fill(object target, Component owner, List<Component> all, HashSet<object> seen)
        {
            if (!seen.Add(target))
                return;
            none.TryGetValue(target, out HashSet<string> empty);
            for (Type t = target.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute)) || !(f.IsPublic || f.IsDefined(typeof(SerializeField))))
                        continue;
                    if (empty != null && empty.Contains(f.Name))
                        continue;
                    object value = Value(f.FieldType, f.GetValue(target), f.Name, owner, all, seen, f.IsDefined(typeof(HideInInspector)));
                    if (value != null)
                        f.SetValue(target, value);
                }
            }
        }

        // The field's value once filled (null: leave it as it is).
        static object Value(Type type, object value, string name, Component owner, List<Component> all, HashSet<object> seen, bool hidden)
        {
            if (typeof(UnityEngine.Object).IsAssignableFrom(type))
                return value is UnityEngine.Object o && o != null || hidden ? null : Reference(type, name, owner, all);
            if (type == typeof(string))
                return value == null ? "" : null;
            if (type.IsArray && type.GetArrayRank() == 1)
            {
                Array array = (Array)value ?? Array.CreateInstance(type.GetElementType(), 0);
                FillElements(array, type.GetElementType(), owner, all, seen);
                return array;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)value ?? (IList)Activator.CreateInstance(type);
                FillElements(list, type.GetGenericArguments()[0], owner, all, seen);
                return list;
            }
            if (!type.IsDefined(typeof(SerializableAttribute)) || type.IsPrimitive || type.IsEnum || type.IsAbstract || type.Assembly == typeof(GameObject).Assembly)
                return null;
            if (value == null)
            {
                if (type.GetConstructor(Type.EmptyTypes) == null)
                    return null;
                value = Activator.CreateInstance(type);
            }
            Fill(value, owner, all, seen);
            return value;
        }

        static void FillElements(IList list, Type element, Component owner, List<Component> all, HashSet<object> seen)
        {
            if (typeof(UnityEngine.Object).IsAssignableFrom(element))
                return;
            for (int i = 0; i < list.Count; i++)
            {
                object v = Value(element, list[i], element.Name, owner, all, seen, false);
                if (v != null)
                    list[i] = v;
            }
        }

        static UnityEngine.Object Reference(Type type, string name, Component owner, List<Component> all)
        {
            if (type == typeof(GameObject))
                return Object(name, owner.transform);
            if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
                return null;
            // The game's objects and the camera are the scene's own; a part of physics is the builder's to place.
            if (type.Assembly != typeof(GameObject).Assembly || type == typeof(Camera))
            {
                Component[] found = all.Where(c => type.IsInstanceOfType(c) && c.GetType() != owner.GetType()).ToArray();
                return found.Length == 1 ? found[0] : null;
            }
            if (typeof(Collider).IsAssignableFrom(type) || type == typeof(Rigidbody))
                return null;
            return Part(type, name, owner.transform);
        }
    }
}
