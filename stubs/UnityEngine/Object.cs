// Plain stand-in for the Unity engine (UnityEngine.Object: names, Instantiate, Destroy, Find, "destroyed equals null")
// so the game's scripts can run without it.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        // Set once the object is really destroyed: from then on it compares equal to null.
        internal bool destroyed;
        string m_Name = "";

        public virtual string name { get => m_Name; set => m_Name = value ?? ""; }

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

        public static implicit operator bool(Object exists) => !IsNull(exists);

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a), bNull = IsNull(b);
            if (aNull || bNull)
                return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => IsNull(this) ? "null" : $"{name} ({GetType().FullName})";

        #region Instantiate

        public static T Instantiate<T>(T original, Transform parent) where T : Object =>
            (T)Cloner.Clone(original, parent, false, default, default);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent = null) where T : Object =>
            (T)Cloner.Clone(original, parent, true, position, rotation);

        #endregion

        #region Destroy

        // Destroyed at the end of the frame (or the first frame end after t seconds).
        public static void Destroy(Object obj, float t = 0f)
        {
            if (IsNull(obj))
                return;
            World.QueueDestroy(obj, Time.time + Math.Max(0f, t));
        }

        public static void DestroyImmediate(Object obj)
        {
            if (IsNull(obj))
                return;
            World.DestroyNow(obj);
        }

        #endregion

        #region Find

        // Objects of active GameObjects in the loaded scenes.
        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

        public static Object FindObjectOfType(Type type) => World.FindAll(type).FirstOrDefault();

        public static Object[] FindObjectsOfType(Type type) => World.FindAll(type).ToArray();

        #endregion
    }
}
