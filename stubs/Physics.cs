// Stand-in for the Unity engine (UnityEngine), not the engine itself: box colliders, raycasts,
// triggers and an orthographic camera. Boxes are axis-aligned and scaled by their transforms.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool isTrigger;
        public bool enabled = true;
    }

    public sealed class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        public Vector3 center;
        internal Vector3 middle => transform.position + center;
        internal Vector3 half
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)) / 2;
            }
        }
    }

    public class Collider2D : Behaviour { }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
    }

    public sealed class Rigidbody2D : Component
    {
        public bool fixedAngle, isKinematic;
        public float gravityScale = 1;
    }

    public static class Physics
    {
        internal static readonly HashSet<(BoxCollider, BoxCollider)> overlaps = new HashSet<(BoxCollider, BoxCollider)>();

        static List<BoxCollider> Colliders() =>
            EngineHost.Components<BoxCollider>().Where(c => c.enabled).ToList();

        // The nearest box the ray meets within maxDistance.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            // Only collider and distance are ever filled in this stub; Unity's RaycastHit also
            // carries the hit point and normal.
            hitInfo = new RaycastHit { distance = float.MaxValue };
            foreach (BoxCollider box in Colliders())
            {
                // near starts at 0, so a ray that begins inside a box hits it at distance 0 here,
                // whereas Unity does not report colliders the ray starts inside.
                float near = 0, far = maxDistance;
                Vector3 min = box.middle - box.half, max = box.middle + box.half;
                float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
                float[] lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z };
                for (int i = 0; i < 3 && near <= far; i++)
                {
                    if (d[i] == 0)
                    {
                        if (o[i] < lo[i] || o[i] > hi[i]) near = float.MaxValue;
                        continue;
                    }
                    float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (near <= far && near < hitInfo.distance) hitInfo = new RaycastHit { collider = box, distance = near };
            }
            return hitInfo.collider != null;
        }

        static bool Overlap(BoxCollider a, BoxCollider b)
        {
            Vector3 gap = a.middle - b.middle, reach = a.half + b.half;
            return Math.Abs(gap.x) < reach.x && Math.Abs(gap.y) < reach.y && Math.Abs(gap.z) < reach.z;
        }

        // OnTriggerEnter/OnTriggerExit go to both objects when two boxes, one of them a trigger,
        // start or stop overlapping.
        internal static void CheckTriggers()
        {
            var boxes = Colliders().OrderBy(c => c.id).ToList();
            var now = new HashSet<(BoxCollider, BoxCollider)>();
            for (int i = 0; i < boxes.Count; i++)
                for (int j = i + 1; j < boxes.Count; j++)
                    if ((boxes[i].isTrigger || boxes[j].isTrigger) && Overlap(boxes[i], boxes[j])) now.Add((boxes[i], boxes[j]));
            var entered = now.Where(p => !overlaps.Contains(p)).ToList();
            var left = overlaps.Where(p => !now.Contains(p) && boxes.Contains(p.Item1) && boxes.Contains(p.Item2)).ToList();
            overlaps.Clear();
            overlaps.UnionWith(now);
            foreach (var (a, b) in entered) { EngineHost.SendMessage(a.gameObject, "OnTriggerEnter", b); EngineHost.SendMessage(b.gameObject, "OnTriggerEnter", a); }
            foreach (var (a, b) in left) { EngineHost.SendMessage(a.gameObject, "OnTriggerExit", b); EngineHost.SendMessage(b.gameObject, "OnTriggerExit", a); }
        }
    }

    public static class Physics2D
    {
        // The 2D box under the point, nearest the camera (lowest z) first; direction is not used.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            var hits = EngineHost.Components<BoxCollider2D>().Where(c =>
            {
                Vector3 p = c.transform.position, s = c.transform.lossyScale;
                return c.enabled && Math.Abs(origin.x - p.x) <= Math.Abs(c.size.x * s.x) / 2 && Math.Abs(origin.y - p.y) <= Math.Abs(c.size.y * s.y) / 2;
            });
            return new RaycastHit2D { collider = hits.OrderBy(c => c.transform.position.z).FirstOrDefault() };
        }
    }

    // Orthographic: the screen centre maps to the camera's x/y, orthographicSize is half the height.
    public sealed class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public float farClipPlane = 1000;
        /// <summary>
        /// Returns the first Camera found, whatever its tag; Unity's Camera.main takes the first
        /// enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main => EngineHost.Components<Camera>().FirstOrDefault();

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float k = 2 * orthographicSize / Screen.height;
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * k, c.y + (p.y - Screen.height / 2f) * k, c.z + p.z);
        }
        /// <summary>
        /// The ray always points along world +z, whatever the camera's rotation; Unity uses the
        /// camera's forward direction.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 p) => new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0)), new Vector3(0, 0, 1));
    }
}
