// Stand-in for UnityEngine's plain physics (Unity is not here): box colliders (axis-aligned: world box =
// position + center, size; rotation and scale ignored), Rigidbody (velocity only), Physics.Raycast against the
// boxes, and trigger enter: a trigger box that starts to overlap another collider, where one of the two has a
// Rigidbody (on its object or a parent), sends OnTriggerEnter to both objects (and to a Rigidbody's object).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool isTrigger { get; set; }

        internal Rigidbody Body
        {
            get { return GetComponentInParent<Rigidbody>(); }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }

        public Vector3 size { get; set; } = Vector3.one;

        internal float[] Min
        {
            get { return Corner(-0.5f); }
        }

        internal float[] Max
        {
            get { return Corner(0.5f); }
        }

        float[] Corner(float half)
        {
            Vector3 c = transform.position + center;
            return new[] { c.x + half * size.x, c.y + half * size.y, c.z + half * size.z };
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
    }

    public struct LayerMask
    {
        int mask;

        public int value
        {
            get { return mask; }
            set { mask = value; }
        }

        /// <summary>
        /// Only int to LayerMask converts here; Unity's LayerMask also converts implicitly back to
        /// int.
        /// </summary>
        public static implicit operator LayerMask(int intVal)
        {
            LayerMask m;
            m.mask = intVal;
            return m;
        }
    }

    public struct RaycastHit
    {
        internal Vector3 hitPoint;
        internal float hitDistance;
        internal Collider hitCollider;

        public Vector3 point
        {
            get { return hitPoint; }
        }

        public float distance
        {
            get { return hitDistance; }
        }

        public Collider collider
        {
            get { return hitCollider; }
        }

        public Transform transform
        {
            get { return hitCollider != null ? hitCollider.transform : null; }
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~4; // every layer but Ignore Raycast

        internal static readonly HashSet<Tuple<int, int>> overlaps = new HashSet<Tuple<int, int>>();

        /// <summary>The nearest box in front of the origin (boxes that hold the origin are not hit) whose object's
        /// layer is in the mask.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo,
            float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = new RaycastHit();
            float length = direction.magnitude;
            if (length == 0f)
                return false;
            float[] o = { origin.x, origin.y, origin.z };
            float[] d = { direction.x / length, direction.y / length, direction.z / length };
            float best = maxDistance;
            lock (Engine.Gate)
            {
                foreach (BoxCollider box in Boxes())
                {
                    int layer = box.gameObject.layer;
                    if (layer < 0 || layer > 31 || (layerMask & (1 << layer)) == 0)
                        continue;
                    float[] min = box.Min, max = box.Max;
                    float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
                    for (int i = 0; i < 3; i++)
                    {
                        if (d[i] == 0f)
                        {
                            if (o[i] < min[i] || o[i] > max[i])
                                exit = float.NegativeInfinity;
                            continue;
                        }
                        float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
                        enter = Math.Max(enter, Math.Min(t1, t2));
                        exit = Math.Min(exit, Math.Max(t1, t2));
                    }
                    if (enter >= 0f && enter <= exit && enter <= best)
                    {
                        best = enter;
                        hitInfo.hitDistance = enter;
                        hitInfo.hitPoint = origin + new Vector3(d[0], d[1], d[2]) * enter;
                        hitInfo.hitCollider = box;
                    }
                }
            }
            return hitInfo.hitCollider != null;
        }

        /// <summary>Boxes on live, active scene objects.</summary>
        static List<BoxCollider> Boxes()
        {
            return Engine.Running().OfType<BoxCollider>().ToList();
        }

        /// <summary>Run by the frame loop after each FixedUpdate.</summary>
        internal static void Triggers()
        {
            List<BoxCollider> boxes = Boxes();
            Rigidbody[] bodies = boxes.Select(b => b.Body).ToArray();
            float[][] mins = boxes.Select(b => b.Min).ToArray(), maxs = boxes.Select(b => b.Max).ToArray();
            List<Tuple<Collider, Collider>> entered = new List<Tuple<Collider, Collider>>();
            HashSet<Tuple<int, int>> now = new HashSet<Tuple<int, int>>();
            for (int i = 0; i < boxes.Count; i++)
            {
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    BoxCollider a = boxes[i], b = boxes[j];
                    if (!(a.isTrigger || b.isTrigger) || a.gameObject == b.gameObject || (bodies[i] == null && bodies[j] == null) || bodies[i] == bodies[j])
                        continue;
                    if (!Overlap(mins[i], maxs[i], mins[j], maxs[j]))
                        continue;
                    Tuple<int, int> key = Tuple.Create(Math.Min(a.GetInstanceID(), b.GetInstanceID()), Math.Max(a.GetInstanceID(), b.GetInstanceID()));
                    now.Add(key);
                    if (!overlaps.Contains(key))
                        entered.Add(Tuple.Create<Collider, Collider>(a, b));
                }
            }
            // Only OnTriggerEnter is ever sent: a pair that stops overlapping just drops out of
            // the set, where Unity would send OnTriggerExit, and OnTriggerStay is never sent for
            // pairs that keep overlapping.
            overlaps.Clear();
            overlaps.UnionWith(now);
            foreach (Tuple<Collider, Collider> pair in entered)
            {
                Enter(pair.Item1, pair.Item2);
                Enter(pair.Item2, pair.Item1);
            }
        }

        static void Enter(Collider self, Collider other)
        {
            Engine.SendToObject(self.gameObject, "OnTriggerEnter", other);
            Rigidbody body = self.Body;
            if (body != null && body.gameObject != self.gameObject)
                Engine.SendToObject(body.gameObject, "OnTriggerEnter", other);
        }

        static bool Overlap(float[] amin, float[] amax, float[] bmin, float[] bmax)
        {
            for (int i = 0; i < 3; i++)
                if (amax[i] < bmin[i] || bmax[i] < amin[i])
                    return false;
            return true;
        }
    }
}
