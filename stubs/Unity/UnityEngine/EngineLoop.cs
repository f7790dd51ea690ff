// Stand-in for Unity's player loop: the object registry, the script messages and the frame that the start and the tests run.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Collider> colliders = new List<Collider>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static int frame;
        static readonly List<MonoBehaviour> enabledScripts = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> startQueue = new List<MonoBehaviour>();
        static readonly List<Action> loads = new List<Action>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        // Objects made while a scene builder or a resource factory runs, filled and woken when it returns.
        static List<GameObject> created;
        static bool makingAssets;
        static int building;
        static bool inFrame;
        static bool loading;
        static float fixedTime;

        /// <summary>
        /// One frame: Start for new scripts, FixedUpdate with trigger checks, Update, coroutines,
        /// LateUpdate, OnGUI, end-of-frame coroutines, then Destroy calls and scene loads.
        /// </summary>
        public static void RunFrame(float deltaTime = 1f / 30f)
        {
            inFrame = true;
            frame++;
            float dt = deltaTime * Time.timeScale;
            Time.time += dt;
            StartPending();
            for (fixedTime += dt; fixedTime >= Time.fixedDeltaTime; fixedTime -= Time.fixedDeltaTime)
            {
                Time.deltaTime = Time.fixedDeltaTime;
                Call("FixedUpdate");
                Physics.Step();
            }
            Time.deltaTime = dt;
            StartPending();
            Call("Update");
            StepCoroutines(false);
            Call("LateUpdate");
            Call("OnGUI");
            StepCoroutines(true);
            for (int i = 0; i < destroyQueue.Count; i++)
                DestroyNow(destroyQueue[i]);
            destroyQueue.Clear();
            inFrame = false;
            RunLoads();
        }

        /// <summary>
        /// Destroys every object and forgets scenes, time, loaded resources and the PlayerPrefs cache.
        /// The scene and resource tables stay.
        /// </summary>
        public static void Reset()
        {
            foreach (var go in objects.ToArray())
                DestroyNow(go);
            objects.Clear();
            colliders.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            enabledScripts.Clear();
            startQueue.Clear();
            loads.Clear();
            created = null;
            makingAssets = inFrame = loading = false;
            building = frame = 0;
            fixedTime = 0f;
            Time.time = Time.deltaTime = 0f;
            Time.timeScale = 1f;
            Time.fixedDeltaTime = 0.02f;
            Physics.overlaps.Clear();
            SceneManager.active = default(Scene);
            Resources.loaded.Clear();
            PlayerPrefs.prefs = null;
        }

        internal static void Register(GameObject go)
        {
            go.hidden = makingAssets;
            if (!makingAssets)
                objects.Add(go);
            created?.Add(go);
        }

        /// <summary>
        /// Runs a scene builder (or, with asAssets, a prefab factory), then fills the placeholders of
        /// what it made and wakes the scene objects, so the builder sets fields before Awake.
        /// </summary>
        internal static void Build(Action builder, bool asAssets)
        {
            var outerCreated = created;
            var outerAssets = makingAssets;
            var made = created = new List<GameObject>();
            makingAssets = asAssets;
            if (!asAssets)
                building++;
            try
            {
                builder();
            }
            finally
            {
                created = outerCreated;
                makingAssets = outerAssets;
                if (!asAssets)
                    building--;
            }
            foreach (var go in made)
                foreach (var c in go.components.ToArray())
                    Serializer.Fill(c);
            if (!asAssets && building == 0)
                foreach (var go in objects.ToArray())
                    if (go.transform.parentValue is null)
                        SyncTree(go);
        }

        /// <summary>
        /// A scene load: at once outside a frame, at the end of the frame inside one (or always, if
        /// asked). Loads asked for while one runs wait for it.
        /// </summary>
        internal static void Later(Action load, bool always)
        {
            loads.Add(load);
            if (!inFrame && !always)
                RunLoads();
        }

        static void RunLoads()
        {
            if (loading)
                return;
            loading = true;
            try
            {
                while (loads.Count > 0)
                {
                    var load = loads[0];
                    loads.RemoveAt(0);
                    load();
                }
            }
            finally
            {
                loading = false;
            }
        }

        internal static void SyncTree(GameObject go)
        {
            if (building > 0)
                return;
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour b)
                    Sync(b);
            foreach (var child in go.transform.children.ToArray())
                SyncTree(child.gameObject);
        }

        /// <summary>
        /// Brings a script's messages in line with its object: Awake once when first live, then
        /// OnEnable or OnDisable when its live-and-enabled state changes.
        /// </summary>
        internal static void Sync(MonoBehaviour b)
        {
            if (building > 0 || b.destroyed)
                return;
            if (b.gameObject.live && !b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            bool live = b.gameObject.live;
            if (!live)
                foreach (var co in b.routines.ToArray())
                    co.Stop();
            bool on = live && b.enabled && !b.destroyed;
            if (on == b.onEnabled)
                return;
            b.onEnabled = on;
            if (on)
            {
                enabledScripts.Add(b);
                if (!b.started)
                    startQueue.Add(b);
                Send(b, "OnEnable");
            }
            else
            {
                enabledScripts.Remove(b);
                Send(b, "OnDisable");
            }
        }

        internal static void DestroyNow(Object o)
        {
            if (o is null || o.destroyed)
                return;
            if (o is GameObject go)
            {
                // As in Unity, every script's OnDestroy runs while its siblings are still there.
                var all = go.components.ToArray();
                foreach (var c in all)
                    Kill(c, false);
                foreach (var c in all)
                    c.destroyed = true;
                foreach (var child in go.transform.children.ToArray())
                    DestroyNow(child.gameObject);
                go.transform.parentValue?.children.Remove(go.transform);
                go.destroyed = go.transform.destroyed = true;
                objects.Remove(go);
            }
            else if (o is Component c)
            {
                if (c is Transform)
                    return;
                Kill(c, true);
                c.gameObject.components.Remove(c);
            }
            else
                o.destroyed = true;
        }

        static void Kill(Component c, bool mark)
        {
            if (c is Transform)
                return;
            if (c is MonoBehaviour b)
            {
                foreach (var co in b.routines.ToArray())
                    co.Stop();
                if (b.onEnabled)
                {
                    b.onEnabled = false;
                    enabledScripts.Remove(b);
                    Send(b, "OnDisable");
                }
                if (b.awoken)
                    Send(b, "OnDestroy");
            }
            if (c is Collider collider)
                colliders.Remove(collider);
            if (mark)
                c.destroyed = true;
        }

        static void StartPending()
        {
            while (startQueue.Count > 0)
            {
                var batch = startQueue.ToArray();
                startQueue.Clear();
                foreach (var b in batch)
                {
                    if (!b.onEnabled || b.started)
                        continue;
                    b.started = true;
                    Send(b, "OnApplicationPause", false);
                    Send(b, "Start");
                }
            }
        }

        static void Call(string message)
        {
            foreach (var b in enabledScripts.ToArray())
                if (b.onEnabled && b.started)
                    Send(b, message);
        }

        static void StepCoroutines(bool endOfFrame)
        {
            foreach (var co in coroutines.ToArray())
                if (co.Ready(endOfFrame))
                    co.Advance();
            coroutines.RemoveAll(co => co.done);
        }

        /// <summary>
        /// Calls a message method by reflection, public or not, declared on the script's class or a
        /// base class. An exception is logged and the frame goes on, as in Unity.
        /// </summary>
        internal static void Send(Component c, string message, params object[] args)
        {
            var type = c.GetType();
            MethodInfo method;
            if (!messages.TryGetValue((type, message), out method))
            {
                for (var t = type; method == null && t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
                    foreach (var m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                        if (m.Name == message && m.GetParameters().Length == args.Length)
                            method = m;
                messages[(type, message)] = method;
            }
            if (method == null)
                return;
            try
            {
                method.Invoke(c, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }
    }
}
