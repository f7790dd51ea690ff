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
    /// Runs frames of 1/30 s, kept in pace with the wall clock, and carries out the commands
    /// between them.
    /// </summary>
    public class CommandRunner
    {
        const float FrameTime = 1f / 30f;
        const float MaxFrameTime = 0.1f;

        readonly TextWriter output;
        readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
        double lastFrame;
        double gameTime;

        /// <summary>
        /// A frame lasts as long on the wall clock as in game time, as the game's timers that run
        /// on real time (guns, abilities, the server's rounds) need. Off, each frame is 1/30 s of
        /// game time followed by a short sleep so that network replies keep up.
        /// </summary>
        public bool KeepPace { get; set; } = true;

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
                case "click":
                    Click(words[1]);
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
        /// event at that screen point; where no method takes that many, a single text takes them
        /// all, spaces between). "Type#N.Method" calls it on the N-th, counting from 1, for rows of
        /// the same kind.
        /// </summary>
        public void Tap(string target, params string[] args)
        {
            int dot = target.LastIndexOf('.');
            string typeName = Nth(target.Substring(0, dot), out int skip);
            string methodName = target.Substring(dot + 1);
            var component = UnityEngine.Object.FindObjectsOfType<Component>().Where(c => c.GetType().Name == typeName || c.GetType().FullName == typeName).Skip(skip).FirstOrDefault();
            if (component == null)
            {
                output.WriteLine("tap: no active " + typeName);
                return;
            }
            var methods = component.GetType().GetMethods().Where(m => m.Name == methodName).ToList();
            var method = methods.FirstOrDefault(m => m.GetParameters().Length == args.Length);
            if (method == null && args.Length > 1)
            {
                method = methods.FirstOrDefault(m => m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType == typeof(string));
                args = method == null ? args : new[] { string.Join(" ", args) };
            }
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
        /// Presses the Button at that object path, as "screen" prints it, through its onClick, if
        /// it is interactable. "PATH#N" presses the N-th of the rows at the same path.
        /// </summary>
        public void Click(string target)
        {
            string path = Nth(target, out int skip);
            var button = UnityEngine.Object.FindObjectsOfType<Button>().Where(b => PathOf(b.transform) == path).Skip(skip).FirstOrDefault();
            if (button == null)
                output.WriteLine("click: no active button " + target);
            else if (!button.interactable)
                output.WriteLine("click: " + target + " is not interactable");
            else
                button.onClick.Invoke();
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
            for (double end = gameTime + seconds - FrameTime / 2; gameTime < end;)
                RunFrame();
        }

        /// <summary>
        /// Keeping pace, a frame waits for its 1/30 s on the wall clock and lasts as long as has
        /// passed since the last one, up to 0.1 s.
        /// </summary>
        public void RunFrame()
        {
            float frameTime = FrameTime;
            if (KeepPace)
            {
                double wait = lastFrame + FrameTime - clock.Elapsed.TotalSeconds;
                if (wait > 0)
                    Thread.Sleep(TimeSpan.FromSeconds(wait));
                double now = clock.Elapsed.TotalSeconds;
                frameTime = (float)Math.Min(now - lastFrame, MaxFrameTime);
                lastFrame = now;
            }
            gameTime += frameTime;
            EngineLoop.RunFrame(frameTime);
            if (!KeepPace)
                Thread.Sleep(5);
        }

        /// <summary>
        /// "NAME#N" gives NAME and the N - 1 matches before the N-th to skip; a plain NAME skips none.
        /// </summary>
        static string Nth(string target, out int skip)
        {
            int hash = target.LastIndexOf('#');
            skip = hash < 0 ? 0 : int.Parse(target.Substring(hash + 1)) - 1;
            return hash < 0 ? target : target.Substring(0, hash);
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
