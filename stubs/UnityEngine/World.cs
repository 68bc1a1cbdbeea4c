// Plain stand-in for the Unity engine: the world behind it (objects, messages in Unity's order, activation,
// destruction, scene loads, the frame) so the game's scripts can run without it. Driven by Engine.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Holds the stub world's shared state (live objects, scripts, scenes and the scene registry)
    /// and drives it. Engine calls Frame once per frame, which runs queued scene loads, then Start,
    /// the FixedUpdate and physics steps, Update, coroutines not yet stepped this frame,
    /// LateUpdate, and finally the destroys that are due. Scripts get Awake and OnEnable through
    /// Wake once their object is active; while deferDepth is above zero, during a scene's build,
    /// this waits until the build ends. OnDisable is sent from ActiveChanged, EnabledChanged and
    /// DestroyNow, and OnDestroy from DestroyNow. Message methods are found by reflection and
    /// cached by type, name and parameter count; an exception from a script is reported and the
    /// frame goes on.
    /// </summary>
    internal static class World
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<SceneData> scenes = new List<SceneData>();
        internal static SceneData activeScene;
        internal static readonly Dictionary<string, (int index, Action build)> registry = new Dictionary<string, (int, Action)>();

        static int deferDepth;
        static readonly List<MonoBehaviour> pendingAwake = new List<MonoBehaviour>();
        static readonly List<(Object obj, float at)> destroyQueue = new List<(Object, float)>();
        static readonly List<(string scene, LoadSceneMode mode, AsyncOperation op)> loadQueue = new List<(string, LoadSceneMode, AsyncOperation)>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static float fixedAccumulator;

        #region Objects

        // An object made while no scene is loaded makes an untitled active scene, as the editor has.
        internal static void Register(GameObject go)
        {
            objects.Add(go);
            if (activeScene == null)
            {
                activeScene = new SceneData("Untitled") { isLoaded = true };
                scenes.Add(activeScene);
            }
        }

        internal static IEnumerable<GameObject> LiveObjects()
        {
            for (int i = 0; i < objects.Count; i++)
            {
                if (!objects[i].destroyed)
                    yield return objects[i];
            }
        }

        // Components (or GameObjects) of that type on active objects, in creation order.
        internal static IEnumerable<Object> FindAll(Type type)
        {
            foreach (GameObject go in LiveObjects())
            {
                if (!go.activeInHierarchy)
                    continue;
                if (type.IsInstanceOfType(go))
                    yield return go;
                foreach (Component c in go.components)
                {
                    if (!c.destroyed && type.IsInstanceOfType(c))
                        yield return c;
                }
            }
        }

        // The object and its children, depth first (with activeOnly, leaving out inactive children's branches).
        static void Subtree(Transform t, List<GameObject> into, bool activeOnly)
        {
            into.Add(t.gameObject);
            foreach (Transform child in t.children)
            {
                if (!activeOnly || child.gameObject.m_Active)
                    Subtree(child, into, activeOnly);
            }
        }

        #endregion

        #region Messages

        // The method of that name on the type or its bases (any visibility), with that many parameters.
        internal static MethodInfo FindMethod(Type type, string name, int parameterCount)
        {
            var key = (type, name, parameterCount);
            if (methods.TryGetValue(key, out MethodInfo found))
                return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length == parameterCount && !m.IsGenericMethodDefinition)
                    {
                        found = m;
                        break;
                    }
                }
                if (found != null)
                    break;
            }
            methods[key] = found;
            return found;
        }

        internal static void Send(MonoBehaviour mb, string name, object arg = null)
        {
            MethodInfo m = null;
            if (arg != null)
            {
                m = FindMethod(mb.GetType(), name, 1);
                if (m != null && !m.GetParameters()[0].ParameterType.IsInstanceOfType(arg))
                    m = null;
            }
            object[] args = null;
            if (m != null)
                args = new[] { arg };
            else
                m = FindMethod(mb.GetType(), name, 0);
            if (m == null)
                return;
            try
            {
                object result = m.Invoke(mb, args);
                // A Start (or other message) written as a coroutine runs as one.
                if (result is System.Collections.IEnumerator routine && mb.gameObject.activeInHierarchy)
                    mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException ?? e, mb);
            }
        }

        // An exception in a script: printed like Unity's console, counted, and the loop goes on.
        internal static void Report(Exception e, Object context)
        {
            Engine.Exceptions.Add(e);
            string where = context is null ? "" : $" (in {context.GetType().Name} on '{context.name}')";
            Console.Error.WriteLine($"{e.GetType().Name}: {e.Message}{where}\n{e.StackTrace}");
        }

        // To every awake script on an active object (OnApplicationQuit).
        internal static void Broadcast(string name)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (!mb.destroyed && mb.awoken && mb.gameObject.activeInHierarchy)
                    Send(mb, name);
            }
        }

        #endregion

        #region Lifecycle

        // After AddComponent or a finished Instantiate: the other stand-ins' hook (then Wake).
        internal static void Added(Component c)
        {
            if (c is MonoBehaviour mb)
                behaviours.Add(mb);
            c.OnAdded();
        }

        // A script's Awake, then OnEnable, once its object is active (at the end of a scene's build while one runs).
        internal static void Wake(Component c)
        {
            if (!(c is MonoBehaviour mb) || mb.awoken || mb.destroyed)
                return;
            if (deferDepth > 0)
            {
                pendingAwake.Add(mb);
                return;
            }
            if (!mb.gameObject.activeInHierarchy)
                return;
            mb.awoken = true;
            Send(mb, "Awake");
            Enable(mb);
        }

        // OnEnable, unless sent already or the script is disabled, destroyed or on an inactive object.
        static void Enable(MonoBehaviour mb)
        {
            if (mb.m_Enabled && !mb.onEnableSent && !mb.destroyed && mb.gameObject.activeInHierarchy)
            {
                mb.onEnableSent = true;
                Send(mb, "OnEnable");
            }
        }

        // OnDisable, if OnEnable was the last of the two sent.
        static void Disable(MonoBehaviour mb)
        {
            if (mb.onEnableSent)
            {
                mb.onEnableSent = false;
                Send(mb, "OnDisable");
            }
        }

        internal static void ActiveChanged(GameObject go, bool nowActive)
        {
            List<GameObject> tree = new List<GameObject>();
            Subtree(go.transform, tree, true);
            foreach (GameObject o in tree)
            {
                foreach (Component c in o.components.ToArray())
                {
                    if (!(c is MonoBehaviour mb) || mb.destroyed)
                        continue;
                    if (!nowActive)
                    {
                        mb.StopAllCoroutines();
                        Disable(mb);
                    }
                    else if (!mb.awoken)
                        Wake(mb);
                    else
                        Enable(mb);
                }
            }
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (!mb.awoken || mb.destroyed)
                return;
            if (mb.m_Enabled)
                Enable(mb);
            else
                Disable(mb);
        }

        static void FlushPendingAwake()
        {
            while (deferDepth == 0 && pendingAwake.Count > 0)
            {
                MonoBehaviour[] list = pendingAwake.ToArray();
                pendingAwake.Clear();
                foreach (MonoBehaviour mb in list)
                    Wake(mb);
            }
        }

        #endregion

        #region Destroy

        internal static void QueueDestroy(Object obj, float at) => destroyQueue.Add((obj, at));

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
                return;
            if (obj is GameObject go)
            {
                List<GameObject> tree = new List<GameObject>();
                Subtree(go.transform, tree, false);
                Ending(tree.SelectMany(o => o.components).ToArray());
                go.transform.m_Parent?.children.Remove(go.transform);
                foreach (GameObject o in tree)
                {
                    foreach (Component c in o.components)
                        Remove(c);
                    o.destroyed = true;
                }
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted; destroy the GameObject instead.");
            }
            else if (obj is Component c)
            {
                Ending(new[] { c });
                Remove(c);
                c.gameObject.components.Remove(c);
            }
            else
                obj.destroyed = true;
        }

        // OnDisable to each script going, then OnDestroy to those awoken.
        static void Ending(Component[] going)
        {
            foreach (Component c in going)
            {
                if (c is MonoBehaviour mb)
                    Disable(mb);
            }
            foreach (Component c in going)
            {
                if (c is MonoBehaviour mb && mb.awoken)
                    Send(mb, "OnDestroy");
            }
        }

        static void Remove(Component c)
        {
            if (c.destroyed)
                return;
            if (c is MonoBehaviour mb)
                mb.StopAllCoroutines();
            c.destroyed = true;
            c.OnRemoved();
        }

        static void ProcessDestroys()
        {
            for (int i = 0; i < destroyQueue.Count; i++)
            {
                var (obj, at) = destroyQueue[i];
                if (at <= Time.time + 1e-4f)
                {
                    destroyQueue.RemoveAt(i--);
                    DestroyNow(obj);
                }
            }
            Sweep();
        }

        static void Sweep()
        {
            objects.RemoveAll(o => o.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
        }

        #endregion

        #region Scenes

        internal static AsyncOperation QueueLoad(string scene, LoadSceneMode mode)
        {
            AsyncOperation op = new AsyncOperation();
            loadQueue.Add((scene, mode, op));
            return op;
        }

        static void ProcessLoads()
        {
            while (loadQueue.Count > 0)
            {
                var (scene, mode, op) = loadQueue[0];
                loadQueue.RemoveAt(0);
                LoadNow(scene, mode);
                op.done = true;
            }
        }

        internal static bool Resolve(string nameOrIndex, out string name)
        {
            name = nameOrIndex;
            if (registry.ContainsKey(nameOrIndex))
                return true;
            if (int.TryParse(nameOrIndex, out int index))
            {
                foreach (var kv in registry)
                {
                    if (kv.Value.index == index)
                    {
                        name = kv.Key;
                        return true;
                    }
                }
            }
            return false;
        }

        internal static void LoadNow(string nameOrIndex, LoadSceneMode mode)
        {
            if (!Resolve(nameOrIndex, out string name))
            {
                Debug.LogError($"Scene '{nameOrIndex}' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            if (mode == LoadSceneMode.Single)
                UnloadAll();
            SceneData scene = new SceneData(name);
            scenes.Add(scene);
            if (mode == LoadSceneMode.Single || activeScene == null)
            {
                activeScene = scene;
                Time.m_LevelLoadTime = Time.m_Time;
            }
            deferDepth++;
            try
            {
                registry[name].build();
            }
            catch (Exception e)
            {
                Report(e, null);
            }
            finally
            {
                deferDepth--;
            }
            scene.isLoaded = true;
            FlushPendingAwake();
        }

        internal static void UnloadAll()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.destroyed && go.transform.m_Parent == null)
                    DestroyNow(go);
            }
            Sweep();
            scenes.Clear();
            activeScene = null;
        }

        #endregion

        #region Frame

        internal static void Frame(float dt)
        {
            ProcessLoads();
            Time.frameCount++;
            Time.m_DeltaTime = dt;
            Time.m_Time += dt;

            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (!mb.started && mb.awoken && Running(mb))
                {
                    mb.started = true;
                    Send(mb, "Start");
                }
            }

            fixedAccumulator += dt;
            float step = Time.fixedDeltaTime;
            // As many fixed steps run as the accumulated dt covers, with no cap. Unity limits how
            // much time fixed updates may catch up in one frame to Time.maximumDeltaTime, so a
            // long dt here runs more FixedUpdate and physics steps than Unity would.
            while (fixedAccumulator >= step - 1e-5f)
            {
                fixedAccumulator -= step;
                Time.m_DeltaTime = step;
                Each("FixedUpdate");
                Physics.Step(step);
            }
            Time.m_DeltaTime = dt;

            Each("Update");
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.destroyed)
                    continue;
                foreach (Coroutine c in mb.coroutines.ToArray())
                {
                    if (c.lastStepFrame != Time.frameCount)
                        c.Step();
                }
            }
            Each("LateUpdate");
            ProcessDestroys();
            Input.EndFrame();
        }

        static bool Running(MonoBehaviour mb) => !mb.destroyed && mb.m_Enabled && mb.onEnableSent && mb.gameObject.activeInHierarchy;

        static void Each(string message)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.started && Running(mb))
                    Send(mb, message);
            }
        }

        internal static void Reset()
        {
            loadQueue.Clear();
            UnloadAll();
            objects.Clear();
            behaviours.Clear();
            pendingAwake.Clear();
            destroyQueue.Clear();
            deferDepth = 0;
            fixedAccumulator = 0f;
        }

        #endregion
    }
}
