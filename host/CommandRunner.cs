// Part of the start: the commands read between frames (tap, screen, scene, wait, quit).
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace WarWings.Host
{
    /// <summary>
    /// Runs frames of 1/30 s of game time, sleeping a little after each so that network replies
    /// keep up, and carries out the commands between them.
    /// </summary>
    public class CommandRunner
    {
        const float FrameTime = 1f / 30f;

        readonly TextWriter output;

        public CommandRunner(TextWriter output)
        {
            this.output = output;
        }

        /// <summary>
        /// A reader thread queues the input lines, so frames go on while none comes. Ends on quit
        /// or at the end of the input.
        /// </summary>
        public void Run(TextReader input)
        {
            var lines = new BlockingCollection<string>();
            new Thread(() =>
            {
                string line;
                while ((line = input.ReadLine()) != null)
                    lines.Add(line);
                lines.CompleteAdding();
            }) { IsBackground = true }.Start();

            while (!lines.IsCompleted)
            {
                string line;
                if (!lines.TryTake(out line))
                    RunFrame();
                else if (!Execute(line))
                    return;
            }
        }

        /// <summary>
        /// Carries out one command line; false for quit.
        /// </summary>
        public bool Execute(string line)
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                return true;
            switch (words[0])
            {
                case "tap":
                    Tap(words[1], words.Skip(2).ToArray());
                    break;
                case "screen":
                    Screen();
                    break;
                case "scene":
                    LoadScene(words[1]);
                    break;
                case "wait":
                    Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
                    break;
                case "quit":
                    return false;
                default:
                    output.WriteLine("Unknown command: " + line);
                    break;
            }
            return true;
        }

        /// <summary>
        /// "Type.Method": calls the public method on the first active component of that type, as a
        /// button would, with the arguments converted to its parameter types ("x,y" for a pointer
        /// event at that screen point). "Type#N.Method" calls it on the N-th, counting from 1, for
        /// rows of the same kind.
        /// </summary>
        public void Tap(string target, params string[] args)
        {
            int dot = target.LastIndexOf('.');
            string typeName = target.Substring(0, dot);
            string methodName = target.Substring(dot + 1);
            int hash = typeName.IndexOf('#');
            int skip = hash < 0 ? 0 : int.Parse(typeName.Substring(hash + 1)) - 1;
            typeName = hash < 0 ? typeName : typeName.Substring(0, hash);
            var component = UnityEngine.Object.FindObjectsOfType<Component>().Where(c => c.GetType().Name == typeName || c.GetType().FullName == typeName).Skip(skip).FirstOrDefault();
            if (component == null)
            {
                output.WriteLine("tap: no active " + typeName);
                return;
            }
            var method = component.GetType().GetMethods().FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == args.Length);
            if (method == null)
            {
                output.WriteLine("tap: " + typeName + " has no public " + methodName + " taking " + args.Length + " arguments");
                return;
            }
            var parameters = method.GetParameters();
            var values = new object[args.Length];
            for (int i = 0; i < args.Length; i++)
            {
                var type = parameters[i].ParameterType;
                values[i] = type.IsEnum ? Enum.Parse(type, args[i]) : type == typeof(PointerEventData) ? Pointer(args[i]) : Convert.ChangeType(args[i], type, CultureInfo.InvariantCulture);
            }
            try
            {
                method.Invoke(component, values);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        /// <summary>
        /// Every enabled Text on an active object, as "object path: text".
        /// </summary>
        public void Screen()
        {
            foreach (var text in UnityEngine.Object.FindObjectsOfType<Text>())
                if (text.enabled)
                    output.WriteLine(PathOf(text.transform) + ": " + text.text);
        }

        public void LoadScene(string name)
        {
            SceneManager.LoadScene(name);
        }

        /// <summary>
        /// Runs frames for this many seconds of game time.
        /// </summary>
        public void Wait(float seconds)
        {
            for (int frames = (int)Math.Round(seconds / FrameTime); frames > 0; frames--)
                RunFrame();
        }

        public void RunFrame()
        {
            EngineLoop.RunFrame(FrameTime);
            Thread.Sleep(5);
        }

        /// <summary>
        /// A pointer event at the screen point "x,y", for the handlers of the joystick and buttons.
        /// </summary>
        static PointerEventData Pointer(string point)
        {
            var xy = point.Split(',').Select(v => float.Parse(v, CultureInfo.InvariantCulture)).ToArray();
            return new PointerEventData { position = new Vector2(xy[0], xy[1]) };
        }

        static string PathOf(Transform transform)
        {
            var path = new StringBuilder(transform.name);
            for (var parent = transform.parent; parent != null; parent = parent.parent)
                path.Insert(0, parent.name + "/");
            return path.ToString();
        }
    }
}
