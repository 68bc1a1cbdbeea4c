// Plain stand-in for the Unity engine's physics (raycasts, sphere casts, ignored pairs, the fixed step with
// its trigger and collision messages), so the game's scripts can run without Unity.
// Shapes are the box and sphere colliders; layers are GameObject.layer tested against a mask `1 << layer`.
// Layer pairs set apart by IgnoreLayerCollision never meet; every other solid collider meets every other.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Unity's ForceMode also has Force and Impulse. This stub has only these two, with Unity's
    /// values.
    /// </summary>
    public enum ForceMode
    {
        Acceleration = 5,
        VelocityChange = 2
    }

    /// <summary>
    /// Unity's QueryTriggerInteraction also has Collide. Here only UseGlobal and Ignore exist, and
    /// UseGlobal always hits triggers.
    /// </summary>
    public enum QueryTriggerInteraction
    {
        UseGlobal = 0,
        Ignore = 1
    }

    public struct RaycastHit
    {
        /// <summary>
        /// Unity makes RaycastHit.distance public; here it is internal, so scripts outside this
        /// assembly can't read it.
        /// </summary>
        internal float distance;

        public Collider collider { get; internal set; }

        // The hit rigidbody's transform, else the collider's, as Unity gives it
        public Transform transform
        {
            get { return Physics.OwnerTransform(collider); }
        }

        public Vector3 point { get; internal set; }
    }

    /// <summary>
    /// Unity's Collision also gives the contacts, the relative velocity, and the other rigidbody
    /// and gameObject. This stub gives only the collider and the transform.
    /// </summary>
    public class Collision
    {
        internal Collision(Collider other)
        {
            collider = other;
        }

        public Collider collider { get; }

        public Transform transform
        {
            get { return Physics.OwnerTransform(collider); }
        }
    }

    public static class Physics
    {
        /// <summary>
        /// Unity's Physics.gravity has this default but can be set; this stub has no way to change
        /// it.
        /// </summary>
        static readonly Vector3 Gravity = new Vector3(0f, -9.81f, 0f);

        // Pairs of collider ids told to ignore each other
        static readonly HashSet<long> s_Ignored = new HashSet<long>();
        static readonly bool[,] s_IgnoredLayers = new bool[32, 32];
        // Pairs touching (solid) and overlapping (trigger) at the last step
        static Dictionary<long, Collider[]> s_Touching = new Dictionary<long, Collider[]>();
        static Dictionary<long, Collider[]> s_Overlapping = new Dictionary<long, Collider[]>();

        // This step's live colliders, their shapes and rigidbodies (same index)
        static readonly List<Collider> s_Cols = new List<Collider>();
        static readonly List<Rigidbody> s_Bodies = new List<Rigidbody>();
        static Shape[] s_Shapes = new Shape[64];

        #region Queries

        /// <summary>
        /// Unity's Raycast has overloads where maxDistance and layerMask are optional. Here both
        /// must always be given.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Cast(ray, 0f, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
        }

        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Cast(ray, radius, out hitInfo, maxDistance, layerMask, QueryTriggerInteraction.UseGlobal);
        }

        // The nearest collider on the mask's layers that a sphere of this radius (0: a ray) meets moving along the ray.
        // Triggers are hit unless told to ignore them (Unity's default). A collider the cast starts inside is not hit.
        // Against a box the sphere is taken as the box grown by the radius (a little wide at the corners).
        static bool Cast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction query)
        {
            hitInfo = new RaycastHit();
            Vector3 origin = ray.origin;
            Vector3 dir = ray.direction;
            bool found = false;
            for (int i = 0; i < Collider.All.Count; i++)
            {
                Collider c = Collider.All[i];
                if (!c.Live || (layerMask & (1 << c.gameObject.layer)) == 0 || (c.isTrigger && query == QueryTriggerInteraction.Ignore))
                {
                    continue;
                }
                Shape s = c.WorldShape();
                float t;
                if (!CastShape(ref s, origin, dir, radius, out t) || t > maxDistance || (found && t >= hitInfo.distance))
                {
                    continue;
                }
                found = true;
                Vector3 at = origin + dir * t;
                hitInfo = new RaycastHit { collider = c, distance = t, point = radius > 0f ? s.ClosestPoint(at) : at };
            }
            return found;
        }

        static bool CastShape(ref Shape s, Vector3 o, Vector3 d, float radius, out float t)
        {
            t = 0f;
            if (s.IsSphere)
            {
                float r = s.Radius + radius;
                Vector3 m = o - s.Center;
                float b = Vector3.Dot(m, d);
                float c = Vector3.Dot(m, m) - r * r;
                float disc = b * b - c;
                if (c <= 0f || b > 0f || disc < 0f)
                {
                    return false;
                }
                t = -b - (float)System.Math.Sqrt(disc);
                return true;
            }
            // slabs of the box in its own axes
            float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
            Vector3 rel = o - s.Center;
            for (int i = 0; i < 3; i++)
            {
                float h = s.HalfOf(i) + radius;
                float p = Vector3.Dot(rel, s.Axis(i));
                float v = Vector3.Dot(d, s.Axis(i));
                if (System.Math.Abs(v) < 1e-8f)
                {
                    if (p < -h || p > h)
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (-h - p) / v, t2 = (h - p) / v;
                if (t1 > t2)
                {
                    float x = t1; t1 = t2; t2 = x;
                }
                tMin = System.Math.Max(tMin, t1);
                tMax = System.Math.Min(tMax, t2);
                if (tMin > tMax)
                {
                    return false;
                }
            }
            t = tMin;
            return tMin >= 0f;
        }

        #endregion

        // Engine.Reset: no colliders, bodies, ignored pairs or layers, or contacts are left
        internal static void Reset()
        {
            Collider.All.Clear();
            Rigidbody.All.Clear();
            s_Ignored.Clear();
            System.Array.Clear(s_IgnoredLayers);
            s_Touching.Clear();
            s_Overlapping.Clear();
        }

        #region Ignored pairs

        // Neither collides with nor triggers the other until told otherwise (a missing collider has nothing to ignore)
        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
        {
            if (collider1 == null || collider2 == null)
            {
                return;
            }
            long key = Key(collider1, collider2);
            if (ignore)
            {
                s_Ignored.Add(key);
            }
            else
            {
                s_Ignored.Remove(key);
            }
        }

        // The project's layer collision matrix: colliders on these layers neither collide with nor trigger each other
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            s_IgnoredLayers[layer1, layer2] = ignore;
            s_IgnoredLayers[layer2, layer1] = ignore;
        }

        static bool Ignored(long key, Collider a, Collider b) => s_Ignored.Contains(key) || s_IgnoredLayers[a.gameObject.layer, b.gameObject.layer];

        // A destroyed collider's ignored pairs go; its contacts end (with their exit) at the next step
        internal static void Forget(Collider c)
        {
            int id = c.id;
            s_Ignored.RemoveWhere(k => (int)(k >> 32) == id || (int)k == id);
        }

        static long Key(Collider a, Collider b)
        {
            int lo = System.Math.Min(a.id, b.id), hi = System.Math.Max(a.id, b.id);
            return ((long)lo << 32) | (uint)hi;
        }

        #endregion

        #region Step

        // One fixed step, after FixedUpdate: move the rigidbodies, push the moving ones out of solid colliders
        // (OnCollisionEnter on a new contact), then OnTriggerEnter/OnTriggerExit for pairs of a trigger and
        // another collider, one of them with a rigidbody, that began or stopped overlapping (a disabled or
        // destroyed collider stops overlapping).
        internal static void Step(float dt)
        {
            for (int i = 0; i < Rigidbody.All.Count; i++)
            {
                Rigidbody rb = Rigidbody.All[i];
                if (rb.gameObject.activeInHierarchy)
                {
                    rb.Integrate(dt, Gravity);
                }
            }

            s_Cols.Clear();
            s_Bodies.Clear();
            foreach (Collider c in Collider.All)
            {
                if (c.Live)
                {
                    s_Cols.Add(c);
                    s_Bodies.Add(c.Body);
                }
            }
            if (s_Shapes.Length < s_Cols.Count)
            {
                s_Shapes = new Shape[s_Cols.Count * 2];
            }
            for (int i = 0; i < s_Cols.Count; i++)
            {
                s_Shapes[i] = s_Cols[i].WorldShape();
            }

            Dictionary<long, Collider[]> touching = Solve();
            Dictionary<long, Collider[]> overlapping = FindOverlaps();

            Dictionary<long, Collider[]> touchedBefore = s_Touching, overlappedBefore = s_Overlapping;
            s_Touching = touching;
            s_Overlapping = overlapping;

            // Only these three messages are ever sent; Unity also sends OnCollisionStay,
            // OnCollisionExit and OnTriggerStay.
            NotifyNew(touching, touchedBefore, "OnCollisionEnter");
            NotifyNew(overlappedBefore, overlapping, "OnTriggerExit");
            NotifyNew(overlapping, overlappedBefore, "OnTriggerEnter");
        }

        // Each pair in now and not in before: the message to both colliders about the other
        static void NotifyNew(Dictionary<long, Collider[]> now, Dictionary<long, Collider[]> before, string message)
        {
            foreach (KeyValuePair<long, Collider[]> p in now)
            {
                if (!before.ContainsKey(p.Key))
                {
                    Notify(p.Value[0], message, p.Value[1]);
                    Notify(p.Value[1], message, p.Value[0]);
                }
            }
        }

        // Push each moving (non-kinematic) body's solid colliders out of the other solid colliders and take
        // away the velocity into the surface; returns the pairs in contact
        static Dictionary<long, Collider[]> Solve()
        {
            Dictionary<long, Collider[]> touching = new Dictionary<long, Collider[]>();
            for (int i = 0; i < s_Cols.Count; i++)
            {
                Rigidbody rb = s_Bodies[i];
                if (s_Cols[i].isTrigger || rb == null || rb.isKinematic)
                {
                    continue;
                }
                for (int j = 0; j < s_Cols.Count; j++)
                {
                    if (j == i || s_Cols[j].isTrigger || s_Bodies[j] == rb || !s_Shapes[i].BoundsOverlap(ref s_Shapes[j]))
                    {
                        continue;
                    }
                    long key = Key(s_Cols[i], s_Cols[j]);
                    Vector3 normal;
                    float depth;
                    if (Ignored(key, s_Cols[i], s_Cols[j]) || !Penetration(ref s_Shapes[i], ref s_Shapes[j], out normal, out depth))
                    {
                        continue;
                    }
                    Vector3 push = normal * depth;
                    rb.transform.position += push;
                    for (int k = 0; k < s_Cols.Count; k++)
                    {
                        if (s_Bodies[k] == rb)
                        {
                            s_Shapes[k].Move(push);
                        }
                    }
                    // Only the velocity into the surface is removed, with no friction or bounce.
                    // Unity's default physics material applies friction.
                    float into = Vector3.Dot(rb.velocity, normal);
                    if (into < 0f)
                    {
                        rb.velocity -= normal * into;
                    }
                    touching[key] = new Collider[] { s_Cols[i], s_Cols[j] };
                }
            }
            return touching;
        }

        // Pairs of a trigger and another collider, at least one of them on a rigidbody (not the same one), overlapping
        static Dictionary<long, Collider[]> FindOverlaps()
        {
            Dictionary<long, Collider[]> overlapping = new Dictionary<long, Collider[]>();
            for (int i = 0; i < s_Cols.Count; i++)
            {
                Rigidbody rb = s_Bodies[i];
                if (rb == null)
                {
                    continue;
                }
                for (int j = 0; j < s_Cols.Count; j++)
                {
                    // a pair of two bodies is seen once, from the lower index
                    if (j == i || (s_Bodies[j] != null && j < i) || s_Bodies[j] == rb)
                    {
                        continue;
                    }
                    if ((!s_Cols[i].isTrigger && !s_Cols[j].isTrigger) || !s_Shapes[i].BoundsOverlap(ref s_Shapes[j]))
                    {
                        continue;
                    }
                    long key = Key(s_Cols[i], s_Cols[j]);
                    Vector3 normal;
                    float depth;
                    if (!Ignored(key, s_Cols[i], s_Cols[j]) && Penetration(ref s_Shapes[i], ref s_Shapes[j], out normal, out depth))
                    {
                        overlapping[key] = new Collider[] { s_Cols[i], s_Cols[j] };
                    }
                }
            }
            return overlapping;
        }

        // The message goes to the collider's object and to its rigidbody's object when that is another one;
        // its argument is the other collider (OnCollisionEnter: a Collision with it)
        static void Notify(Collider c, string message, Collider other)
        {
            if (c == null || !c.gameObject.activeInHierarchy)
            {
                return;
            }
            object arg = message == "OnCollisionEnter" ? new Collision(other) : (object)other;
            GameObject go = c.gameObject;
            go.Message(message, arg);
            Rigidbody rb = c.Body;
            if (rb != null && rb.gameObject != go && rb.gameObject.activeInHierarchy)
            {
                rb.gameObject.Message(message, arg);
            }
        }

        internal static Transform OwnerTransform(Collider c)
        {
            if (c == null)
            {
                return null;
            }
            Rigidbody rb = c.Body;
            return rb != null ? rb.transform : c.transform;
        }

        #endregion

        #region Shapes meeting

        // Whether a and b overlap, and the shortest move (normal * depth) that takes a out of b
        static bool Penetration(ref Shape a, ref Shape b, out Vector3 normal, out float depth)
        {
            if (a.IsSphere && b.IsSphere)
            {
                Vector3 d = a.Center - b.Center;
                float dist = d.magnitude;
                depth = a.Radius + b.Radius - dist;
                normal = dist > 1e-6f ? d / dist : Vector3.up;
                return depth > 0f;
            }
            if (a.IsSphere)
            {
                return SphereInBox(ref a, ref b, out normal, out depth);
            }
            if (b.IsSphere)
            {
                bool hit = SphereInBox(ref b, ref a, out normal, out depth);
                normal = -normal;
                return hit;
            }
            return BoxInBox(ref a, ref b, out normal, out depth);
        }

        static bool SphereInBox(ref Shape s, ref Shape box, out Vector3 normal, out float depth)
        {
            Vector3 closest = box.ClosestPoint(s.Center);
            Vector3 d = s.Center - closest;
            float dist = d.magnitude;
            if (dist > 1e-6f)
            {
                normal = d / dist;
                depth = s.Radius - dist;
                return depth > 0f;
            }
            // centre inside the box: out through the nearest face
            Vector3 rel = s.Center - box.Center;
            normal = Vector3.up;
            depth = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                float p = Vector3.Dot(rel, box.Axis(i));
                float toFace = box.HalfOf(i) - System.Math.Abs(p);
                if (toFace < depth)
                {
                    depth = toFace;
                    normal = p < 0f ? -box.Axis(i) : box.Axis(i);
                }
            }
            depth += s.Radius;
            return true;
        }

        // Separating axes of two boxes: their face normals and the crossings of their edges
        static bool BoxInBox(ref Shape a, ref Shape b, out Vector3 normal, out float depth)
        {
            normal = Vector3.up;
            depth = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                if (!TestAxis(a.Axis(i), ref a, ref b, ref normal, ref depth) || !TestAxis(b.Axis(i), ref a, ref b, ref normal, ref depth))
                {
                    return false;
                }
            }
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    if (!TestAxis(Vector3.Cross(a.Axis(i), b.Axis(j)), ref a, ref b, ref normal, ref depth))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        static bool TestAxis(Vector3 axis, ref Shape a, ref Shape b, ref Vector3 normal, ref float depth)
        {
            float len = axis.magnitude;
            if (len < 1e-5f)
            {
                return true;
            }
            axis = axis / len;
            float ra = 0f, rb = 0f;
            for (int i = 0; i < 3; i++)
            {
                ra += a.HalfOf(i) * System.Math.Abs(Vector3.Dot(a.Axis(i), axis));
                rb += b.HalfOf(i) * System.Math.Abs(Vector3.Dot(b.Axis(i), axis));
            }
            float dist = Vector3.Dot(b.Center - a.Center, axis);
            float overlap = ra + rb - System.Math.Abs(dist);
            if (overlap <= 0f)
            {
                return false;
            }
            if (overlap < depth)
            {
                depth = overlap;
                normal = dist > 0f ? -axis : axis;
            }
            return true;
        }

        #endregion
    }
}
