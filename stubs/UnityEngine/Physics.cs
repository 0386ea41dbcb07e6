// Stand-in for Unity: Physics (queries and the fixed-step simulation), RaycastHit and Collision
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Unity's RaycastHit also has a public rigidbody property. Here the body is kept only for
    /// transform.
    /// </summary>
    public struct RaycastHit
    {
        internal Collider m_Collider;
        internal Rigidbody m_Body;
        internal Vector3 m_Point, m_Normal;
        internal float m_Distance;

        public Collider collider => m_Collider;
        public Vector3 point => m_Point;
        public Vector3 normal => m_Normal;
        public float distance => m_Distance;

        // As in Unity: the transform of the hit collider's rigidbody if it has one, else the collider's.
        public Transform transform
        {
            get
            {
                if (m_Body != null) return m_Body.transform;
                return m_Collider != null ? m_Collider.transform : null;
            }
        }
    }

    /// <summary>
    /// Unlike Unity's Collision, this one carries no contact points, impulse or relative velocity.
    /// It holds only the other collider and that collider's rigidbody.
    /// </summary>
    public class Collision
    {
        readonly Collider m_Collider;
        readonly Rigidbody m_Body;

        internal Collision(Collider other, Rigidbody otherBody) { m_Collider = other; m_Body = otherBody; }

        // The other collider; gameObject and transform are its rigidbody's if it has one, as in Unity.
        public Collider collider => m_Collider;
        public GameObject gameObject => m_Body != null ? m_Body.gameObject : m_Collider.gameObject;
        public Transform transform => m_Body != null ? m_Body.transform : m_Collider.transform;
    }

    // Colliders live in a uniform hashed grid (plus a list for huge ones), with their world shapes cached.
    // Transform and GameObject report each subtree that moves, is rescaled, reparented or (de)activated
    // (TransformChanged: nothing to do when no collider is below it), a collider's settings mark it
    // (MarkDirty), and before each query or step Sync refreshes and re-files just those colliders. So
    // every change is seen by the very next query, and a static labyrinth costs nothing per frame.
    public static class Physics
    {
        // Every layer but 2 ("Ignore Raycast"); and every layer.
        internal const int DefaultRaycastLayers = ~4;
        internal const int AllLayers = -1;

        /// <summary>
        /// This is internal here, while Unity exposes gravity as a public settable property of
        /// Physics.
        /// </summary>
        internal static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

        const float CellSize = 8f;
        const float InvCell = 1f / CellSize;
        const int MaxCellsPerCollider = 512;
        const float ContactOffset = 0.01f;
        // Unity's default: an overlap that the body's own motion did not make is undone no faster.
        const float MaxDepenetrationSpeed = 10f;

        static readonly List<Collider> colliders = new List<Collider>();
        static readonly List<Rigidbody> bodies = new List<Rigidbody>();
        static readonly Dictionary<long, List<Collider>> grid = new Dictionary<long, List<Collider>>();
        static readonly List<Collider> big = new List<Collider>();
        static int gridX0 = int.MaxValue, gridY0 = int.MaxValue, gridZ0 = int.MaxValue;
        static int gridX1 = int.MinValue, gridY1 = int.MinValue, gridZ1 = int.MinValue;
        static int nextId = 1;
        static int stamp;
        static readonly List<Transform> changedTrees = new List<Transform>();
        static readonly List<Collider> pending = new List<Collider>();
        // Mesh colliders follow their mesh's bounds, which may change with no word to Physics.
        static readonly List<Collider> meshColliders = new List<Collider>();

        // ---------------------------------------------------------------- registration

        internal static void Register(Collider c)
        {
            if (c.registered) return;
            c.registered = true;
            c.id = nextId++;
            c.listIndex = colliders.Count;
            colliders.Add(c);
            c.transform.CountColliders(1);
            if (c is MeshCollider) meshColliders.Add(c);
            MarkDirty(c);
        }

        // The collider's shape or usability may have changed: Sync looks at it before the next query.
        internal static void MarkDirty(Collider c)
        {
            if (!c.registered || c.pending) return;
            c.pending = true;
            pending.Add(c);
        }

        // The pose, parent or activity of t changed: its colliders and those below it are marked at the
        // next Sync. Cheap, as the setters call it: nothing when no collider is below t or t waits already.
        internal static void TransformChanged(Transform t)
        {
            if (t.colliderCount == 0 || t.physicsPending) return;
            t.physicsPending = true;
            changedTrees.Add(t);
        }

        static void MarkTree(Transform t)
        {
            if (t.colliderCount == 0) return;
            List<Component> list = t.gameObject.components;
            for (int i = 0; i < list.Count; i++)
                if (list[i] is Collider c) MarkDirty(c);
            List<Transform> children = t.children;
            for (int i = 0; i < children.Count; i++) MarkTree(children[i]);
        }

        internal static void Unregister(Collider c)
        {
            if (!c.registered) return;
            c.registered = false;
            c.transform.CountColliders(-1);
            if (c is MeshCollider) meshColliders.Remove(c);
            if (c.live) { GridRemove(c); c.live = false; }
            int i = c.listIndex, last = colliders.Count - 1;
            colliders[i] = colliders[last];
            colliders[i].listIndex = i;
            colliders.RemoveAt(last);
            c.listIndex = -1;
            if (colliders.Count == 0)
            {
                // Everything is gone (a reset): start the grid afresh.
                grid.Clear();
                big.Clear();
                gridX0 = gridY0 = gridZ0 = int.MaxValue;
                gridX1 = gridY1 = gridZ1 = int.MinValue;
            }
        }

        internal static void Register(Rigidbody b)
        {
            if (b.registered) return;
            b.registered = true;
            b.listIndex = bodies.Count;
            b.lastPosition = b.transform.position;
            bodies.Add(b);
            TransformChanged(b.transform);
        }

        internal static void Unregister(Rigidbody b)
        {
            if (!b.registered) return;
            b.registered = false;
            int i = b.listIndex, last = bodies.Count - 1;
            bodies[i] = bodies[last];
            bodies[i].listIndex = i;
            bodies.RemoveAt(last);
            b.listIndex = -1;
            TransformChanged(b.transform);
        }

        // ---------------------------------------------------------------- grid

        static int CellOf(float v)
        {
            double c = Math.Floor(v * InvCell);
            if (double.IsNaN(c)) return 0;
            if (c < -1000000.0) return -1000000;
            if (c > 1000000.0) return 1000000;
            return (int)c;
        }

        static long Key(int x, int y, int z) =>
            ((long)(x & 0x1FFFFF) << 42) | ((long)(y & 0x1FFFFF) << 21) | (long)(z & 0x1FFFFF);

        static void GridInsert(Collider c)
        {
            int x0 = CellOf(c.bmin.x), y0 = CellOf(c.bmin.y), z0 = CellOf(c.bmin.z);
            int x1 = CellOf(c.bmax.x), y1 = CellOf(c.bmax.y), z1 = CellOf(c.bmax.z);
            c.cx0 = x0; c.cy0 = y0; c.cz0 = z0; c.cx1 = x1; c.cy1 = y1; c.cz1 = z1;
            long count = (long)(x1 - x0 + 1) * (y1 - y0 + 1) * (z1 - z0 + 1);
            if (count > MaxCellsPerCollider || float.IsNaN(c.bmin.x + c.bmin.y + c.bmin.z + c.bmax.x + c.bmax.y + c.bmax.z))
            {
                c.inBig = true;
                big.Add(c);
                return;
            }
            c.inGrid = true;
            for (int x = x0; x <= x1; x++)
                for (int y = y0; y <= y1; y++)
                    for (int z = z0; z <= z1; z++)
                    {
                        long k = Key(x, y, z);
                        List<Collider> list;
                        if (!grid.TryGetValue(k, out list)) { list = new List<Collider>(4); grid[k] = list; }
                        list.Add(c);
                    }
            if (x0 < gridX0) gridX0 = x0;
            if (y0 < gridY0) gridY0 = y0;
            if (z0 < gridZ0) gridZ0 = z0;
            if (x1 > gridX1) gridX1 = x1;
            if (y1 > gridY1) gridY1 = y1;
            if (z1 > gridZ1) gridZ1 = z1;
        }

        static void GridRemove(Collider c)
        {
            if (c.inBig) { big.Remove(c); c.inBig = false; return; }
            if (!c.inGrid) return;
            c.inGrid = false;
            for (int x = c.cx0; x <= c.cx1; x++)
                for (int y = c.cy0; y <= c.cy1; y++)
                    for (int z = c.cz0; z <= c.cz1; z++)
                    {
                        List<Collider> list;
                        if (grid.TryGetValue(Key(x, y, z), out list))
                        {
                            int i = list.IndexOf(c);
                            if (i >= 0)
                            {
                                list[i] = list[list.Count - 1];
                                list.RemoveAt(list.Count - 1);
                            }
                        }
                    }
        }

        // Re-files a collider whose shape changed, when its cells changed.
        static void GridUpdate(Collider c)
        {
            if (c.inGrid && CellOf(c.bmin.x) == c.cx0 && CellOf(c.bmin.y) == c.cy0 && CellOf(c.bmin.z) == c.cz0
                && CellOf(c.bmax.x) == c.cx1 && CellOf(c.bmax.y) == c.cy1 && CellOf(c.bmax.z) == c.cz1)
                return;
            GridRemove(c);
            GridInsert(c);
        }

        // Brings the changed colliders' world shapes, usability and rigidbodies up to date (see the class comment).
        static void Sync()
        {
            for (int i = 0; i < meshColliders.Count; i++)
                if (meshColliders[i].LocalShapeChanged()) MarkDirty(meshColliders[i]);
            if (changedTrees.Count != 0)
            {
                for (int i = 0; i < changedTrees.Count; i++)
                {
                    changedTrees[i].physicsPending = false;
                    MarkTree(changedTrees[i]);
                }
                changedTrees.Clear();
            }
            if (pending.Count == 0) return;
            for (int i = 0; i < pending.Count; i++)
            {
                Collider c = pending[i];
                c.pending = false;
                if (c.registered) Check(c);
            }
            pending.Clear();
        }

        static void Check(Collider c)
        {
            if (!c.Usable())
            {
                if (c.live) { GridRemove(c); c.live = false; }
                return;
            }
            c.Refresh();
            c.body = c.attachedRigidbody;
            if (c.live) GridUpdate(c);
            else
            {
                c.live = true;
                GridInsert(c);
            }
        }

        // Calls f for each live collider whose box may touch [lo, hi], once each.
        static void ForEachNear(Vector3 lo, Vector3 hi, Action<Collider> f)
        {
            int s = ++stamp;
            for (int i = 0; i < big.Count; i++)
            {
                Collider c = big[i];
                if (c.stamp != s) { c.stamp = s; f(c); }
            }
            int x0 = Math.Max(CellOf(lo.x), gridX0), y0 = Math.Max(CellOf(lo.y), gridY0), z0 = Math.Max(CellOf(lo.z), gridZ0);
            int x1 = Math.Min(CellOf(hi.x), gridX1), y1 = Math.Min(CellOf(hi.y), gridY1), z1 = Math.Min(CellOf(hi.z), gridZ1);
            if (x0 > x1 || y0 > y1 || z0 > z1) return;
            long count = (long)(x1 - x0 + 1) * (y1 - y0 + 1) * (z1 - z0 + 1);
            if (count > grid.Count)
            {
                foreach (Collider c in colliders)
                    if (c.live && c.stamp != s && c.bmax.x >= lo.x && c.bmin.x <= hi.x && c.bmax.y >= lo.y
                        && c.bmin.y <= hi.y && c.bmax.z >= lo.z && c.bmin.z <= hi.z)
                    { c.stamp = s; f(c); }
                return;
            }
            for (int x = x0; x <= x1; x++)
                for (int y = y0; y <= y1; y++)
                    for (int z = z0; z <= z1; z++)
                    {
                        List<Collider> list;
                        if (!grid.TryGetValue(Key(x, y, z), out list)) continue;
                        foreach (Collider c in list)
                            if (c.stamp != s && c.bmax.x >= lo.x && c.bmin.x <= hi.x && c.bmax.y >= lo.y
                                && c.bmin.y <= hi.y && c.bmax.z >= lo.z && c.bmin.z <= hi.z)
                            { c.stamp = s; f(c); }
                    }
        }

        static bool InMask(Collider c, int mask) => (mask & (1 << (c.gameObject.layer & 31))) != 0;

        // ---------------------------------------------------------------- shape tests

        // Where a ray enters the box with the given half extents (around c's centre and axes).
        static bool SlabBox(Collider c, Vector3 o, Vector3 d, Vector3 e, out float tEnter, out float tExit, out Vector3 n)
        {
            Vector3 p = o - c.wc;
            tEnter = float.NegativeInfinity;
            tExit = float.PositiveInfinity;
            n = Vector3.zero;
            for (int i = 0; i < 3; i++)
            {
                Vector3 a = c.Axis(i);
                float ei = e[i], po = Vector3.Dot(a, p), dd = Vector3.Dot(a, d);
                if (Math.Abs(dd) < 1e-12f)
                {
                    if (po < -ei || po > ei) return false;
                    continue;
                }
                float t1 = (-ei - po) / dd, t2 = (ei - po) / dd;
                float sign = -1f;
                if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; sign = 1f; }
                if (t1 > tEnter) { tEnter = t1; n = a * sign; }
                if (t2 < tExit) tExit = t2;
                if (tEnter > tExit) return false;
            }
            return true;
        }

        // A ray that starts inside the collider does not hit it (as in Unity).
        static bool RayShape(Collider c, Vector3 o, Vector3 d, float maxDist, out float t, out Vector3 n)
        {
            t = 0f;
            n = Vector3.zero;
            // These tests know only two shapes: a sphere, and for every other collider an oriented
            // box with half extents ext. Unity tests capsules and meshes by their own surfaces.
            if (c.isSphere)
            {
                Vector3 p = o - c.wc;
                float cc = Vector3.Dot(p, p) - c.wr * c.wr;
                if (cc < 0f) return false;
                float b = Vector3.Dot(p, d), disc = b * b - cc;
                if (disc < 0f) return false;
                t = -b - (float)Math.Sqrt(disc);
                if (t < 0f || t > maxDist) return false;
                n = (o + d * t - c.wc).normalized;
                return true;
            }
            float tExit;
            if (!SlabBox(c, o, d, c.ext, out t, out tExit, out n)) return false;
            return t >= 0f && t <= maxDist;
        }

        static Vector3 ClosestOnBox(Collider c, Vector3 p)
        {
            Vector3 q = p - c.wc;
            return c.wc + c.ax0 * Mathf.Clamp(Vector3.Dot(q, c.ax0), -c.ext.x, c.ext.x)
                        + c.ax1 * Mathf.Clamp(Vector3.Dot(q, c.ax1), -c.ext.y, c.ext.y)
                        + c.ax2 * Mathf.Clamp(Vector3.Dot(q, c.ax2), -c.ext.z, c.ext.z);
        }

        static Vector3 ClosestOn(Collider c, Vector3 p)
        {
            if (!c.isSphere) return ClosestOnBox(c, p);
            Vector3 d = p - c.wc;
            float m = d.magnitude;
            return m <= c.wr ? p : c.wc + d * (c.wr / m);
        }

        static bool SphereOverlaps(Collider c, Vector3 s, float r) => (ClosestOn(c, s) - s).sqrMagnitude <= r * r;

        // A sphere of radius r swept from o along d. A collider it overlaps at the start is not hit
        // (as Unity's SphereCast).
        static bool SweepShape(Collider c, Vector3 o, Vector3 d, float r, float maxDist, out float t, out Vector3 point, out Vector3 n)
        {
            t = 0f;
            point = n = Vector3.zero;
            if (SphereOverlaps(c, o, r)) return false;
            if (c.isSphere)
            {
                float R = c.wr + r;
                Vector3 p = o - c.wc;
                float cc = Vector3.Dot(p, p) - R * R, b = Vector3.Dot(p, d), disc = b * b - cc;
                if (disc < 0f) return false;
                t = -b - (float)Math.Sqrt(disc);
                if (t < 0f || t > maxDist) return false;
                n = (o + d * t - c.wc).normalized;
                point = c.wc + n * c.wr;
                return true;
            }
            float tEnter, tExit;
            Vector3 n0;
            if (!SlabBox(c, o, d, c.ext + new Vector3(r, r, r), out tEnter, out tExit, out n0)) return false;
            if (tExit < 0f) return false;
            t = Math.Max(tEnter, 0f);
            // The expanded box is exact on faces; near edges and corners advance until the sphere touches.
            for (int i = 0; i < 64; i++)
            {
                if (t > maxDist || t > tExit) return false;
                Vector3 center = o + d * t;
                Vector3 q = ClosestOnBox(c, center);
                float dist = (center - q).magnitude;
                if (dist - r <= 1e-4f)
                {
                    point = q;
                    n = dist > 1e-6f ? (center - q) / dist : n0;
                    return true;
                }
                t += dist - r;
            }
            return false;
        }

        // How far a must move along n (pointing from b towards a) to leave b. False when they are
        // apart by more than tol.
        static bool Penetration(Collider a, Collider b, float tol, out Vector3 n, out float depth)
        {
            if (a.isSphere && b.isSphere)
            {
                Vector3 d = a.wc - b.wc;
                float dist = d.magnitude;
                depth = a.wr + b.wr - dist;
                n = dist > 1e-6f ? d / dist : Vector3.up;
                return depth >= -tol;
            }
            if (a.isSphere)
                return SphereBox(a.wc, a.wr, b, tol, out n, out depth);
            if (b.isSphere)
            {
                bool hit = SphereBox(b.wc, b.wr, a, tol, out n, out depth);
                n = -n;
                return hit;
            }
            return BoxBox(a, b, tol, out n, out depth);
        }

        static bool SphereBox(Vector3 s, float r, Collider box, float tol, out Vector3 n, out float depth)
        {
            Vector3 p = s - box.wc;
            float l0 = Vector3.Dot(p, box.ax0), l1 = Vector3.Dot(p, box.ax1), l2 = Vector3.Dot(p, box.ax2);
            Vector3 e = box.ext;
            if (Math.Abs(l0) <= e.x && Math.Abs(l1) <= e.y && Math.Abs(l2) <= e.z)
            {
                // Centre inside: leave through the nearest face.
                float d0 = e.x - Math.Abs(l0), d1 = e.y - Math.Abs(l1), d2 = e.z - Math.Abs(l2);
                if (d0 <= d1 && d0 <= d2) { n = box.ax0 * (l0 < 0f ? -1f : 1f); depth = d0 + r; }
                else if (d1 <= d2) { n = box.ax1 * (l1 < 0f ? -1f : 1f); depth = d1 + r; }
                else { n = box.ax2 * (l2 < 0f ? -1f : 1f); depth = d2 + r; }
                return true;
            }
            Vector3 q = ClosestOnBox(box, s);
            Vector3 diff = s - q;
            float dist = diff.magnitude;
            n = dist > 1e-7f ? diff / dist : Vector3.up;
            depth = r - dist;
            return depth >= -tol;
        }

        static bool BoxBox(Collider a, Collider b, float tol, out Vector3 n, out float depth)
        {
            Vector3 d = a.wc - b.wc;
            n = Vector3.up;
            depth = float.PositiveInfinity;
            for (int k = 0; k < 15; k++)
            {
                Vector3 L;
                bool edge = false;
                if (k < 3) L = a.Axis(k);
                else if (k < 6) L = b.Axis(k - 3);
                else
                {
                    L = Vector3.Cross(a.Axis((k - 6) / 3), b.Axis((k - 6) % 3));
                    float len = L.magnitude;
                    if (len < 1e-5f) continue;
                    L /= len;
                    edge = true;
                }
                float ra = a.ext.x * Math.Abs(Vector3.Dot(a.ax0, L)) + a.ext.y * Math.Abs(Vector3.Dot(a.ax1, L)) + a.ext.z * Math.Abs(Vector3.Dot(a.ax2, L));
                float rb = b.ext.x * Math.Abs(Vector3.Dot(b.ax0, L)) + b.ext.y * Math.Abs(Vector3.Dot(b.ax1, L)) + b.ext.z * Math.Abs(Vector3.Dot(b.ax2, L));
                float dist = Vector3.Dot(d, L);
                float overlap = ra + rb - Math.Abs(dist);
                if (overlap < -tol) return false;
                // Face axes are preferred: an edge axis wins only when clearly shallower.
                if (edge ? overlap * 1.05f + 0.01f < depth : overlap < depth)
                {
                    depth = overlap;
                    n = dist < 0f ? -L : L;
                }
            }
            return true;
        }

        // ---------------------------------------------------------------- ray queries

        // Casts a ray; collects every hit into all (if given), and returns the nearest.
        static bool Cast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask, List<RaycastHit> all, out RaycastHit hitInfo)
        {
            RaycastHit? best = CastCore(origin, direction, maxDistance, layerMask, all);
            hitInfo = best ?? default(RaycastHit);
            return best.HasValue;
        }

        static RaycastHit? CastCore(Vector3 origin, Vector3 direction, float maxDistance, int layerMask, List<RaycastHit> all)
        {
            RaycastHit? best = null;
            Vector3 d = direction.normalized;
            if (d.sqrMagnitude == 0f || float.IsNaN(origin.x) || float.IsNaN(origin.y) || float.IsNaN(origin.z)) return null;
            if (float.IsNaN(maxDistance) || maxDistance < 0f) return null;
            Sync();
            int s = ++stamp;
            float bestT = maxDistance;

            void Test(Collider c)
            {
                if (c.stamp == s) return;
                c.stamp = s;
                if (!InMask(c, layerMask)) return;
                float t;
                Vector3 n;
                if (!RayShape(c, origin, d, maxDistance, out t, out n)) return;
                var hit = new RaycastHit { m_Collider = c, m_Body = c.body, m_Point = origin + d * t, m_Normal = n, m_Distance = t };
                if (all != null) all.Add(hit);
                if (best == null || t < bestT) { bestT = t; best = hit; }
            }

            foreach (Collider c in big) Test(c);
            if (gridX0 > gridX1) return best;

            // Clip the ray to the grid's box, then walk its cells (3D DDA).
            Vector3 lo = new Vector3(gridX0 * CellSize, gridY0 * CellSize, gridZ0 * CellSize);
            Vector3 hi = new Vector3((gridX1 + 1) * CellSize, (gridY1 + 1) * CellSize, (gridZ1 + 1) * CellSize);
            float t0 = 0f, t1 = maxDistance;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-12f)
                {
                    if (origin[i] < lo[i] || origin[i] > hi[i]) return best;
                    continue;
                }
                float a = (lo[i] - origin[i]) / d[i], b = (hi[i] - origin[i]) / d[i];
                if (a > b) { float tmp = a; a = b; b = tmp; }
                if (a > t0) t0 = a;
                if (b < t1) t1 = b;
            }
            if (t0 > t1) return best;

            Vector3 start = origin + d * t0;
            int x = Clamp(CellOf(start.x), gridX0, gridX1), y = Clamp(CellOf(start.y), gridY0, gridY1), z = Clamp(CellOf(start.z), gridZ0, gridZ1);
            int sx = d.x > 0f ? 1 : -1, sy = d.y > 0f ? 1 : -1, sz = d.z > 0f ? 1 : -1;
            float tmx = NextBoundary(origin.x, d.x, x), tmy = NextBoundary(origin.y, d.y, y), tmz = NextBoundary(origin.z, d.z, z);
            float tdx = Math.Abs(d.x) < 1e-12f ? float.PositiveInfinity : CellSize / Math.Abs(d.x);
            float tdy = Math.Abs(d.y) < 1e-12f ? float.PositiveInfinity : CellSize / Math.Abs(d.y);
            float tdz = Math.Abs(d.z) < 1e-12f ? float.PositiveInfinity : CellSize / Math.Abs(d.z);
            for (int guard = 0; guard < 1000000; guard++)
            {
                List<Collider> list;
                if (grid.TryGetValue(Key(x, y, z), out list))
                    foreach (Collider c in list) Test(c);
                float tNext = Math.Min(tmx, Math.Min(tmy, tmz));
                if (all == null && best != null && bestT <= tNext) break;
                if (tNext > t1) break;
                if (tmx <= tmy && tmx <= tmz) { x += sx; tmx += tdx; if (x < gridX0 || x > gridX1) break; }
                else if (tmy <= tmz) { y += sy; tmy += tdy; if (y < gridY0 || y > gridY1) break; }
                else { z += sz; tmz += tdz; if (z < gridZ0 || z > gridZ1) break; }
            }
            return best;
        }

        static int Clamp(int v, int lo, int hi) => v < lo ? lo : v > hi ? hi : v;

        static float NextBoundary(float o, float d, int cell)
        {
            if (Math.Abs(d) < 1e-12f) return float.PositiveInfinity;
            float boundary = (d > 0f ? cell + 1 : cell) * CellSize;
            return Math.Max(0f, (boundary - o) / d);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction)
        {
            RaycastHit hit;
            return Cast(origin, direction, float.PositiveInfinity, DefaultRaycastLayers, null, out hit);
        }

        public static bool Raycast(Ray ray, float maxDistance)
        {
            RaycastHit hit;
            return Cast(ray.origin, ray.direction, maxDistance, DefaultRaycastLayers, null, out hit);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo) =>
            Cast(ray.origin, ray.direction, float.PositiveInfinity, DefaultRaycastLayers, null, out hitInfo);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) =>
            Cast(ray.origin, ray.direction, maxDistance, DefaultRaycastLayers, null, out hitInfo);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) =>
            Cast(ray.origin, ray.direction, maxDistance, layerMask, null, out hitInfo);

        public static RaycastHit[] RaycastAll(Ray ray) => RaycastAll(ray, float.PositiveInfinity);

        // Nearest first.
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance)
        {
            // Unity gives no order for these hits, but this stub sorts them by distance. Code that
            // relies on that order works here and may not in Unity.
            var all = new List<RaycastHit>();
            RaycastHit best;
            Cast(ray.origin, ray.direction, maxDistance, DefaultRaycastLayers, all, out best);
            all.Sort((p, q) => p.m_Distance.CompareTo(q.m_Distance));
            return all.ToArray();
        }

        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default(RaycastHit);
            Vector3 o = ray.origin, d = ray.direction;
            if (d.sqrMagnitude == 0f || float.IsNaN(maxDistance) || maxDistance < 0f) return false;
            Sync();
            // With an infinite maxDistance, only colliders in big or filed near the first 100000
            // units of the ray are tried. A collider farther along is missed, as it would not be
            // in Unity.
            float reach = float.IsInfinity(maxDistance) ? 100000f : maxDistance;
            Vector3 end = o + d * reach, r = new Vector3(radius, radius, radius);
            bool found = false;
            float bestT = float.PositiveInfinity;
            RaycastHit best = default(RaycastHit);
            ForEachNear(Vector3.Min(o, end) - r, Vector3.Max(o, end) + r, c =>
            {
                if (!InMask(c, layerMask)) return;
                float t;
                Vector3 p, n;
                if (SweepShape(c, o, d, radius, maxDistance, out t, out p, out n) && t < bestT)
                {
                    found = true;
                    bestT = t;
                    best = new RaycastHit { m_Collider = c, m_Body = c.body, m_Point = p, m_Normal = n, m_Distance = t };
                }
            });
            hitInfo = best;
            return found;
        }

        // Every layer by default, as in Unity.
        public static Collider[] OverlapSphere(Vector3 position, float radius) => OverlapSphere(position, radius, AllLayers);

        /// <summary>
        /// Unity makes this layerMask overload public; here it is internal.
        /// </summary>
        internal static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            Sync();
            var result = new List<Collider>();
            Vector3 r = new Vector3(radius, radius, radius);
            ForEachNear(position - r, position + r, c =>
            {
                if (InMask(c, layerMask) && SphereOverlaps(c, position, radius)) result.Add(c);
            });
            return result.ToArray();
        }

        // ---------------------------------------------------------------- simulation

        struct Pair
        {
            public Collider a, b;
            public bool trigger;
        }

        static List<Pair> pairs = new List<Pair>();
        static HashSet<long> pairKeys = new HashSet<long>();

        static long PairKey(Collider a, Collider b) =>
            a.id < b.id ? ((long)a.id << 32) | (uint)b.id : ((long)b.id << 32) | (uint)a.id;

        static bool BodyUsable(Rigidbody b)
        {
            if (b == null || b.destroyed) return false;
            GameObject go = b.gameObject;
            return go != null && go.activeInHierarchy;
        }

        /// <summary>
        /// Only dynamicFriction is read. Bounciness is ignored, so no contact here makes a body
        /// rebound, as a bouncy material does in Unity.
        /// </summary>
        static float Friction(Collider c) => c.material != null ? c.material.dynamicFriction : 0.6f;

        static bool Dynamic(Rigidbody b) => b != null && !b.isKinematic;

        // One fixed step: bodies move, are pushed out of solid colliders, then the contact messages go out.
        internal static void Simulate(float dt)
        {
            Sync();

            // Each body's solid colliders, and the colliders that can start a contact pair.
            var bodyColliders = new Dictionary<Rigidbody, List<Collider>>();
            var active = new List<Collider>();
            foreach (Collider c in colliders)
            {
                if (!c.live) continue;
                bool dyn = Dynamic(c.body);
                if (dyn || c.isTrigger) active.Add(c);
                if (!dyn || c.isTrigger) continue;
                List<Collider> list;
                if (!bodyColliders.TryGetValue(c.body, out list)) { list = new List<Collider>(2); bodyColliders[c.body] = list; }
                list.Add(c);
            }

            foreach (Rigidbody rb in bodies.ToArray())
            {
                if (!BodyUsable(rb)) continue;
                if (rb.isKinematic)
                {
                    rb.accel = rb.deltaV = rb.angAccel = rb.deltaW = Vector3.zero;
                    continue;
                }
                List<Collider> own;
                bodyColliders.TryGetValue(rb, out own);
                Step(rb, own, dt);
            }

            Sync();
            Contacts(active);
        }

        static void Step(Rigidbody rb, List<Collider> own, float dt)
        {
            RigidbodyConstraints k = rb.constraints;
            Vector3 v = rb.m_Velocity + rb.deltaV + rb.accel * dt;
            if (rb.useGravity) v += gravity * dt;
            v = Unfrozen(v * Mathf.Clamp01(1f - rb.drag * dt), (int)k >> 1);

            Vector3 w = rb.m_AngularVelocity + rb.deltaW + rb.angAccel * dt;
            w *= Mathf.Clamp01(1f - Rigidbody.AngularDrag * dt);
            if (w.magnitude > 7f) w = w.normalized * 7f;
            w = Unfrozen(w, (int)k >> 4);
            rb.accel = rb.deltaV = rb.angAccel = rb.deltaW = Vector3.zero;

            Transform t = rb.transform;
            // Its own motion: the velocity's, and where scripts moved it since its last step.
            Vector3 moved = t.position - rb.lastPosition;
            Vector3 held = Vector3.zero;
            // Sub-steps keep fast bodies from passing through thin colliders.
            float minExt = float.PositiveInfinity;
            if (own != null)
                foreach (Collider c in own) minExt = Math.Min(minExt, Math.Min(c.ext.x, Math.Min(c.ext.y, c.ext.z)));
            int n = 1;
            float travel = v.magnitude * dt;
            if (own != null && travel > 0f)
                n = Math.Min(16, Math.Max(1, (int)Math.Ceiling(travel / Math.Max(0.05f, minExt))));
            float h = dt / n;
            for (int i = 0; i < n; i++)
            {
                if (v.sqrMagnitude > 0f) t.position = t.position + v * h;
                if (w.sqrMagnitude > 1e-12f)
                    t.rotation = Quaternion.Mul(Quaternion.AngleAxis(w.magnitude * h * Mathf.Rad2Deg, w), t.rotation);
                if (own == null) continue;
                Sync();
                v = Resolve(rb, own, v, moved + v * h, h, ref held);
            }
            rb.m_Velocity = v;
            rb.m_AngularVelocity = w;
            rb.lastPosition = t.position;
            rb.held = held;
        }

        // v with the axes whose bits (1 x, 2 y, 4 z) are set in frozen zeroed: the constraints shifted
        // by 1 for the position's, by 4 for the rotation's.
        static Vector3 Unfrozen(Vector3 v, int frozen)
        {
            if ((frozen & 1) != 0) v.x = 0f;
            if ((frozen & 2) != 0) v.y = 0f;
            if ((frozen & 4) != 0) v.z = 0f;
            return v;
        }

        // Pushes the body out of the solid colliders it overlaps, removing the velocity into them. The
        // overlap its motion made goes at once; the rest at MaxDepenetrationSpeed, once per sub-step.
        // held gathers the normals of the pushes it took whole (from static colliders, or from bodies
        // held that way), so a body held up by a floor is not pushed down into it by one on top.
        static Vector3 Resolve(Rigidbody rb, List<Collider> own, Vector3 v, Vector3 motion, float h, ref Vector3 held)
        {
            // Contacts change only this body's position and linear velocity. Its angular velocity
            // and the other body's velocity are never touched, so collisions here neither spin
            // bodies nor pass momentum to them, as Unity's do.
            Transform t = rb.transform;
            for (int iter = 0; iter < 4; iter++)
            {
                bool moved = false;
                foreach (Collider c in own)
                {
                    if (!c.live) continue;
                    var touching = new List<Collider>();
                    Vector3 pad = new Vector3(ContactOffset, ContactOffset, ContactOffset);
                    ForEachNear(c.bmin - pad, c.bmax + pad, o =>
                    {
                        if (o != c && o.live && !o.isTrigger && o.body != rb) touching.Add(o);
                    });
                    foreach (Collider o in touching)
                    {
                        Vector3 normal;
                        float depth;
                        if (!Penetration(c, o, 0f, out normal, out depth) || depth <= 1e-5f) continue;
                        // An upright body's box has a capsule's rounded foot: an edge met from the side
                        // no higher above its bottom than its smallest half extent lifts it on.
                        float rise = o.bmax.y - c.bmin.y;
                        if (rb.freezeRotation && !c.isSphere && Math.Abs(normal.y) < 0.5f
                            && rise <= Math.Min(c.ext.x, Math.Min(c.ext.y, c.ext.z)) + ContactOffset)
                        {
                            normal = Vector3.up;
                            depth = rise;
                        }
                        float share = 1f;
                        if (Dynamic(o.body) && Vector3.Dot(o.body.held.normalized, normal) <= 0.5f)
                            share = o.body.mass / (o.body.mass + rb.mass);
                        float d = depth * share, most = Math.Max(0f, -Vector3.Dot(motion, normal)) + MaxDepenetrationSpeed * h;
                        if (d > most)
                        {
                            if (iter > 0) continue;
                            d = most;
                        }
                        Vector3 push = Unfrozen(normal * d, (int)rb.constraints >> 1);
                        if (push.sqrMagnitude == 0f) continue;
                        if (share == 1f) held += normal;
                        t.position = t.position + push;
                        float into = Vector3.Dot(v, normal);
                        if (into < 0f)
                        {
                            v -= normal * into;
                            // Friction takes up to mu times the removed normal speed off the sliding speed.
                            float mu = (Friction(c) + Friction(o)) * 0.5f;
                            Vector3 slide = v - normal * Vector3.Dot(v, normal);
                            float sm = slide.magnitude;
                            if (mu > 0f && sm > 0f) v -= slide * Math.Min(1f, mu * -into / sm);
                        }
                        Sync();
                        moved = true;
                    }
                }
                if (!moved) break;
            }
            return v;
        }

        // Finds the touching pairs (one side with a rigidbody) and sends OnTriggerEnter/Stay/Exit and
        // OnCollisionEnter. Pairs start from a trigger or a collider of a non-kinematic body; others
        // cannot make a message.
        static void Contacts(List<Collider> active)
        {
            // OnCollisionStay and OnCollisionExit are never sent, though Unity sends both. A pair
            // that stays touching gets only its first OnCollisionEnter.
            var now = new List<Pair>();
            var nowKeys = new HashSet<long>();
            Vector3 pad = new Vector3(ContactOffset * 2f, ContactOffset * 2f, ContactOffset * 2f);
            foreach (Collider c in active)
            {
                if (!c.live) continue;
                bool dyn = Dynamic(c.body);
                ForEachNear(c.bmin - pad, c.bmax + pad, o =>
                {
                    if (o == c || !o.live) return;
                    if (c.body == null ? o.body == null : o.body == c.body) return;
                    bool trigger = c.isTrigger || o.isTrigger;
                    if (!trigger && !dyn && !Dynamic(o.body)) return;
                    long key = PairKey(c, o);
                    if (nowKeys.Contains(key)) return;
                    Vector3 n;
                    float depth;
                    if (!Penetration(c, o, trigger ? 0f : ContactOffset * 2f, out n, out depth)) return;
                    if (trigger && depth < 0f) return;
                    nowKeys.Add(key);
                    now.Add(new Pair { a = c, b = o, trigger = trigger });
                });
            }

            List<Pair> before = pairs;
            HashSet<long> beforeKeys = pairKeys;
            pairs = now;
            pairKeys = nowKeys;

            foreach (Pair p in now)
            {
                bool stay = beforeKeys.Contains(PairKey(p.a, p.b));
                if (p.trigger)
                    Send(p, stay ? "OnTriggerStay" : "OnTriggerEnter");
                else if (!stay)
                    Send(p, "OnCollisionEnter");
            }
            // Pairs that came apart; a disabled or destroyed side leaves silently.
            foreach (Pair p in before)
            {
                if (nowKeys.Contains(PairKey(p.a, p.b)) || !p.trigger) continue;
                if (!p.a.Usable() || !p.b.Usable()) continue;
                Send(p, "OnTriggerExit");
            }
        }

        static void Send(Pair p, string message)
        {
            Deliver(p.a, p.b, message, p.trigger);
            Deliver(p.b, p.a, message, p.trigger);
        }

        // To the scripts of the collider's object and of its rigidbody's object.
        static void Deliver(Collider to, Collider other, string message, bool trigger)
        {
            if (to.destroyed || other.destroyed) return;
            object arg = trigger ? (object)other : new Collision(other, other.body != null && !other.body.destroyed ? other.body : null);
            GameObject go = to.gameObject;
            if (go != null) go.SendMessageInternal(message, arg);
            Rigidbody rb = to.body;
            if (rb != null && !rb.destroyed && rb.gameObject != go && rb.gameObject != null)
                rb.gameObject.SendMessageInternal(message, arg);
        }
    }
}
