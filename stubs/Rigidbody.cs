// Plain stand-in for the Unity engine's Rigidbody, so the game's scripts can run without Unity.
// Each fixed step (Physics.Step) a non-kinematic body adds its forces and gravity to its velocity and moves
// its transform by it; there is no spin, drag or friction.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        internal static readonly List<Rigidbody> All = new List<Rigidbody>();

        [SerializeField] internal float m_Mass = 1f;
        [SerializeField] internal bool m_UseGravity = true;
        [SerializeField] internal bool m_IsKinematic;

        // Run-time state, not copied by Instantiate
        [System.NonSerialized] internal Vector3 m_Velocity;
        // Added since the last step, applied by the next one
        [System.NonSerialized] Vector3 m_Acceleration;
        [System.NonSerialized] Vector3 m_VelocityChange;

        public Vector3 velocity
        {
            get { return m_Velocity; }
            set { m_Velocity = value; }
        }

        public Vector3 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        public Quaternion rotation
        {
            get { return transform.rotation; }
            set { transform.rotation = value; }
        }

        public bool isKinematic
        {
            get { return m_IsKinematic; }
            set { m_IsKinematic = value; }
        }

        public bool useGravity
        {
            get { return m_UseGravity; }
            set { m_UseGravity = value; }
        }

        public float mass
        {
            get { return m_Mass; }
            set { m_Mass = value; }
        }

        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (mode == ForceMode.Acceleration)
            {
                m_Acceleration += force;
            }
            else
            {
                m_VelocityChange += force;
            }
        }

        public void MoveRotation(Quaternion rot)
        {
            transform.rotation = rot;
        }

        internal void Integrate(float dt, Vector3 gravity)
        {
            if (!m_IsKinematic)
            {
                Vector3 a = m_UseGravity ? m_Acceleration + gravity : m_Acceleration;
                m_Velocity += a * dt + m_VelocityChange;
                transform.position += m_Velocity * dt;
            }
            // a kinematic body takes no forces
            m_Acceleration = Vector3.zero;
            m_VelocityChange = Vector3.zero;
        }

        internal override void OnAdded()
        {
            base.OnAdded();
            All.Add(this);
        }

        internal override void OnRemoved()
        {
            All.Remove(this);
            base.OnRemoved();
        }
    }
}
