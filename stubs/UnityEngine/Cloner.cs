// Plain stand-in for the Unity engine: Instantiate's copy, done like Unity's serializer, so the game's scripts
// can run without it. A new instance of each component (constructor and field initializers run), then its
// serialized fields copied; references into the copied tree point into the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Copies an object for Instantiate in passes. An object with no game object gets a new
    /// instance of its type with its fields copied. For a game object, the whole tree of objects is
    /// rebuilt first, then a new component is made for each live one, and only after every copy
    /// exists are their serialized fields filled. That order lets references into the tree be
    /// pointed at their copies through the shared map, while references to anything outside the
    /// tree stay as they are. Each new component is registered with World, and only once all are
    /// registered is each woken. A value the copy skips, or one nested more than ten levels deep,
    /// leaves the new instance's default in place.
    /// </summary>
    internal static class Cloner
    {
        static readonly object Skip = new object();
        static readonly Assembly engine = typeof(Object).Assembly;
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        internal static Object Clone(Object original, Transform parent, bool placed, Vector3 position, Quaternion rotation)
        {
            if (original == null)
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            if (source == null)
            {
                Object plain = (Object)Activator.CreateInstance(original.GetType(), true);
                map[original] = plain;
                CopyFields(original, plain, map, 0);
                plain.name = original.name + "(Clone)";
                return plain;
            }

            // The objects and the tree, with no message yet.
            List<(GameObject from, GameObject to)> pairs = new List<(GameObject, GameObject)>();
            GameObject root = CopyObject(source, null, map, pairs);
            root.name = source.name + "(Clone)";
            Transform rt = root.transform;
            if (parent != null)
            {
                rt.m_Parent = parent;
                parent.children.Add(rt);
            }
            if (placed)
            {
                rt.position = position;
                rt.rotation = rotation;
            }
            else if (parent == null)
            {
                rt.position = source.transform.position;
                rt.rotation = source.transform.rotation;
            }

            // Components: new instances, then their serialized fields.
            List<(Component from, Component to)> comps = new List<(Component, Component)>();
            foreach (var (from, to) in pairs)
            {
                for (int i = 1; i < from.components.Count; i++)
                {
                    Component c = from.components[i];
                    if (c.destroyed)
                        continue;
                    Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                    to.AddInternal(copy);
                    map[c] = copy;
                    comps.Add((c, copy));
                }
            }
            foreach (var (from, to) in comps)
            {
                if (from is Behaviour b)
                    ((Behaviour)to).m_Enabled = b.m_Enabled;
                CopyFields(from, to, map, 0);
            }

            foreach (var (from, to) in comps)
                World.Added(to);
            foreach (var (from, to) in comps)
                World.Wake(to);
            return original is GameObject ? root : map[original];
        }

        static GameObject CopyObject(GameObject from, Transform parent, Dictionary<Object, Object> map, List<(GameObject, GameObject)> pairs)
        {
            GameObject to = new GameObject(from.name, from.transform is RectTransform);
            to.m_Active = from.m_Active;
            to.layer = from.layer;
            to.tag = from.tag;
            map[from] = to;
            map[from.transform] = to.transform;
            pairs.Add((from, to));
            Transform ft = from.transform, tt = to.transform;
            tt.localPosition = ft.localPosition;
            tt.localRotation = ft.localRotation;
            tt.localScale = ft.localScale;
            if (ft is RectTransform fr)
                ((RectTransform)tt).sizeDelta = fr.sizeDelta;
            if (parent != null)
            {
                tt.m_Parent = parent;
                parent.children.Add(tt);
            }
            foreach (Transform child in ft.children)
            {
                if (!child.destroyed)
                    CopyObject(child.gameObject, tt, map, pairs);
            }
            return to;
        }

        // The fields Unity would serialize: the user's public or [SerializeField] ones; every field of the stand-in's
        // own types (their state is what the engine keeps); never static, readonly, [NonSerialized] or delegates.
        static FieldInfo[] SerializedFields(Type type)
        {
            if (fieldCache.TryGetValue(type, out FieldInfo[] cached))
                return cached;
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                if (t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component) || t == typeof(Object)
                    || t == typeof(Transform) || t == typeof(RectTransform) || t == typeof(GameObject))
                    break;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(f.FieldType))
                        continue;
                    if (t.Assembly == engine || f.IsPublic || f.IsDefined(typeof(SerializeField), false))
                        list.Add(f);
                }
            }
            cached = list.ToArray();
            fieldCache[type] = cached;
            return cached;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo f in SerializedFields(from.GetType()))
            {
                object v = CopyValue(f.GetValue(from), map, depth);
                if (v != Skip)
                    f.SetValue(to, v);
            }
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null)
                return null;
            if (v is Delegate)
                return Skip;
            if (v is Object o)
                return map.TryGetValue(o, out Object mapped) ? mapped : o;
            Type type = v.GetType();
            if (type.IsPrimitive || type.IsEnum || v is string || v is decimal)
                return v;
            if (depth > 10)
                return Skip;
            if (type.IsValueType)
            {
                if (type.Assembly == engine)
                    return v;
                if (!type.IsDefined(typeof(SerializableAttribute), false))
                    return Skip;
                // v is already a boxed copy: mend its inner references and collections.
                CopyFields(v, v, map, depth + 1);
                return v;
            }
            if (type.IsArray && type.GetArrayRank() == 1)
            {
                Array a = (Array)v;
                Array copy = Array.CreateInstance(type.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    object e = CopyValue(a.GetValue(i), map, depth + 1);
                    copy.SetValue(e == Skip ? null : e, i);
                }
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(type);
                foreach (object e in (IList)v)
                {
                    object c = CopyValue(e, map, depth + 1);
                    list.Add(c == Skip ? null : c);
                }
                return list;
            }
            if (!type.IsDefined(typeof(SerializableAttribute), false) || (type.Namespace != null && type.Namespace.StartsWith("System")))
                return Skip;
            object instance = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true)
                : RuntimeHelpers.GetUninitializedObject(type);
            CopyFields(v, instance, map, depth + 1);
            return instance;
        }
    }
}
