// Plain stand-in for the Unity engine's Rigidbody, so the game's scripts can run without Unity.
// Each fixed step (Physics.Step) a non-kinematic body adds its forces and gravity to its velocity and moves
// its transform by it; there is no spin, drag or friction.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        internal static readonly List<Rigidbody> All = new List<Rigidbody>();

        public float mass { get; set; } = 1f;
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }

        // Run-time state, not copied by Instantiate
        [field: System.NonSerialized] public Vector3 velocity { get; set; }
        // Added since the last step, applied by the next one
        [System.NonSerialized] Vector3 m_Acceleration;
        [System.NonSerialized] Vector3 m_VelocityChange;

        public Vector3 position
        {
            get { return transform.position; }
        }

        public Quaternion rotation
        {
            get { return transform.rotation; }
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
            if (!isKinematic)
            {
                Vector3 a = useGravity ? m_Acceleration + gravity : m_Acceleration;
                velocity += a * dt + m_VelocityChange;
                transform.position += velocity * dt;
            }
            // a kinematic body takes no forces
            m_Acceleration = Vector3.zero;
            m_VelocityChange = Vector3.zero;
        }

        internal override void OnAdded() => All.Add(this);
        internal override void OnRemoved() => All.Remove(this);
    }
}
