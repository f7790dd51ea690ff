// Part of the start: what the scene builders share, in place of the scenes' saved objects.
using System;
using UnityEngine;
using UnityEngine.UI;
using WarWings.Controllers;
using WarWings.Controls;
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

        /// <summary>
        /// The joystick with its outer image and the inner one that a drag moves.
        /// </summary>
        public static JoyStickController Joystick(Transform parent)
        {
            var joystick = Make<JoyStickController>("Joystick", parent);
            joystick.JoystickGameObject = joystick.gameObject;
            joystick.JoystickOut = Make<Image>("JoystickOut", joystick.transform);
            joystick.JoystickIn = Make<Image>("JoystickIn", joystick.JoystickOut.transform);
            return joystick;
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

        /// <summary>
        /// A MainScreen panel under the panel controller, named after its type unless a name is
        /// given (a type with other names may print any of them).
        /// </summary>
        public static T Panel<T>(MainMenuMediator mediator, MyPanelType type, string name = null) where T : MyPanel
        {
            var panel = Make<T>(name ?? type.ToString(), mediator.PanelController.transform);
            panel.Type = type;
            panel.Mediator = mediator;
            return panel;
        }

        /// <summary>
        /// A named object, inactive until the game shows it.
        /// </summary>
        public static GameObject Hidden(string name, Transform parent)
        {
            var hidden = Make(name, parent);
            hidden.SetActive(false);
            return hidden;
        }

        /// <summary>
        /// The inactive holder of templates, under parent or at the root: the templates never
        /// live, their copies do where the code puts them.
        /// </summary>
        public static Transform Templates(Transform parent)
        {
            return Hidden("Templates", parent).transform;
        }

        /// <summary>
        /// An empty object at (x, y) under parent or at the root: a point the game finds or a
        /// border it reads.
        /// </summary>
        public static Transform Point(string name, Transform parent, float x, float y)
        {
            var point = Make(name, parent).transform;
            point.localPosition = new Vector3(x, y, 0);
            return point;
        }

        /// <summary>
        /// A message box whose panel starts hidden, with the message text in it when asked for.
        /// </summary>
        public static InfoPanel Info(string name, Transform parent, bool withText)
        {
            var info = Make<InfoPanel>(name, parent);
            info.PanelObject = Hidden("Panel", info.transform);
            if (withText)
                info.TextOnPanel = Text("Text", info.PanelObject.transform);
            return info;
        }
    }
}
