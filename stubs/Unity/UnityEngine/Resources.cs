// Stand-in for Unity's Resources: loads from a table of prefab factories that the start fills.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Resources
    {
        /// <summary>
        /// Path to factory. A factory runs once, on the first Load of its path: what it makes is a
        /// prefab asset, in no scene and sent no messages, whose null serialized fields get
        /// placeholders when it returns. The result is kept until EngineLoop.Reset.
        /// </summary>
        public static Dictionary<string, Func<Object>> Table = new Dictionary<string, Func<Object>>();

        internal static readonly Dictionary<(string, Type), Object> loaded = new Dictionary<(string, Type), Object>();

        /// <summary>
        /// A path missing from the table loads as null for a GameObject, as a blank placeholder of the
        /// asked type for art (Sprite, AudioClip, …).
        /// </summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            Object asset;
            if (!loaded.TryGetValue((path, null), out asset))
            {
                Func<Object> factory;
                if (Table.TryGetValue(path, out factory))
                    EngineLoop.Build(() => asset = factory(), true);
                loaded[(path, null)] = asset;
            }
            if (asset != null)
                return systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
            if (systemTypeInstance == typeof(GameObject) || typeof(Component).IsAssignableFrom(systemTypeInstance) || systemTypeInstance.IsAbstract)
                return null;
            if (!loaded.TryGetValue((path, systemTypeInstance), out asset))
            {
                asset = (Object)Activator.CreateInstance(systemTypeInstance, true);
                asset.nameValue = path.Substring(path.LastIndexOf('/') + 1);
                loaded[(path, systemTypeInstance)] = asset;
            }
            return asset;
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }
    }
}
