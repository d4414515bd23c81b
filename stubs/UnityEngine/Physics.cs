// Stand-in for the Unity engine: sphere triggers (swept between frames) and 2D box colliders.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool isTrigger;
        internal bool Live => this != null && gameObject.activeInHierarchy;
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        internal Vector3 WorldCenter => transform.position;
        internal float WorldRadius
        {
            get { var s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z))); }
        }
    }

    public static class Physics
    {
        static Dictionary<Collider, Vector3> last = new Dictionary<Collider, Vector3>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        // Called once a frame: OnTriggerEnter to both sides of each trigger pair that begins to overlap.
        internal static void Step()
        {
            var cs = new List<SphereCollider>();
            foreach (var c in Object.FindObjectsOfType<SphereCollider>()) if (c.Live) cs.Add(c);
            var now = new Dictionary<Collider, Vector3>();
            foreach (var c in cs) now[c] = c.WorldCenter;
            var was = touching;
            touching = new HashSet<(Collider, Collider)>();
            var enter = new List<(Collider, Collider)>();
            for (int i = 0; i < cs.Count; i++)
                for (int j = i + 1; j < cs.Count; j++)
                {
                    SphereCollider a = cs[i], b = cs[j];
                    if (!a.isTrigger && !b.isTrigger || a.gameObject == b.gameObject) continue;
                    var key = a.GetInstanceID() < b.GetInstanceID() ? (a, b) : ((Collider)b, (Collider)a);
                    bool on = was.Contains(key);
                    // a new pair: closest approach of the centres moving linearly from their last-step positions;
                    // a pair already overlapping stays so while it overlaps now
                    Vector3 a1 = now[a], b1 = now[b];
                    Vector3 d0 = (last.TryGetValue(a, out var a0) ? a0 : a1) - (last.TryGetValue(b, out var b0) ? b0 : b1);
                    Vector3 dd = a1 - b1 - d0;
                    float l = dd.sqrMagnitude, t = !on && l > 1e-12f ? Mathf.Clamp01(-Vector3.Dot(d0, dd) / l) : 1;
                    float r = a.WorldRadius + b.WorldRadius;
                    if ((d0 + dd * t).sqrMagnitude >= r * r) continue;
                    touching.Add(key);
                    if (!on) enter.Add(key);
                }
            last = now;
            foreach (var (a, b) in enter)
            {
                if (!a.Live || !b.Live) continue;
                a.gameObject.SendMessage("OnTriggerEnter", b, SendMessageOptions.DontRequireReceiver);
                b.gameObject.SendMessage("OnTriggerEnter", a, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    public class Collider2D : Component
    {
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        internal Rect Box { get { Vector2 c = transform.position; return new Rect(c.x - size.x / 2, c.y - size.y / 2, size.x, size.y); } }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
    }

    public static class Physics2D
    {
        static IEnumerable<BoxCollider2D> Boxes()
        {
            foreach (var c in Object.FindObjectsOfType<BoxCollider2D>()) if (c.gameObject.activeInHierarchy) yield return c;
        }

        public static Collider2D OverlapPoint(Vector2 point)
        {
            foreach (var c in Boxes()) if (c.Box.Contains(point)) return c;
            return null;
        }

        /// <summary>
        /// Only the origin point is tested here, and the direction is ignored, while Unity casts
        /// along the direction.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) => new RaycastHit2D { collider = OverlapPoint(origin) };
    }
}
