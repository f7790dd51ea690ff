// Part of the start: what the scene builders share, in place of the scenes' saved objects.
using System;
using UnityEngine;
using UnityEngine.UI;
using WarWings.Controllers;
using WarWings.Mediators;
using WarWings.Network;

namespace WarWings.Host.Scenes
{
    /// <summary>
    /// Makes scene objects while a builder runs. Fields left unset get blank placeholders when
    /// the builder returns, so only what must really work is made here.
    /// </summary>
    public static class SceneParts
    {
        /// <summary>
        /// A named object with the given components, under parent when one is given.
        /// </summary>
        public static GameObject Make(string name, Transform parent, params Type[] components)
        {
            var go = new GameObject(name, components);
            if (parent != null)
                go.transform.SetParent(parent, false);
            return go;
        }

        public static T Make<T>(string name, Transform parent = null) where T : Component
        {
            return Make(name, parent, typeof(T)).GetComponent<T>();
        }

        public static Text Text(string name, Transform parent, string text = "")
        {
            var result = Make<Text>(name, parent);
            result.text = text;
            return result;
        }

        /// <summary>
        /// The scene's mediator with a settings asset for the NetworkManager, and its controller on
        /// the same object.
        /// </summary>
        public static TMediator Mediator<TMediator, TController>(string name)
            where TMediator : MediatorBase
            where TController : ControllerBase<TMediator>
        {
            var mediator = Make<TMediator>(name);
            mediator.ServerSettings = new ServerSettings();
            mediator.gameObject.AddComponent<TController>().MediatorGameObject = mediator.gameObject;
            return mediator;
        }
    }
}
