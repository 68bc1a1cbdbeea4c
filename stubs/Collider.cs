// Plain stand-in for the Unity engine's colliders, so the game's scripts can run without Unity.
// A collider is a box or a sphere in world space, taken from its transform (position, rotation,
// lossy scale) whenever physics asks for it. Nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public abstract class Collider : Component
    {
        // Every collider added to an object, for raycasts and the physics step
        internal static readonly List<Collider> All = new List<Collider>();
        static int s_LastId;

        // Identity for pairs (ignored pairs, contacts), unique per instance
        internal readonly int id = ++s_LastId;

        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        // Takes part in physics: enabled, on an active object
        internal bool Live
        {
            get { return enabled && gameObject.activeInHierarchy; }
        }

        // The rigidbody this collider moves with (on its object or a parent), as Unity's attachedRigidbody
        internal Rigidbody Body
        {
            get { return GetComponentInParent<Rigidbody>(); }
        }

        internal abstract Shape WorldShape();

        internal override void OnAdded() => All.Add(this);

        internal override void OnRemoved()
        {
            All.Remove(this);
            Physics.Forget(this);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal override Shape WorldShape()
        {
            Transform t = transform;
            Quaternion r = t.rotation;
            Vector3 scale = t.lossyScale;
            Shape s = new Shape();
            s.Center = t.position + r * Vector3.Scale(scale, center);
            s.AxisX = r * Vector3.right;
            s.AxisY = r * Vector3.up;
            s.AxisZ = r * Vector3.forward;
            s.Half = Shape.Abs(Vector3.Scale(scale, size)) * 0.5f;
            s.SetBounds();
            return s;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        internal override Shape WorldShape()
        {
            Transform t = transform;
            Vector3 scale = Shape.Abs(t.lossyScale);
            Shape s = new Shape();
            s.IsSphere = true;
            s.Center = t.position + t.rotation * Vector3.Scale(scale, center);
            // a sphere scales by its largest axis, as Unity does
            s.Radius = System.Math.Abs(radius) * System.Math.Max(scale.x, System.Math.Max(scale.y, scale.z));
            s.SetBounds();
            return s;
        }
    }

    // A collider's shape in world space: an oriented box (centre, unit axes, half extents) or a sphere,
    // with its axis-aligned bounds for a quick first test.
    internal struct Shape
    {
        public bool IsSphere;
        public Vector3 Center;
        public Vector3 AxisX, AxisY, AxisZ;
        public Vector3 Half;
        public float Radius;
        public Vector3 Min, Max;

        public void SetBounds()
        {
            Vector3 e;
            if (IsSphere)
            {
                e = new Vector3(Radius, Radius, Radius);
            }
            else
            {
                e = Abs(AxisX) * Half.x + Abs(AxisY) * Half.y + Abs(AxisZ) * Half.z;
            }
            Min = Center - e;
            Max = Center + e;
        }

        public void Move(Vector3 delta)
        {
            Center += delta;
            Min += delta;
            Max += delta;
        }

        public bool BoundsOverlap(ref Shape o)
        {
            return Min.x <= o.Max.x && Max.x >= o.Min.x && Min.y <= o.Max.y && Max.y >= o.Min.y && Min.z <= o.Max.z && Max.z >= o.Min.z;
        }

        public Vector3 Axis(int i)
        {
            return i == 0 ? AxisX : (i == 1 ? AxisY : AxisZ);
        }

        public float HalfOf(int i)
        {
            return i == 0 ? Half.x : (i == 1 ? Half.y : Half.z);
        }

        // Closest point of the shape's volume to p
        public Vector3 ClosestPoint(Vector3 p)
        {
            Vector3 d = p - Center;
            if (IsSphere)
            {
                float m = d.magnitude;
                return m <= Radius ? p : Center + d * (Radius / m);
            }
            Vector3 q = Center;
            for (int i = 0; i < 3; i++)
            {
                float h = HalfOf(i);
                q += Axis(i) * System.Math.Clamp(Vector3.Dot(d, Axis(i)), -h, h);
            }
            return q;
        }

        public static Vector3 Abs(Vector3 a)
        {
            return new Vector3(System.Math.Abs(a.x), System.Math.Abs(a.y), System.Math.Abs(a.z));
        }
    }
}
