// Stand-in for Unity: Rigidbody, ForceMode and RigidbodyConstraints
using System;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force = 0,
        Acceleration = 5,
        Impulse = 1,
        VelocityChange = 2,
    }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8,
        FreezeRotationX = 16,
        FreezeRotationY = 32,
        FreezeRotationZ = 64,
        FreezePosition = 14,
        FreezeRotation = 112,
        FreezeAll = 126,
    }

    // Forces are gathered and applied at the next physics step, as in Unity.
    public class Rigidbody : Component
    {
        float m_Mass = 1f;
        float m_Drag;
        // Unity's default; no script sets it.
        internal const float AngularDrag = 0.05f;

        [NonSerialized] internal Vector3 m_Velocity;
        [NonSerialized] internal Vector3 m_AngularVelocity;
        [NonSerialized] internal Vector3 accel;        // from Force/Acceleration, per second
        [NonSerialized] internal Vector3 deltaV;       // from Impulse/VelocityChange
        [NonSerialized] internal Vector3 angAccel;
        [NonSerialized] internal Vector3 deltaW;
        [NonSerialized] internal bool registered;
        [NonSerialized] internal int listIndex = -1;
        [NonSerialized] internal Vector3 lastPosition;  // where its last step (or its start) left it
        [NonSerialized] internal Vector3 held;          // summed normals of last step's contacts it took whole

        public Vector3 velocity
        {
            get { return m_Velocity; }
            set { m_Velocity = value; }
        }

        public float mass
        {
            get { return m_Mass; }
            set { m_Mass = Math.Max(value, 1e-7f); }
        }

        public float drag
        {
            get { return m_Drag; }
            set { m_Drag = Math.Max(value, 0f); }
        }

        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public RigidbodyConstraints constraints { get; set; }

        public bool freezeRotation
        {
            get { return (constraints & RigidbodyConstraints.FreezeRotation) == RigidbodyConstraints.FreezeRotation; }
            set
            {
                if (value) constraints |= RigidbodyConstraints.FreezeRotation;
                else constraints &= ~RigidbodyConstraints.FreezeRotation;
            }
        }

        public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }

        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (float.IsNaN(force.x) || float.IsNaN(force.y) || float.IsNaN(force.z)) return;
            switch (mode)
            {
                case ForceMode.Force: accel += force / m_Mass; break;
                case ForceMode.Acceleration: accel += force; break;
                case ForceMode.Impulse: deltaV += force / m_Mass; break;
                case ForceMode.VelocityChange: deltaV += force; break;
            }
        }

        // Inertia is taken as the mass (a plain stand-in for the inertia tensor).
        public void AddTorque(Vector3 torque) { angAccel += torque / m_Mass; }

        internal override void EngineAwake()
        {
            base.EngineAwake();
            Physics.Register(this);
        }

        internal override void EngineDestroy()
        {
            Physics.Unregister(this);
            base.EngineDestroy();
        }
    }
}
