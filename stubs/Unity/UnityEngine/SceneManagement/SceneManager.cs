// Stand-in for Unity's SceneManager, Scene and LoadSceneMode: scenes are built by code from a table that the start fills.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene
    {
        internal Scene(string name)
        {
            this.name = name;
        }

        public string name { get; }
    }

    public static class SceneManager
    {
        /// <summary>
        /// Scene name to builder. A builder makes the scene's objects and components and sets their
        /// fields; when it returns, null serialized fields get placeholders, then Awake and OnEnable
        /// run, and Start on the next frame.
        /// </summary>
        public static Dictionary<string, Action> SceneBuilders = new Dictionary<string, Action>();

        internal static Scene active;

        public static Scene GetActiveScene()
        {
            return active;
        }

        public static void LoadScene(string sceneName)
        {
            LoadScene(sceneName, LoadSceneMode.Single);
        }

        /// <summary>
        /// At once between frames, at the end of the frame inside one. A single load first destroys
        /// every object not kept by DontDestroyOnLoad.
        /// </summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            if (Known(sceneName))
                EngineLoop.Later(() => Load(sceneName, mode), false);
        }

        /// <summary>
        /// Loads at the end of the current (or next) frame; isDone turns true after the load.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            if (!Known(sceneName))
                return null;
            var operation = new AsyncOperation();
            EngineLoop.Later(() =>
            {
                Load(sceneName, LoadSceneMode.Single);
                operation.done = true;
            }, true);
            return operation;
        }

        static bool Known(string sceneName)
        {
            if (SceneBuilders.ContainsKey(sceneName))
                return true;
            Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
            return false;
        }

        static void Load(string sceneName, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (var go in EngineLoop.objects.ToArray())
                    if (go.transform.parent is null && !go.keep)
                        EngineLoop.DestroyNow(go);
                active = new Scene(sceneName);
            }
            EngineLoop.Build(SceneBuilders[sceneName], false);
        }
    }
}
