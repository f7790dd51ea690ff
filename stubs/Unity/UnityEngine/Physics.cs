// Stand-in for Unity's physics: colliders as axis-aligned boxes, trigger contacts, ray and sphere casts, layers.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool isTrigger { get; set; }

        /// <summary>
        /// The world-space box around the collider.
        /// </summary>
        public Bounds bounds
        {
            get { return WorldBounds(); }
        }

        internal virtual Bounds WorldBounds()
        {
            return new Bounds(transform.position, Vector3.zero);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }

        public Vector3 size { get; set; } = Vector3.one;

        internal override Bounds WorldBounds()
        {
            var t = transform;
            var half = Vector3.Scale(t.lossyScale, size) * 0.5f;
            var q = t.rotation;
            var ax = q * new Vector3(half.x, 0, 0);
            var ay = q * new Vector3(0, half.y, 0);
            var az = q * new Vector3(0, 0, half.z);
            var extents = new Vector3(
                Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x),
                Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y),
                Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
            return new Bounds(t.TransformPoint(center), extents);
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }

        public float radius { get; set; } = 0.5f;

        internal override Bounds WorldBounds()
        {
            var s = transform.lossyScale;
            float r = radius * Mathf.Max(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
            return new Bounds(transform.TransformPoint(center), new Vector3(r, r, r));
        }
    }

    public class Rigidbody : Component
    {
        /// <summary>
        /// Stored only: nothing in this stub moves a body or applies gravity, whereas Unity
        /// simulates every non-kinematic Rigidbody.
        /// </summary>
        public bool isKinematic { get; set; }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }

        public float distance { get; internal set; }

        public Collider collider { get; internal set; }

        public Transform transform
        {
            get { return collider?.transform; }
        }
    }

    public static class Physics
    {
        internal static readonly HashSet<(Collider, Collider)> overlaps = new HashSet<(Collider, Collider)>();

        /// <summary>
        /// After each FixedUpdate: OnTriggerEnter on both objects' scripts for every pair of live
        /// colliders, one of them a trigger, whose boxes have just begun to overlap.
        /// </summary>
        internal static void Step()
        {
            var live = EngineLoop.colliders.FindAll(c => c.gameObject.live);
            var boxes = live.ConvertAll(c => c.WorldBounds());
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                {
                    var a = live[i];
                    var b = live[j];
                    // Only the world boxes are compared, and no Rigidbody is needed. Unity tests
                    // the real shapes and sends trigger messages only when one of the two objects
                    // has a Rigidbody. OnTriggerStay and OnTriggerExit are never sent here.
                    if ((!a.isTrigger && !b.isTrigger) || a.gameObject == b.gameObject || !boxes[i].Intersects(boxes[j]))
                        continue;
                    var pair = a.id < b.id ? (a, b) : (b, a);
                    now.Add(pair);
                    if (overlaps.Contains(pair))
                        continue;
                    Tell(a, b);
                    Tell(b, a);
                }
            overlaps.Clear();
            overlaps.UnionWith(now);
        }

        static void Tell(Collider self, Collider other)
        {
            if (!self.gameObject.live)
                return;
            foreach (var c in self.gameObject.components.ToArray())
                if (c is MonoBehaviour)
                    EngineLoop.Send(c, "OnTriggerEnter", other);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return SphereCast(origin, 0f, direction, out hitInfo, maxDistance, layerMask);
        }

        /// <summary>
        /// The nearest live collider on the mask whose box, grown by the radius, the ray enters
        /// within maxDistance. A box that holds the origin is not hit, as in Unity.
        /// </summary>
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            var d = direction.normalized;
            float best = float.MaxValue;
            foreach (var c in EngineLoop.colliders)
            {
                if (!c.gameObject.live || (layerMask & (1 << c.gameObject.layer)) == 0)
                    continue;
                var box = c.WorldBounds();
                var grow = new Vector3(radius, radius, radius);
                // Every collider is tested as its world box, so a SphereCollider is hit at its
                // bounding cube. The cast widens that box by the radius on each axis, corners
                // included, unlike Unity, which tests the real shapes.
                float enter = Enter(origin, d, box.min - grow, box.max + grow);
                if (enter >= 0 && enter <= maxDistance && enter < best)
                {
                    best = enter;
                    hitInfo = new RaycastHit { point = origin + d * enter, distance = enter, collider = c };
                }
            }
            return best != float.MaxValue;
        }

        static float Enter(Vector3 o, Vector3 d, Vector3 min, Vector3 max)
        {
            float near = float.MinValue, far = float.MaxValue;
            float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, mins = { min.x, min.y, min.z }, maxs = { max.x, max.y, max.z };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(ds[i]) < 1E-9f)
                {
                    if (os[i] < mins[i] || os[i] > maxs[i])
                        return -1;
                    continue;
                }
                float t1 = (mins[i] - os[i]) / ds[i], t2 = (maxs[i] - os[i]) / ds[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            return near <= far ? near : -1;
        }
    }

    public static class LayerMask
    {
        /// <summary>
        /// A fixed table takes the place of the layer names Unity reads from the project's
        /// settings.
        /// </summary>
        static readonly Dictionary<string, int> layers = new Dictionary<string, int>
        {
            { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 },
            { "TeamA", 8 }, { "TeamB", 9 }, { "TeamNone", 10 }
        };

        public static int NameToLayer(string layerName)
        {
            int layer;
            return layers.TryGetValue(layerName, out layer) ? layer : -1;
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (var n in layerNames)
                if (layers.ContainsKey(n))
                    mask |= 1 << layers[n];
            return mask;
        }
    }
}
