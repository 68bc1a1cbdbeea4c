// Plain stand-in for the Unity engine (MonoBehaviour, coroutines, yield instructions)
// so the game's scripts can run without it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, onEnableSent;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        #region Coroutines

        public Coroutine StartCoroutine(IEnumerator routine) => StartCoroutine(routine, null);

        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo m = World.FindMethod(GetType(), methodName, 0);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError($"Coroutine '{methodName}' couldn't be started: no such method on {GetType().Name}");
                return null;
            }
            return StartCoroutine((IEnumerator)m.Invoke(this, null), methodName);
        }

        Coroutine StartCoroutine(IEnumerator routine, string methodName)
        {
            if (routine == null)
                return null;
            if (!m_GameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the game object '{name}' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(this, routine, methodName);
            coroutines.Add(c);
            c.Step();
            return c;
        }

        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.methodName == methodName)
                    c.Stop();
            }
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in coroutines.ToArray())
                c.Stop();
        }

        #endregion
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation
    {
        /// <summary>
        /// Unlike Unity's AsyncOperation, this one exposes no isDone, progress or completed event;
        /// a coroutine that yields it simply waits until the internal done flag is set.
        /// </summary>
        internal bool done;
    }

    // A running coroutine: a stack of enumerators (nested ones run inside) and what it waits for.
    public sealed class Coroutine
    {
        readonly MonoBehaviour owner;
        internal readonly string methodName;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        float waitUntil = -1f;
        object waitFor;
        internal bool finished;
        internal int lastStepFrame = -1;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            this.owner = owner;
            this.methodName = methodName;
            stack.Push(routine);
        }

        internal void Stop()
        {
            finished = true;
            owner.coroutines.Remove(this);
        }

        bool Waiting()
        {
            if (waitUntil >= 0f)
            {
                if (Time.time < waitUntil - 1e-4f)
                    return true;
                waitUntil = -1f;
            }
            if (waitFor is Coroutine c && !c.finished)
                return true;
            if (waitFor is AsyncOperation op && !op.done)
                return true;
            waitFor = null;
            return false;
        }

        // Runs the routine to its next yield, unless it still waits.
        internal void Step()
        {
            lastStepFrame = Time.frameCount;
            if (finished || Waiting())
                return;
            while (stack.Count > 0 && !finished)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    World.Report(e, owner);
                    Stop();
                    return;
                }
                if (finished)
                    return;
                if (!more)
                {
                    stack.Pop();
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    stack.Push(nested);
                    continue;
                }
                if (y is WaitForSeconds w)
                    waitUntil = Time.time + w.seconds;
                else if (y is Coroutine || y is AsyncOperation)
                    waitFor = y;
                return;
            }
            Stop();
        }
    }
}
