// Plain stand-in for the Unity engine's UnityEvents, so the game's scripts can run without Unity.
// Only the listeners added at run time are kept; they are not serialized, so Instantiate doesn't copy
// them (as Unity). Invoke calls the listeners there were when it began, in the order they were added.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        // Readonly: not serialized
        internal readonly List<Delegate> Calls = new List<Delegate>();

        public void RemoveAllListeners()
        {
            Calls.Clear();
        }

        // Every listener equal to call (same method on the same target)
        internal void Remove(Delegate call)
        {
            Calls.RemoveAll(d => d.Equals(call));
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            Calls.Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            Remove(call);
        }

        public void Invoke()
        {
            foreach (Delegate d in Calls.ToArray())
            {
                ((UnityAction)d)();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            Calls.Add(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            Remove(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (Delegate d in Calls.ToArray())
            {
                ((UnityAction<T0>)d)(arg0);
            }
        }
    }
}
