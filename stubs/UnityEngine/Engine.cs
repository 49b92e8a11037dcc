// Stand-in for the Unity player itself (Unity is not here): the host API that the start and the tests drive,
// the frame loop, messages by reflection, the objects' lifecycle, deferred Destroy, scenes and prefabs.
//
// For the other parts:
// - A UI object gets its RectTransform as in Unity: go.AddComponent<RectTransform>() replaces the plain Transform
//   (position, parent and children kept); a type with [RequireComponent(typeof(RectTransform))] does it too.
// - Prefabs: Engine.Prefab(() => { GameObject go = new GameObject("X"); go.AddComponent<T>(); ...; return go; })
//   makes objects outside the scene (no messages); Engine.RegisterPrefab(path, prefab) makes Resources.Load(path)
//   return it; Instantiate clones it into the scene (Awake and OnEnable at once).
// - Messages reach every component (a Behaviour only while enabled) of active scene objects, private methods too.
//   An exception thrown by a message or a coroutine is printed and the frame goes on, as in Unity.
// - Frame: Start of new components; FixedUpdate and trigger physics (once per 1/60 s of game time, so none while
//   timeScale is 0); Update; coroutines; LateUpdate; WaitForEndOfFrame coroutines; due Destroys; scene loads;
//   the keys pressed for this frame are released.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static partial class Engine
    {
        internal const float FixedStep = 1f / 60f;

        static readonly object gate = new object();
        internal static readonly List<GameObject> sceneObjects = new List<GameObject>();
        static readonly List<GameObject> prefabObjects = new List<GameObject>();
        static readonly List<GameObject> building = new List<GameObject>();
        static readonly List<KeyValuePair<Object, double>> destroyQueue = new List<KeyValuePair<Object, double>>();
        static readonly List<string> sceneNames = new List<string>();
        static readonly List<Action> sceneBuilders = new List<Action>();
        static readonly List<KeyValuePair<string, bool>> pendingLoads = new List<KeyValuePair<string, bool>>();
        static readonly List<AsyncOperation> asyncLoads = new List<AsyncOperation>();
        static readonly Dictionary<Type, int> executionOrder = new Dictionary<Type, int>();
        static readonly Dictionary<Tuple<Type, string, int>, MethodInfo> messages = new Dictionary<Tuple<Type, string, int>, MethodInfo>();
        // Caches of Running() and of each broadcast's receivers, dropped when a component starts or stops running.
        static List<Component> running;
        static readonly Dictionary<string, List<KeyValuePair<Component, MethodInfo>>> receivers = new Dictionary<string, List<KeyValuePair<Component, MethodInfo>>>();
        static int buildDepth, prefabDepth;
        static bool inFrame, loading;
        static double fixedTime;
        internal static int frameCount;

        // ---- Host API ----

        /// <summary>Held during Step and by engine calls that change objects (Parse continuations wait for it).</summary>
        public static object Gate
        {
            get { return gate; }
        }

        public static bool QuitRequested { get; internal set; }

        /// <summary>The last scene loaded non-additively.</summary>
        public static string CurrentScene { get; private set; }

        /// <summary>A snapshot of the live scene objects, roots and children.</summary>
        public static IList<GameObject> SceneObjects
        {
            get { lock (gate) return sceneObjects.ToList(); }
        }

        /// <summary>A fresh engine: the running player ends as on quit (OnDisable to what is enabled), every object
        /// gone, nothing registered, time and input reset.</summary>
        public static void Reset()
        {
            lock (gate)
            {
                foreach (Component c in Running().ToList())
                {
                    c.enabledSent = false;
                    Send(c, "OnDisable");
                }
                foreach (GameObject go in sceneObjects.Concat(prefabObjects))
                {
                    go.destroyed = true;
                    foreach (Component c in go.components)
                        c.destroyed = true;
                }
                sceneObjects.Clear();
                prefabObjects.Clear();
                building.Clear();
                destroyQueue.Clear();
                sceneNames.Clear();
                sceneBuilders.Clear();
                pendingLoads.Clear();
                asyncLoads.Clear();
                executionOrder.Clear();
                coroutines.Clear();
                Changed();
                Resources.prefabs.Clear();
                Physics.overlaps.Clear();
                Input.Clear();
                PlayerPrefs.Drop();
                QualitySettings.Reset();
                Time.Reset();
                buildDepth = prefabDepth = frameCount = 0;
                inFrame = loading = false;
                fixedTime = 0;
                QuitRequested = false;
                CurrentScene = null;
            }
        }

        /// <summary>Unity's script execution order: lower first (default 0, then creation order).</summary>
        public static void SetExecutionOrder(Type script, int order)
        {
            lock (gate)
            {
                executionOrder[script] = order;
                Changed();
            }
        }

        /// <summary>A builder that Application.LoadLevel*(name) runs; its index is the registration order.</summary>
        public static void RegisterScene(string name, Action build)
        {
            lock (gate)
            {
                sceneNames.Add(name);
                sceneBuilders.Add(build);
            }
        }

        /// <summary>Runs a builder as an additive scene load: Awake/OnEnable once all its objects exist.</summary>
        public static void Build(Action build)
        {
            lock (gate)
            {
                buildDepth++;
                try
                {
                    build();
                }
                finally
                {
                    if (--buildDepth == 0)
                    {
                        List<GameObject> made = building.ToList();
                        building.Clear();
                        foreach (GameObject go in made)
                            go.pending = false;
                        Wake(made);
                    }
                }
            }
        }

        /// <summary>Runs build in prefab mode (every object made is a prefab, outside the scene); returns the root.</summary>
        public static GameObject Prefab(Func<GameObject> build)
        {
            lock (gate)
            {
                prefabDepth++;
                try
                {
                    return build();
                }
                finally
                {
                    prefabDepth--;
                }
            }
        }

        public static void RegisterPrefab(string resourcesPath, GameObject prefab)
        {
            lock (gate) Resources.prefabs[resourcesPath] = prefab;
        }

        /// <summary>One frame; game time advances 1/60 s times Time.timeScale.</summary>
        public static void Step()
        {
            lock (gate)
            {
                inFrame = true;
                try
                {
                    frameCount++;
                    Time.Advance(FixedStep * Time.timeScale);
                    Input.BeginFrame();
                    foreach (Component c in Running())
                    {
                        if (c.enabledSent && !c.started)
                        {
                            c.started = true;
                            Send(c, "Start");
                        }
                    }
                    for (fixedTime += Time.deltaTime; fixedTime >= FixedStep - 1e-6; fixedTime -= FixedStep)
                    {
                        Broadcast("FixedUpdate");
                        Physics.Triggers();
                    }
                    Broadcast("Update");
                    RunCoroutines(false);
                    Broadcast("LateUpdate");
                    RunCoroutines(true);
                    DestroyDue();
                    LoadsDue();
                }
                finally
                {
                    inFrame = false;
                }
                ProcessLoads();
                Input.EndFrame();
            }
        }

        public static void Run(int frames)
        {
            for (int i = 0; i < frames; i++)
                Step();
        }

        /// <summary>Runs Frames(seconds) frames.</summary>
        public static void RunSeconds(float seconds)
        {
            Run(Frames(seconds));
        }

        /// <summary>The frames that make up seconds of game time: ceil(seconds * 60).</summary>
        public static int Frames(float seconds)
        {
            return (int)Math.Ceiling(seconds * 60f - 1e-4f);
        }

        /// <summary>Input.GetKeyDown(key) is true during the next frame only.</summary>
        public static void PressKey(KeyCode key)
        {
            Input.Press(key);
        }

        public static void SetAxis(string name, float value)
        {
            Input.SetAxis(name, value);
        }

        // ---- Lifecycle ----

        /// <summary>Adds a new GameObject to the scene, the scene being built, or the prefabs.</summary>
        internal static void Register(GameObject go)
        {
            if (prefabDepth > 0)
            {
                go.prefab = true;
                prefabObjects.Add(go);
                return;
            }
            go.inScene = true;
            sceneObjects.Add(go);
            if (buildDepth > 0)
            {
                go.pending = true;
                building.Add(go);
            }
        }

        /// <summary>Awake (first time) and OnEnable or OnDisable, as the component's state now asks.</summary>
        internal static void Sync(Component c)
        {
            if (!Alive(c) && !c.awoken)
                return;
            if (Alive(c) && !c.awoken)
            {
                c.awoken = true;
                Send(c, "Awake");
            }
            bool on = Alive(c) && c.IsOn;
            if (on && !c.enabledSent)
            {
                c.enabledSent = true;
                Changed();
                Send(c, "OnEnable");
            }
            else if (!on && c.enabledSent)
            {
                c.enabledSent = false;
                Changed();
                Send(c, "OnDisable");
            }
            if (!Alive(c))
                StopCoroutines(c);
        }

        /// <summary>A component on a live, active object, not being destroyed.</summary>
        static bool Alive(Component c)
        {
            return !c.dying && !c.destroyed && c.owner.IsLive && c.owner.activeInHierarchy;
        }

        internal static void SyncTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                Sync(c);
            foreach (Transform child in go.transform.children.ToArray())
                SyncTree(child.gameObject);
        }

        /// <summary>Awake and OnEnable for new objects, in execution order.</summary>
        internal static void Wake(IEnumerable<GameObject> made)
        {
            foreach (Component c in Sorted(made.SelectMany(go => go.components)))
                Sync(c);
        }

        static List<Component> Sorted(IEnumerable<Component> components)
        {
            return components.OrderBy(c => Order(c.GetType())).ThenBy(c => c.GetInstanceID()).ToList();
        }

        static int Order(Type type)
        {
            int order;
            return executionOrder.TryGetValue(type, out order) ? order : 0;
        }

        static void Changed()
        {
            running = null;
            receivers.Clear();
        }

        /// <summary>Components that are enabled on live active objects, in execution order (do not change it).</summary>
        internal static List<Component> Running()
        {
            if (running == null)
                running = Sorted(sceneObjects.SelectMany(go => go.components).Where(c => c.enabledSent));
            return running;
        }

        static void Broadcast(string message)
        {
            List<KeyValuePair<Component, MethodInfo>> list;
            if (!receivers.TryGetValue(message, out list))
            {
                list = new List<KeyValuePair<Component, MethodInfo>>();
                foreach (Component c in Running())
                {
                    MethodInfo m = FindMessage(c.GetType(), message, 0);
                    if (m != null)
                        list.Add(new KeyValuePair<Component, MethodInfo>(c, m));
                }
                receivers[message] = list;
            }
            foreach (KeyValuePair<Component, MethodInfo> r in list)
                if (r.Key.enabledSent && r.Key.started)
                    Invoke(r.Key, r.Value, message);
        }

        /// <summary>Sends the message to every enabled component of the object.</summary>
        internal static void SendToObject(GameObject go, string message, params object[] args)
        {
            foreach (Component c in go.components.ToArray())
                if (c.enabledSent)
                    Send(c, message, args);
        }

        /// <summary>Calls the method named message (private too), with the arguments or with none.</summary>
        internal static void Send(Component c, string message, params object[] args)
        {
            MethodInfo m = FindMessage(c.GetType(), message, args.Length);
            if (m != null)
                Invoke(c, m, message, args);
        }

        static void Invoke(Component c, MethodInfo m, string message, params object[] args)
        {
            try
            {
                object result = m.Invoke(c, m.GetParameters().Length == 0 ? null : args);
                if (message == "Start" && result is IEnumerator && c is MonoBehaviour)
                    StartCoroutine((MonoBehaviour)c, (IEnumerator)result);
            }
            catch (TargetInvocationException e)
            {
                LogException(e.InnerException);
            }
        }

        static MethodInfo FindMessage(Type type, string name, int argCount)
        {
            Tuple<Type, string, int> key = Tuple.Create(type, name, argCount);
            MethodInfo found;
            if (messages.TryGetValue(key, out found))
                return found;
            for (Type t = type; t != typeof(Object) && found == null; t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && !m.IsGenericMethod
                        && (m.GetParameters().Length == 0 || m.GetParameters().Length == argCount));
            }
            messages[key] = found;
            return found;
        }

        internal static void LogException(Exception e)
        {
            Console.Out.WriteLine("Exception: " + e);
        }

        // ---- Destroy ----

        internal static void QueueDestroy(Object obj, float t)
        {
            lock (gate) destroyQueue.Add(new KeyValuePair<Object, double>(obj, Time.now + t));
        }

        static void DestroyDue()
        {
            KeyValuePair<Object, double> due;
            while ((due = destroyQueue.FirstOrDefault(d => d.Value <= Time.now)).Key != null)
            {
                destroyQueue.Remove(due);
                DestroyNow(due.Key);
            }
        }

        /// <summary>OnDisable to what was enabled, then the object (and its children) equals null.</summary>
        static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
                return;
            GameObject go = obj as GameObject;
            Component component = obj as Component;
            if (go != null)
            {
                List<GameObject> tree = new List<GameObject>();
                CollectTree(go, tree);
                foreach (GameObject g in tree)
                    g.dying = true;
                foreach (GameObject g in tree)
                    foreach (Component c in g.components.ToArray())
                        Sync(c);
                foreach (GameObject g in tree)
                {
                    g.destroyed = true;
                    foreach (Component c in g.components)
                        c.destroyed = true;
                    sceneObjects.Remove(g);
                }
                if (go.transform.parentT != null)
                    go.transform.parentT.children.Remove(go.transform);
            }
            else if (component != null)
            {
                if (component is Transform)
                    return;
                component.dying = true;
                Sync(component);
                component.destroyed = true;
                component.owner.components.Remove(component);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        static void CollectTree(GameObject go, List<GameObject> tree)
        {
            tree.Add(go);
            foreach (Transform child in go.transform.children)
                CollectTree(child.gameObject, tree);
        }

        // ---- Scenes ----

        /// <summary>LoadLevel / LoadLevelAdditive: at the end of the current frame, or at once outside a frame.</summary>
        internal static void RequestLoad(string name, bool additive)
        {
            lock (gate)
            {
                pendingLoads.Add(new KeyValuePair<string, bool>(name, additive));
                ProcessLoads();
            }
        }

        static void ProcessLoads()
        {
            if (inFrame || loading)
                return;
            loading = true;
            try
            {
                while (pendingLoads.Count > 0)
                {
                    KeyValuePair<string, bool> load = pendingLoads[0];
                    pendingLoads.RemoveAt(0);
                    LoadNow(load.Key, load.Value);
                }
            }
            finally
            {
                loading = false;
            }
        }

        /// <summary>LoadLevelAsync: progress climbs over three frames, then the scene loads and isDone.</summary>
        internal static AsyncOperation LoadAsync(string name)
        {
            lock (gate)
            {
                AsyncOperation op = new AsyncOperation();
                op.scene = name;
                asyncLoads.Add(op);
                return op;
            }
        }

        static void LoadsDue()
        {
            foreach (AsyncOperation op in asyncLoads.ToArray())
            {
                if (++op.frames < 4)
                {
                    op.progress = 0.3f * op.frames;
                    continue;
                }
                asyncLoads.Remove(op);
                LoadNow(op.scene, false);
                op.progress = 1f;
                op.isDone = true;
            }
        }

        /// <summary>A non-additive load destroys the scene's objects (not those kept by DontDestroyOnLoad), builds
        /// the scene and sends OnLevelWasLoaded(index).</summary>
        static void LoadNow(string name, bool additive)
        {
            int index = sceneNames.IndexOf(name);
            if (index < 0)
            {
                Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been registered.");
                return;
            }
            if (!additive)
            {
                foreach (GameObject go in sceneObjects.ToArray())
                    if (go.transform.parentT == null && !go.keep)
                        DestroyNow(go);
                CurrentScene = name;
            }
            Build(sceneBuilders[index]);
            if (!additive)
                foreach (Component c in Running())
                    if (c.enabledSent)
                        Send(c, "OnLevelWasLoaded", index);
        }
    }
}
