// Stand-in for Unity: Mesh, MeshFilter and CombineInstance. Meshes keep their vertices and
// triangles (and bounds, for MeshCollider); nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    // The axis-aligned box around a mesh's vertices, in the mesh's own space.
    internal struct Bounds
    {
        public Vector3 center;
        public Vector3 size;
    }

    public struct CombineInstance
    {
        public Mesh mesh { get; set; }
        public Matrix4x4 transform { get; set; }
    }

    public class Mesh : Object
    {
        Vector3[] verts = new Vector3[0];
        int[] tris = new int[0];

        internal Bounds bounds;

        public Mesh() { }

        // Assigning vertices recomputes the bounds, as Unity does.
        public Vector3[] vertices
        {
            get { return (Vector3[])verts.Clone(); }
            set
            {
                verts = value != null ? (Vector3[])value.Clone() : new Vector3[0];
                RecalculateBounds();
            }
        }

        public int[] triangles
        {
            get { return (int[])tris.Clone(); }
            set { tris = value != null ? (int[])value.Clone() : new int[0]; }
        }

        public void RecalculateBounds()
        {
            if (verts.Length == 0)
            {
                bounds = new Bounds();
                return;
            }
            Vector3 lo = verts[0], hi = verts[0];
            foreach (Vector3 v in verts)
            {
                lo = new Vector3(Mathf.Min(lo.x, v.x), Mathf.Min(lo.y, v.y), Mathf.Min(lo.z, v.z));
                hi = new Vector3(Mathf.Max(hi.x, v.x), Mathf.Max(hi.y, v.y), Mathf.Max(hi.z, v.z));
            }
            bounds = new Bounds { center = (lo + hi) * 0.5f, size = hi - lo };
        }

        // Normals are not kept (nothing is lit).
        public void RecalculateNormals() { }

        // Merges the instances' meshes, each moved by its transform matrix, into this mesh. Slots
        // without a mesh are skipped.
        public void CombineMeshes(CombineInstance[] combine)
        {
            List<Vector3> v = new List<Vector3>();
            List<int> t = new List<int>();
            foreach (CombineInstance ci in combine)
            {
                if (ci.mesh == null) continue;
                int offset = v.Count;
                foreach (Vector3 p in ci.mesh.verts) v.Add(ci.transform.MultiplyPoint3x4(p));
                foreach (int i in ci.mesh.tris) t.Add(i + offset);
            }
            verts = v.ToArray();
            tris = t.ToArray();
            RecalculateBounds();
        }

        internal Mesh Copy()
        {
            Mesh m = new Mesh { verts = verts, tris = tris, bounds = bounds };
            m.name = name + " Instance";
            return m;
        }

        // A unit cube centred on the origin, as CreatePrimitive(Cube) uses (24 vertices, 12 triangles).
        internal static Mesh Cube()
        {
            Vector3[] corner =
            {
                new Vector3(-0.5f, -0.5f, -0.5f), new Vector3(0.5f, -0.5f, -0.5f), new Vector3(0.5f, 0.5f, -0.5f), new Vector3(-0.5f, 0.5f, -0.5f),
                new Vector3(-0.5f, -0.5f, 0.5f), new Vector3(0.5f, -0.5f, 0.5f), new Vector3(0.5f, 0.5f, 0.5f), new Vector3(-0.5f, 0.5f, 0.5f),
            };
            int[][] faces =
            {
                new[] { 0, 3, 2, 1 }, new[] { 5, 6, 7, 4 }, new[] { 4, 7, 3, 0 },
                new[] { 1, 2, 6, 5 }, new[] { 3, 7, 6, 2 }, new[] { 4, 0, 1, 5 },
            };
            List<Vector3> v = new List<Vector3>();
            List<int> t = new List<int>();
            foreach (int[] f in faces)
            {
                int b = v.Count;
                foreach (int c in f) v.Add(corner[c]);
                t.AddRange(new[] { b, b + 1, b + 2, b, b + 2, b + 3 });
            }
            Mesh m = new Mesh { triangles = t.ToArray(), vertices = v.ToArray() };
            m.name = "Cube";
            return m;
        }
    }

    public class MeshFilter : Component
    {
        Mesh shared;
        [System.NonSerialized] bool ownsMesh;

        public Mesh sharedMesh
        {
            get { return shared; }
            internal set { shared = value; ownsMesh = false; }
        }

        // The filter's own copy of the shared mesh, made on first use; a mesh assigned here is used as is.
        public Mesh mesh
        {
            get
            {
                if (!ownsMesh && shared != null)
                {
                    shared = shared.Copy();
                    ownsMesh = true;
                }
                return shared;
            }
            set
            {
                shared = value;
                ownsMesh = true;
            }
        }
    }
}
