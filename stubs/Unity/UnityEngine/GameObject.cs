// Stand-in for Unity's GameObject: components, activity, tags, layers and Find.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        // A prefab asset or a placeholder: part of no scene, so never found and never sent messages.
        internal bool hidden;
        // A placeholder or a copy of one: GetComponent adds a blank component when none is there.
        internal bool blank;
        // Kept by DontDestroyOnLoad.
        internal bool keep;
        readonly Transform transformValue;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (var type in components)
                AddComponent(type);
        }

        internal GameObject(string name, bool placeholder)
        {
            nameValue = name;
            transformValue = new RectTransform();
            transformValue.gameObjectValue = this;
            components.Add(transformValue);
            if (placeholder)
            {
                hidden = blank = true;
                activeSelfValue = false;
            }
            else
                EngineLoop.Register(this);
        }

        public Transform transform
        {
            get { return transformValue; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        /// <summary>
        /// Any string is accepted here, while Unity throws a UnityException for a tag that is not
        /// defined.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public int layer { get; set; }

        public bool activeSelf
        {
            get { return activeSelfValue; }
        }

        public bool activeInHierarchy
        {
            get { return activeSelfValue && (transformValue.parentValue is null || transformValue.parentValue.gameObject.activeInHierarchy); }
        }

        internal bool live
        {
            get { return !destroyed && activeInHierarchy && !transformValue.root.gameObject.hidden; }
        }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value)
                return;
            activeSelfValue = value;
            EngineLoop.SyncTree(this);
        }

        public static GameObject Find(string name)
        {
            foreach (var go in EngineLoop.objects)
                if (go.nameValue == name && go.live)
                    return go;
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // An unknown tag gives an empty array here, while Unity throws a UnityException for a
            // tag that is not defined.
            return EngineLoop.objects.FindAll(go => go.tag == tag && go.live).ToArray();
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            var c = Add(componentType);
            if (c is MonoBehaviour b)
                EngineLoop.Sync(b);
            return c;
        }

        /// <summary>
        /// Attaches without sending messages. Every object has a RectTransform, which answers for Transform.
        /// </summary>
        internal Component Add(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType))
                return transformValue;
            var c = (Component)Activator.CreateInstance(componentType, true);
            c.gameObjectValue = this;
            components.Add(c);
            if (c is Collider collider)
                EngineLoop.colliders.Add(collider);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (var c in components)
                if (c is T found)
                    return found;
            return Blank<T>();
        }

        public T GetComponentInChildren<T>()
        {
            var all = GetComponentsInChildren<T>();
            return all.Length > 0 ? all[0] : Blank<T>();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(found, includeInactive);
            return found.ToArray();
        }

        void Collect<T>(List<T> found, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
                return;
            foreach (var c in components)
                if (c is T t)
                    found.Add(t);
            foreach (var child in transformValue.children)
                child.gameObject.Collect(found, includeInactive);
        }

        T Blank<T>()
        {
            if (!blank || !typeof(Component).IsAssignableFrom(typeof(T)) || typeof(T).IsAbstract)
                return default(T);
            var c = Add(typeof(T));
            Serializer.Fill(c);
            if (c is MonoBehaviour b)
                EngineLoop.Sync(b);
            return (T)(object)c;
        }
    }
}
