// Plain stand-in for the Unity engine (GameObject, Component, Behaviour) so the game's scripts can run without it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool m_Active = true;
        // A prefab asset's root (Engine.Prefab).
        internal bool isAsset;

        /// <summary>
        /// Any int is kept as the layer, while Unity accepts only layers 0 to 31 and reports an
        /// error for other values.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any string is accepted as a tag here, unlike Unity, which throws when the tag is not
        /// defined in the project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, false) { }

        internal GameObject(string name, bool rectTransform)
        {
            this.name = name;
            AddInternal(rectTransform ? new RectTransform() : new Transform());
            World.Register(this);
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public bool activeSelf => m_Active;

        // Prefab assets (Engine.Prefab) are never active in the hierarchy: no messages, not found.
        public bool activeInHierarchy => ActiveChain && !IsAsset;

        internal bool ActiveChain
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    if (!t.gameObject.m_Active)
                        return false;
                }
                return true;
            }
        }

        internal bool IsAsset => transform.root.gameObject.isAsset;

        public void SetActive(bool value)
        {
            if (m_Active == value)
                return;
            bool was = activeInHierarchy;
            m_Active = value;
            if (activeInHierarchy != was)
                World.ActiveChanged(this, !was);
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject go in World.LiveObjects())
            {
                // Only the whole name is compared, so a path such as "Parent/Child" finds nothing
                // here, unlike Unity, where a slash in the name walks down the hierarchy.
                if (go.name == name && go.activeInHierarchy)
                    return go;
            }
            return null;
        }

        #region Components

        internal Component AddInternal(Component c)
        {
            c.m_GameObject = this;
            components.Add(c);
            return c;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform))
                return transform is RectTransform ? transform : ToRectTransform();
            Component c = (Component)Activator.CreateInstance(type, true);
            AddInternal(c);
            World.Added(c);
            World.Wake(c);
            return c;
        }

        // UI objects get a RectTransform in place of the Transform, keeping their place in the tree.
        RectTransform ToRectTransform()
        {
            Transform old = transform;
            RectTransform rt = new RectTransform { m_GameObject = this };
            rt.localPosition = old.localPosition;
            rt.localRotation = old.localRotation;
            rt.localScale = old.localScale;
            rt.m_Parent = old.m_Parent;
            if (old.m_Parent != null)
                old.m_Parent.children[old.m_Parent.children.IndexOf(old)] = rt;
            foreach (Transform child in old.children)
            {
                child.m_Parent = rt;
                rt.children.Add(child);
            }
            components[0] = rt;
            old.destroyed = true;
            return rt;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (!c.destroyed && type.IsInstanceOfType(c))
                    return c;
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            Collect(list, false);
            return list.ToArray();
        }

        void Collect<T>(List<T> list, bool children)
        {
            foreach (Component c in components)
            {
                if (!c.destroyed && c is T t)
                    list.Add(t);
            }
            if (!children)
                return;
            foreach (Transform child in transform.children)
            {
                if (child.gameObject.activeSelf)
                    child.gameObject.Collect(list, true);
            }
        }

        // This object and its active children, depth first.
        public T GetComponentInChildren<T>()
        {
            T[] all = GetComponentsInChildren<T>();
            return all.Length > 0 ? all[0] : default;
        }

        public T[] GetComponentsInChildren<T>()
        {
            List<T> list = new List<T>();
            if (ActiveChain)
                Collect(list, true);
            return list.ToArray();
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                if (!t.gameObject.activeInHierarchy)
                    continue;
                T found = t.gameObject.GetComponent<T>();
                if (found != null)
                    return found;
            }
            return default;
        }

        #endregion

        // Calls the method of that name (any visibility, no parameter or one) on each enabled MonoBehaviour.
        internal void Message(string name, object arg)
        {
            foreach (Component c in components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.destroyed && mb.enabled && mb.awoken)
                    World.Send(mb, name, arg);
            }
        }
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject?.transform;

        public string tag { get => m_GameObject.tag; set => m_GameObject.tag = value; }
        public override string name { get => m_GameObject.name; set => m_GameObject.name = value; }

        /// <summary>
        /// This is a plain string comparison, so a tag that is not defined just gives false, where
        /// Unity reports an error for it.
        /// </summary>
        public bool CompareTag(string tag) => m_GameObject.tag == tag;

        public T GetComponent<T>() => m_GameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => m_GameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => m_GameObject.GetComponentsInChildren<T>();
        public T GetComponentInParent<T>() => m_GameObject.GetComponentInParent<T>();

        // Hooks for the other stand-ins: after AddComponent or a finished Instantiate, and when really destroyed.
        internal virtual void OnAdded() { }
        internal virtual void OnRemoved() { }
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value)
                    return;
                m_Enabled = value;
                if (this is MonoBehaviour mb)
                    World.EnabledChanged(mb);
            }
        }
    }
}
