// Stand-in for Unity: Collider, BoxCollider, SphereCollider, MeshCollider and PhysicMaterial
using System;

namespace UnityEngine
{
    public class PhysicMaterial : Object
    {
        public float dynamicFriction { get; set; } = 0.6f;
        public PhysicMaterial() { }
    }

    // A collider's world shape is either an oriented box (centre, unit axes, half extents) or a sphere.
    // Physics recomputes it when it is told that the collider's settings or its transform's subtree changed.
    public class Collider : Component
    {
        bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set { if (m_Enabled != value) { m_Enabled = value; Physics.MarkDirty(this); } }
        }

        public bool isTrigger { get; set; }
        /// <summary>
        /// A plain property with no sharedMaterial in this stub; Unity's material getter gives the
        /// collider its own copy of a shared material.
        /// </summary>
        public PhysicMaterial material { get; set; }

        // The nearest Rigidbody on this object or up its parents.
        internal Rigidbody attachedRigidbody
        {
            // Internal here, so scripts cannot read it, unlike Unity's public
            // Collider.attachedRigidbody.
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody rb = t.GetComponent<Rigidbody>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }

        // ---- engine bookkeeping (not copied by Instantiate) ----
        [NonSerialized] internal int id;
        [NonSerialized] internal bool registered;
        [NonSerialized] internal bool live;
        [NonSerialized] internal Rigidbody body;
        [NonSerialized] internal int stamp;
        [NonSerialized] internal bool isSphere;
        [NonSerialized] internal Vector3 wc, ax0, ax1, ax2, ext;
        [NonSerialized] internal float wr;
        [NonSerialized] internal Vector3 bmin, bmax;
        [NonSerialized] internal bool inGrid, inBig, pending;
        [NonSerialized] internal int cx0, cy0, cz0, cx1, cy1, cz1;
        [NonSerialized] internal int listIndex = -1;

        internal override void EngineAwake()
        {
            base.EngineAwake();
            FitToMesh();
            Physics.Register(this);
        }

        internal override void EngineDestroy()
        {
            Physics.Unregister(this);
            base.EngineDestroy();
        }

        internal virtual void FitToMesh() { }

        // The box (in local space) of the object's mesh, or false when it has none.
        internal bool MeshBox(out Vector3 center, out Vector3 size)
        {
            MeshFilter mf = GetComponent<MeshFilter>();
            Mesh m = mf != null ? mf.sharedMesh : null;
            if (m != null && m.bounds.size.sqrMagnitude > 0f)
            {
                center = m.bounds.center;
                size = m.bounds.size;
                return true;
            }
            center = Vector3.zero;
            size = Vector3.one;
            return false;
        }

        internal bool Usable()
        {
            GameObject go = gameObject;
            return m_Enabled && !destroyed && go != null && go.activeInHierarchy;
        }

        // Recomputes the world shape from the transform and the settings.
        internal void Refresh()
        {
            Matrix4x4 m = transform.localToWorldMatrix;
            ComputeShape(ref m);
        }

        internal virtual bool LocalShapeChanged() => false;

        internal virtual void ComputeShape(ref Matrix4x4 m) { SetBox(ref m, Vector3.zero, Vector3.one); }

        internal void SetBox(ref Matrix4x4 m, Vector3 center, Vector3 size)
        {
            isSphere = false;
            wc = m.MultiplyPoint3x4(center);
            Vector3 c0 = new Vector3(m.m00, m.m10, m.m20), c1 = new Vector3(m.m01, m.m11, m.m21), c2 = new Vector3(m.m02, m.m12, m.m22);
            float l0 = c0.magnitude, l1 = c1.magnitude, l2 = c2.magnitude;
            ax0 = l0 > 1e-9f ? c0 / l0 : Vector3.right;
            ax1 = l1 > 1e-9f ? c1 / l1 : Vector3.up;
            ax2 = l2 > 1e-9f ? c2 / l2 : Vector3.forward;
            ext = new Vector3(Math.Abs(size.x) * l0 * 0.5f, Math.Abs(size.y) * l1 * 0.5f, Math.Abs(size.z) * l2 * 0.5f);
            Vector3 h = new Vector3(
                Math.Abs(ax0.x) * ext.x + Math.Abs(ax1.x) * ext.y + Math.Abs(ax2.x) * ext.z,
                Math.Abs(ax0.y) * ext.x + Math.Abs(ax1.y) * ext.y + Math.Abs(ax2.y) * ext.z,
                Math.Abs(ax0.z) * ext.x + Math.Abs(ax1.z) * ext.y + Math.Abs(ax2.z) * ext.z);
            bmin = wc - h;
            bmax = wc + h;
        }

        internal void SetSphere(ref Matrix4x4 m, Vector3 center, float radius)
        {
            isSphere = true;
            wc = m.MultiplyPoint3x4(center);
            float s = Math.Max(new Vector3(m.m00, m.m10, m.m20).magnitude,
                Math.Max(new Vector3(m.m01, m.m11, m.m21).magnitude, new Vector3(m.m02, m.m12, m.m22).magnitude));
            wr = Math.Abs(radius) * s;
            ax0 = Vector3.right; ax1 = Vector3.up; ax2 = Vector3.forward;
            ext = new Vector3(wr, wr, wr);
            bmin = wc - ext;
            bmax = wc + ext;
        }

        internal Vector3 Axis(int i) => i == 0 ? ax0 : i == 1 ? ax1 : ax2;
    }

    public class BoxCollider : Collider
    {
        Vector3 m_Center;
        Vector3 m_Size = Vector3.one;
        bool m_Sized;

        public Vector3 center
        {
            get { return m_Center; }
            set { m_Center = value; m_Sized = true; Physics.MarkDirty(this); }
        }

        public Vector3 size
        {
            get { return m_Size; }
            set { m_Size = value; m_Sized = true; Physics.MarkDirty(this); }
        }

        // Like Unity, a box added to an object with a mesh wraps the mesh.
        internal override void FitToMesh()
        {
            if (m_Sized) return;
            m_Sized = true;
            if (MeshBox(out Vector3 c, out Vector3 s)) { m_Center = c; m_Size = s; }
        }

        internal override void ComputeShape(ref Matrix4x4 m) { SetBox(ref m, m_Center, m_Size); }
    }

    /// <summary>
    /// This stub's sphere has no public center property, unlike Unity's SphereCollider; its centre
    /// changes only when it is fitted to a mesh.
    /// </summary>
    public class SphereCollider : Collider
    {
        Vector3 m_Center;
        float m_Radius = 0.5f;
        bool m_Sized;

        public float radius
        {
            get { return m_Radius; }
            set { m_Radius = value; m_Sized = true; Physics.MarkDirty(this); }
        }

        // Like Unity, a sphere added to an object with a mesh wraps the mesh.
        internal override void FitToMesh()
        {
            if (m_Sized) return;
            m_Sized = true;
            if (MeshBox(out Vector3 c, out Vector3 s))
            {
                m_Center = c;
                m_Radius = Math.Max(s.x, Math.Max(s.y, s.z)) * 0.5f;
            }
        }

        internal override void ComputeShape(ref Matrix4x4 m) { SetSphere(ref m, m_Center, m_Radius); }
    }

    // Kept plain: the box around the object's mesh (or a unit box without one).
    public class MeshCollider : Collider
    {
        [NonSerialized] Vector3 lastCenter, lastSize;

        internal override bool LocalShapeChanged()
        {
            MeshBox(out Vector3 c, out Vector3 s);
            return c != lastCenter || s != lastSize;
        }

        internal override void ComputeShape(ref Matrix4x4 m)
        {
            MeshBox(out lastCenter, out lastSize);
            SetBox(ref m, lastCenter, lastSize);
        }
    }
}
