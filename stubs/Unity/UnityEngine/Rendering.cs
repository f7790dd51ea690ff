// Stand-in for Unity's drawing types (Camera, renderers, Material, Sprite, TextMesh, ParticleSystem, Animator, CanvasGroup, GUI): they keep their values, and nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;

        /// <summary>
        /// The first enabled camera on a live object tagged "MainCamera".
        /// </summary>
        public static Camera main
        {
            get
            {
                foreach (var go in EngineLoop.objects)
                    if (go.tag == "MainCamera" && go.live)
                        foreach (var c in go.components)
                            if (c is Camera camera && camera.enabled)
                                return camera;
                return null;
            }
        }

        /// <summary>
        /// A perspective projection onto a Screen.width by Screen.height screen; z is the depth.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float depth = Math.Abs(local.z) < 1E-6f ? 1E-6f : local.z;
            float scale = Screen.height / 2f / (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
            return new Vector3(Screen.width / 2f + local.x * scale / depth, Screen.height / 2f + local.y * scale / depth, local.z);
        }
    }

    public class Renderer : Component
    {
        Material materialValue;

        public bool enabled { get; set; } = true;

        public Material material
        {
            get { return materialValue ?? (materialValue = new Material()); }
        }
    }

    public class TrailRenderer : Renderer
    {
        /// <summary>
        /// Empty body: the stub keeps no trail points, whereas Unity's Clear removes every point of
        /// the trail.
        /// </summary>
        public void Clear()
        {
        }
    }

    public class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[0];

        public void SetVertexCount(int count)
        {
            Array.Resize(ref positions, count);
        }

        public void SetPosition(int index, Vector3 position)
        {
            positions[index] = position;
        }
    }

    public class Material : Object
    {
        internal Material()
        {
        }

        public Vector2 mainTextureScale { get; set; } = new Vector2(1, 1);

        public Vector2 mainTextureOffset { get; set; }
    }

    public sealed class Sprite : Object
    {
        internal Sprite()
        {
        }
    }

    public class TextMesh : Component
    {
        public string text { get; set; }
    }

    public class ParticleSystem : Component
    {
        bool emissionEnabled = true;
        bool playing;

        public float startLifetime { get; set; } = 5f;

        public float time { get; set; }

        public EmissionModule emission
        {
            get { return new EmissionModule(this); }
        }

        public void Play()
        {
            playing = true;
        }

        /// <summary>
        /// withChildren is ignored here and in Stop, whereas Unity also plays or stops the child
        /// particle systems. Only a flag changes, and time never advances.
        /// </summary>
        public void Play(bool withChildren)
        {
            Play();
        }

        public void Stop()
        {
            playing = false;
        }

        public void Stop(bool withChildren)
        {
            Stop();
        }

        public void Clear()
        {
            time = 0f;
        }

        public struct EmissionModule
        {
            readonly ParticleSystem system;

            internal EmissionModule(ParticleSystem system)
            {
                this.system = system;
            }

            public bool enabled
            {
                get { return system.emissionEnabled; }
                set { system.emissionEnabled = value; }
            }
        }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value)
        {
            // Only records the value; no state machine runs, unlike Unity's Animator.
            bools[name] = value;
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public bool blocksRaycasts { get; set; } = true;
    }

    public enum TextAnchor
    {
        UpperLeft
    }

    public sealed class GUIStyleState
    {
        public Color textColor { get; set; }
    }

    public sealed class GUIStyle
    {
        public TextAnchor alignment { get; set; }

        public int fontSize { get; set; }

        public GUIStyleState normal { get; } = new GUIStyleState();
    }

    public static class GUI
    {
        /// <summary>
        /// Empty body: nothing is drawn, whereas Unity draws the label during OnGUI.
        /// </summary>
        public static void Label(Rect position, string text, GUIStyle style)
        {
        }
    }
}
