// Stand-in for Unity: Transform, the hierarchy and the local/world pose; and the Space enum.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space { World = 0, Self = 1 }

    public class Transform : Component, IEnumerable
    {
        Vector3 localPos;
        Quaternion localRot = Quaternion.identity;
        Vector3 localScl = Vector3.one;
        [NonSerialized] internal Transform parentTransform;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();
        // For Physics: the registered colliders on this object and below, and whether this subtree waits
        // in its list of changed ones (see Physics.TransformChanged).
        [NonSerialized] internal int colliderCount;
        [NonSerialized] internal bool physicsPending;

        internal Transform() { }

        public Vector3 localPosition { get { return localPos; } set { localPos = value; Physics.TransformChanged(this); } }
        public Quaternion localRotation { get { return localRot; } set { localRot = value; Physics.TransformChanged(this); } }
        public Vector3 localScale { get { return localScl; } set { localScl = value; Physics.TransformChanged(this); } }

        public Vector3 position
        {
            get { return (object)parentTransform == null ? localPos : parentTransform.TransformPoint(localPos); }
            set
            {
                localPos = (object)parentTransform == null ? value : parentTransform.InverseTransformPoint(value);
                Physics.TransformChanged(this);
            }
        }

        public Quaternion rotation
        {
            get { return (object)parentTransform == null ? localRot : Quaternion.Mul(parentTransform.rotation, localRot); }
            set
            {
                localRot = (object)parentTransform == null ? value : Quaternion.Mul(Quaternion.Inverse(parentTransform.rotation), value);
                Physics.TransformChanged(this);
            }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        // The scale part of the world matrix, seen along the object's own axes (as Unity computes it).
        public Vector3 lossyScale
        {
            get
            {
                if ((object)parentTransform == null) return localScl;
                Quaternion r = rotation;
                return new Vector3(
                    Vector3.Dot(r.Rotate(Vector3.right), TransformVector(Vector3.right)),
                    Vector3.Dot(r.Rotate(Vector3.up), TransformVector(Vector3.up)),
                    Vector3.Dot(r.Rotate(Vector3.forward), TransformVector(Vector3.forward)));
            }
        }

        public Vector3 forward { get { return rotation.Rotate(Vector3.forward); } }
        public Vector3 right { get { return rotation.Rotate(Vector3.right); } }
        public Vector3 up { get { return rotation.Rotate(Vector3.up); } }

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                Matrix4x4 m = Matrix4x4.TRS(localPos, localRot, localScl);
                return (object)parentTransform == null ? m : Matrix4x4.Multiply(parentTransform.localToWorldMatrix, m);
            }
        }

        /// <summary>
        /// These three are internal here but public in Unity.
        /// </summary>
        internal Vector3 TransformPoint(Vector3 p)
        {
            for (Transform t = this; (object)t != null; t = t.parentTransform)
                p = t.localRot.Rotate(Vector3.Scale(t.localScl, p)) + t.localPos;
            return p;
        }

        internal Vector3 TransformVector(Vector3 v)
        {
            for (Transform t = this; (object)t != null; t = t.parentTransform)
                v = t.localRot.Rotate(Vector3.Scale(t.localScl, v));
            return v;
        }

        internal Vector3 InverseTransformPoint(Vector3 p)
        {
            if ((object)parentTransform != null) p = parentTransform.InverseTransformPoint(p);
            p = Quaternion.Inverse(localRot).Rotate(p - localPos);
            return new Vector3(Div(p.x, localScl.x), Div(p.y, localScl.y), Div(p.z, localScl.z));
        }

        static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform p) { SetParent(p, true); }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            p = Live(p);
            if (p == parentTransform) return;
            for (Transform t = p; (object)t != null; t = t.parentTransform)
                if (t == this) return;                       // would make a loop; Unity refuses too
            Vector3 pos = position;
            Quaternion rot = rotation;
            Vector3 scale = lossyScale;
            bool wasActive = gameObject.activeInHierarchy;
            Attach(p, -1);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                localScl = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            bool nowActive = gameObject.activeInHierarchy;
            if (wasActive != nowActive) Engine.ActiveChanged(gameObject, nowActive);
        }

        // Moves this transform under p (null: a root) at the given sibling index (-1: last), nothing else.
        internal void Attach(Transform p, int index)
        {
            p = Live(p);
            if (colliderCount != 0)
            {
                Physics.TransformChanged(this);
                if ((object)parentTransform != null) parentTransform.CountColliders(-colliderCount);
                if ((object)p != null) p.CountColliders(colliderCount);
            }
            if (parentTransform != null) RemoveRef(parentTransform.children, this);
            parentTransform = p;
            if (p == null) return;
            if (index < 0 || index > p.children.Count) p.children.Add(this);
            else p.children.Insert(index, this);
        }

        internal void Detach() { Attach(null, -1); }

        // Adds n to the collider counts of this transform and its parents.
        internal void CountColliders(int n)
        {
            for (Transform t = this; (object)t != null; t = t.parentTransform) t.colliderCount += n;
        }

        // A Transform that a RectTransform replaced stands for its object's current one.
        static Transform Live(Transform p)
        {
            return !ReferenceEquals(p, null) && p.destroyed && !p.gameObject.destroyed ? p.gameObject.transform : p;
        }

        // By reference: Object.Equals treats two destroyed objects as equal, as Unity does.
        internal static void RemoveRef<T>(List<T> list, T item) where T : class
        {
            for (int i = 0; i < list.Count; i++)
                if (ReferenceEquals(list[i], item)) { list.RemoveAt(i); return; }
        }

        // Takes over another transform's place (RectTransform replacing a plain Transform).
        internal void CopyPoseFrom(Transform old)
        {
            localPos = old.localPos;
            localRot = old.localRot;
            localScl = old.localScl;
            parentTransform = old.parentTransform;
            if (parentTransform != null)
            {
                List<Transform> list = parentTransform.children;
                for (int i = 0; i < list.Count; i++)
                    if (ReferenceEquals(list[i], old)) list[i] = this;
            }
            foreach (Transform c in old.children)
            {
                c.parentTransform = this;
                children.Add(c);
            }
            old.children.Clear();
            old.parentTransform = null;
            colliderCount = old.colliderCount;
            old.colliderCount = 0;
            Physics.TransformChanged(this);
        }

        public int childCount { get { return children.Count; } }

        /// <summary>
        /// An index out of range throws the List's ArgumentOutOfRangeException here, whereas Unity
        /// throws UnityException.
        /// </summary>
        public Transform GetChild(int index) { return children[index]; }

        // A direct child by name, or a path "a/b" of children, inactive ones too.
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform found = null;
                foreach (Transform c in t.children)
                    if (c.gameObject.name == part) { found = c; break; }
                if (found == null) return null;
                t = found;
            }
            return t;
        }

        public void SetSiblingIndex(int index)
        {
            // A root keeps its place here, whereas Unity reorders it among the scene's root
            // objects.
            if (parentTransform == null) return;
            List<Transform> list = parentTransform.children;
            RemoveRef(list, this);
            list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
        }

        public void SetAsFirstSibling() { SetSiblingIndex(0); }

        public void LookAt(Transform target) { LookAt(target.position, Vector3.up); }

        public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }

        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 dir = worldPosition - position;
            if (dir.sqrMagnitude < 1e-10f) return;
            rotation = Quaternion.LookRotation(dir, worldUp);
        }

        public void Rotate(Vector3 eulers) { Rotate(eulers, Space.Self); }

        public void Rotate(float xAngle, float yAngle, float zAngle) { Rotate(new Vector3(xAngle, yAngle, zAngle), Space.Self); }

        public void Rotate(Vector3 eulers, Space relativeTo)
        {
            Quaternion q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self) localRotation = Quaternion.Mul(localRot, q);
            else rotation = Quaternion.Mul(q, rotation);
        }

        public IEnumerator GetEnumerator()
        {
            for (int i = 0; i < children.Count; i++) yield return children[i];
        }
    }
}
