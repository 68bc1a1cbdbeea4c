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

        [SerializeField] internal bool m_Enabled = true;
        [SerializeField] internal bool m_IsTrigger;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        public bool isTrigger
        {
            get { return m_IsTrigger; }
            set { m_IsTrigger = value; }
        }

        // Takes part in physics: not destroyed, enabled, on an active object
        internal bool Live
        {
            get { return this != null && m_Enabled && Physics.InScene(gameObject); }
        }

        // The rigidbody this collider moves with (on its object or a parent), as Unity's attachedRigidbody
        internal Rigidbody Body
        {
            get { return GetComponentInParent<Rigidbody>(); }
        }

        internal abstract Shape WorldShape();

        internal override void OnAdded()
        {
            base.OnAdded();
            All.Add(this);
        }

        internal override void OnRemoved()
        {
            All.Remove(this);
            Physics.Forget(this);
            base.OnRemoved();
        }
    }

    public class BoxCollider : Collider
    {
        [SerializeField] internal Vector3 m_Center;
        [SerializeField] internal Vector3 m_Size = new Vector3(1f, 1f, 1f);

        public Vector3 center
        {
            get { return m_Center; }
            set { m_Center = value; }
        }

        public Vector3 size
        {
            get { return m_Size; }
            set { m_Size = value; }
        }

        internal override Shape WorldShape()
        {
            Transform t = transform;
            Quaternion r = t.rotation;
            Vector3 scale = Shape.LossyScale(t);
            Shape s = new Shape();
            s.Center = t.position + r * Shape.Mul(scale, m_Center);
            s.AxisX = r * new Vector3(1f, 0f, 0f);
            s.AxisY = r * new Vector3(0f, 1f, 0f);
            s.AxisZ = r * new Vector3(0f, 0f, 1f);
            s.Half = Shape.Abs(Shape.Mul(scale, m_Size)) * 0.5f;
            s.SetBounds();
            return s;
        }
    }

    public class SphereCollider : Collider
    {
        [SerializeField] internal Vector3 m_Center;
        [SerializeField] internal float m_Radius = 0.5f;

        public Vector3 center
        {
            get { return m_Center; }
            set { m_Center = value; }
        }

        public float radius
        {
            get { return m_Radius; }
            set { m_Radius = value; }
        }

        internal override Shape WorldShape()
        {
            Transform t = transform;
            Vector3 scale = Shape.Abs(Shape.LossyScale(t));
            Shape s = new Shape();
            s.IsSphere = true;
            s.Center = t.position + t.rotation * Shape.Mul(scale, m_Center);
            // a sphere scales by its largest axis, as Unity does
            s.Radius = System.Math.Abs(m_Radius) * System.Math.Max(scale.x, System.Math.Max(scale.y, scale.z));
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
                q += Axis(i) * System.Math.Clamp(Dot(d, Axis(i)), -h, h);
            }
            return q;
        }

        // Scale of t in world space: the local scales of it and its parents multiplied
        public static Vector3 LossyScale(Transform t)
        {
            Vector3 s = t.localScale;
            for (Transform p = t.parent; p != null; p = p.parent)
            {
                s = Mul(s, p.localScale);
            }
            return s;
        }

        public static float Dot(Vector3 a, Vector3 b)
        {
            return a.x * b.x + a.y * b.y + a.z * b.z;
        }

        public static Vector3 Cross(Vector3 a, Vector3 b)
        {
            return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
        }

        public static Vector3 Mul(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        }

        public static Vector3 Abs(Vector3 a)
        {
            return new Vector3(System.Math.Abs(a.x), System.Math.Abs(a.y), System.Math.Abs(a.z));
        }
    }
}
