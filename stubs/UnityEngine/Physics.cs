// Stand-in for Unity: axis-aligned box colliders, raycasts, triggers, rigidbodies and a pinhole
// camera. A collider's rotation is ignored.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool isTrigger;

        internal bool Counts => !destroyed && gameObject.activeInHierarchy;

        internal virtual Vector3 Min => transform.position;
        internal virtual Vector3 Max => transform.position;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1f, 1f, 1f);

        internal override Vector3 Min => transform.position + center - size / 2f;
        internal override Vector3 Max => transform.position + center + size / 2f;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;

        public void AddForce(Vector3 force)
        {
            // Velocity changes at once by force × 0.02, as for mass 1 at a 0.02 s step; Unity
            // applies the force at the next physics step and divides it by the body's mass.
            velocity += force * 0.02f;
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform => collider.transform;
    }

    public static class Physics
    {
        internal static readonly HashSet<(Collider, Collider)> pairs = new HashSet<(Collider, Collider)>();
        const float Graze = 1e-4f;

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity)
        {
            RaycastHit[] hits = RaycastAll(origin, direction, maxDistance);
            hitInfo = hits.OrderBy(h => h.distance).FirstOrDefault();
            return hits.Length > 0;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo);
        }

        /// <summary>
        /// Every non-trigger box the ray enters within maxDistance, in the order the boxes were made:
        /// as in Unity, the hits are not sorted by distance. A box that holds the origin, or that
        /// the ray only grazes at an edge or a corner, is not hit.
        /// </summary>
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance)
        {
            Vector3 d = direction.normalized;
            var hits = new List<RaycastHit>();
            foreach (Collider c in Engine.Active<Collider>())
            {
                // Triggers are skipped here; Unity's Raycast hits trigger colliders by default.
                if (c.isTrigger) continue;
                float near = float.NegativeInfinity, far = float.PositiveInfinity;
                Vector3 min = c.Min, max = c.Max;
                for (int axis = 0; axis < 3; axis++)
                {
                    float o = Get(origin, axis), v = Get(d, axis), lo = Get(min, axis), hi = Get(max, axis);
                    if (Math.Abs(v) < 1e-7f)
                    {
                        if (o <= lo + Graze || o >= hi - Graze) far = float.NegativeInfinity;
                        continue;
                    }
                    float t1 = (lo - o) / v, t2 = (hi - o) / v;
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (near > 0f && far - near > Graze && near <= maxDistance)
                {
                    hits.Add(new RaycastHit { collider = c, distance = near });
                }
            }
            return hits.ToArray();
        }

        static float Get(Vector3 v, int axis)
        {
            return axis == 0 ? v.x : axis == 1 ? v.y : v.z;
        }

        /// <summary>
        /// Sends OnTriggerEnter to both objects of every pair of overlapping boxes, one of them a
        /// trigger, that did not overlap in the frame before.
        /// </summary>
        internal static void Triggers()
        {
            // No Rigidbody is needed here and only OnTriggerEnter is sent; Unity reports trigger
            // contacts only when one of the two objects has a Rigidbody, and it also sends
            // OnTriggerStay and OnTriggerExit.
            List<Collider> all = Engine.Active<Collider>();
            Vector3[] min = all.Select(c => c.Min).ToArray(), max = all.Select(c => c.Max).ToArray();
            var now = new HashSet<(Collider, Collider)>();
            int[] order = Enumerable.Range(0, all.Count).OrderBy(i => min[i].z).ToArray();
            for (int a = 0; a < order.Length; a++)
            {
                int i = order[a];
                for (int b = a + 1; b < order.Length && min[order[b]].z < max[i].z; b++)
                {
                    int j = order[b];
                    if ((all[i].isTrigger || all[j].isTrigger) && min[i].x < max[j].x && min[j].x < max[i].x && min[i].y < max[j].y && min[j].y < max[i].y)
                    {
                        now.Add(i < j ? (all[i], all[j]) : (all[j], all[i]));
                    }
                }
            }
            foreach (var p in now)
            {
                if (pairs.Contains(p)) continue;
                Enter(p.Item1, p.Item2);
                Enter(p.Item2, p.Item1);
            }
            pairs.Clear();
            pairs.UnionWith(now.Where(p => p.Item1.Counts && p.Item2.Counts));
        }

        static void Enter(Collider self, Collider other)
        {
            if (!self.Counts) return;
            foreach (Component c in self.gameObject.components.ToArray())
            {
                if (c is MonoBehaviour m) Engine.Send(m, "OnTriggerEnter", other);
            }
        }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        /// <summary>
        /// Picks the first enabled camera; Unity's Camera.main is the first enabled camera tagged
        /// MainCamera.
        /// </summary>
        public static Camera main => Engine.Active<Camera>().FirstOrDefault(c => c.enabled);

        float TanHalf => (float)Math.Tan(fieldOfView * Math.PI / 360.0);

        const float Aspect = (float)Screen.width / Screen.height;

        public Ray ScreenPointToRay(Vector3 position)
        {
            float x = (2f * position.x / Screen.width - 1f) * TanHalf * Aspect;
            float y = (2f * position.y / Screen.height - 1f) * TanHalf;
            return new Ray(transform.position, transform.rotation * new Vector3(x, y, 1f));
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3((p.x / (p.z * TanHalf * Aspect) + 1f) / 2f, (p.y / (p.z * TanHalf) + 1f) / 2f, p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }
    }
}
