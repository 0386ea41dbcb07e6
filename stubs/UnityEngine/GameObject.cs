// Stand-in for Unity: GameObject (name, tag, layer, active state, components) and PrimitiveType.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Only Cube is defined here, with the same value it has in Unity. Unity's other primitives
    /// (Sphere, Capsule, Cylinder, Plane, Quad) do not exist in this stub.
    /// </summary>
    public enum PrimitiveType { Cube = 3 }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] Transform ownTransform;
        [NonSerialized] bool selfActive = true;
        [NonSerialized] internal bool prefabRoot;
        [NonSerialized] internal readonly long serial;
        [NonSerialized] string objectName;
        static long created;
        // Every GameObject by name, each list in creation order: GameObject.Find is called often.
        static readonly Dictionary<string, List<GameObject>> byName = new Dictionary<string, List<GameObject>>();

        /// <summary>
        /// Any string is accepted as a tag here. Unity throws when a tag is not defined in its tag
        /// list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is stored here. Unity rejects layers outside 0 to 31 with an error and keeps the
        /// old layer.
        /// </summary>
        public int layer { get; set; }
        public bool isStatic { get; set; }

        public GameObject()
        {
            serial = ++created;
            name = "New Game Object";
            ownTransform = new Transform();
            ownTransform.gameObject = this;
            components.Add(ownTransform);
            Engine.Register(this);
        }

        public override string name
        {
            get { return objectName; }
            set
            {
                value = value ?? "";
                if (value == objectName) return;
                if (objectName != null) Unindex();
                objectName = value;
                if (destroyed) return;
                List<GameObject> list;
                if (!byName.TryGetValue(value, out list)) byName[value] = list = new List<GameObject>();
                int i = list.Count;
                while (i > 0 && list[i - 1].serial > serial) i--;
                list.Insert(i, this);
            }
        }

        internal void Unindex()
        {
            List<GameObject> list;
            if (objectName != null && byName.TryGetValue(objectName, out list))
            {
                for (int i = list.Count - 1; i >= 0; i--)          // usually the newest
                    if (ReferenceEquals(list[i], this)) { list.RemoveAt(i); break; }
                if (list.Count == 0) byName.Remove(objectName);
            }
        }

        internal static void ClearIndex() { byName.Clear(); }

        // After destroyed objects left Engine.objects: drop them from the index too.
        internal static void PurgeIndex(HashSet<string> names)
        {
            foreach (string n in names)
            {
                List<GameObject> list;
                if (!byName.TryGetValue(n, out list)) continue;
                list.RemoveAll(g => g.destroyed);
                if (list.Count == 0) byName.Remove(n);
            }
        }

        public Transform transform { get { return ownTransform; } }

        public GameObject gameObject { get { return this; } }

        public bool activeSelf { get { return selfActive; } }

        // False for prefab assets (Engine.NewPrefab) and everything under them.
        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = ownTransform; (object)t != null; t = t.parentTransform)
                {
                    GameObject g = t.gameObject;
                    if (!g.selfActive || g.prefabRoot) return false;
                }
                return true;
            }
        }

        // Active up to the root, prefab or not (what GetComponentsInChildren looks at).
        internal bool ActiveIgnoringPrefab
        {
            get
            {
                for (Transform t = ownTransform; (object)t != null; t = t.parentTransform)
                    if (!t.gameObject.selfActive) return false;
                return true;
            }
        }

        internal bool IsPrefabPart
        {
            get
            {
                for (Transform t = ownTransform; (object)t != null; t = t.parentTransform)
                    if (t.gameObject.prefabRoot) return true;
                return false;
            }
        }

        public void SetActive(bool value)
        {
            if (value == selfActive || destroyed) return;
            bool was = activeInHierarchy;
            selfActive = value;
            Physics.TransformChanged(ownTransform);
            bool now = activeInHierarchy;
            if (was != now) Engine.ActiveChanged(this, now);
        }

        internal void SetActiveSilently(bool value) { selfActive = value; }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        internal Component AddComponent(Type type)
        {
            if (type == typeof(Transform)) return ownTransform;
            if (type == typeof(RectTransform))
            {
                if (!(ownTransform is RectTransform)) ReplaceTransform(new RectTransform());
                return ownTransform;
            }
            // A second Rigidbody is refused, as Unity refuses it.
            if (type == typeof(Rigidbody) && GetComponent(type) != null)
            {
                Console.WriteLine("[Error] Can't add component 'Rigidbody' to " + name + " because such a component is already added to the game object!");
                return null;
            }
            foreach (RequireComponent req in type.GetCustomAttributes<RequireComponent>(true))
            {
                Type need = req.type;
                if (need == null || need.IsAbstract || need == typeof(Renderer) || need.Name == "Collider") continue;
                if (GetComponent(need) == null) AddComponent(need);
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            if (Cloner.IsScript(type)) Cloner.FillDefaults(c, type, 0);
            Engine.Attached(c);
            return c;
        }

        // Swaps the plain Transform for a RectTransform, keeping parent, children and pose.
        internal void ReplaceTransform(Transform replacement)
        {
            Transform old = ownTransform;
            replacement.gameObject = this;
            replacement.CopyPoseFrom(old);
            ownTransform = replacement;
            components[0] = replacement;
            old.destroyed = true;
        }

        internal Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T t) return t;
            return default(T);
        }

        internal T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in components)
                if (c is T t) list.Add(t);
            return list.ToArray();
        }

        // Unity's default: components on active objects only (this one included), depth first.
        public T[] GetComponentsInChildren<T>()
        {
            var list = new List<T>();
            if (ActiveIgnoringPrefab) CollectInChildren(this, list);
            return list.ToArray();
        }

        static void CollectInChildren<T>(GameObject go, List<T> list)
        {
            foreach (Component c in go.components)
                if (c is T t) list.Add(t);
            foreach (Transform child in go.ownTransform.children)
                if (child.gameObject.selfActive) CollectInChildren(child.gameObject, list);
        }

        // Physics messages: the method by name on every script of this object, enabled or not.
        internal void SendMessageInternal(string method, object arg)
        {
            foreach (Component c in components.ToArray())
            {
                if (!(c is MonoBehaviour) || c.destroyed) continue;
                MethodInfo m = Engine.FindMessage(c.GetType(), method, arg?.GetType());
                if (m == null) continue;
                Engine.Call(c, m, m.GetParameters().Length == 1 ? new[] { arg } : null);
            }
        }

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var go = new GameObject();
            go.name = type.ToString();
            go.AddComponent<MeshFilter>().sharedMesh = Mesh.Cube();
            go.AddComponent<MeshRenderer>().sharedMaterial = new Material { name = "Default-Material" };
            go.AddComponent<BoxCollider>();
            return go;
        }

        // Active objects only; "a/b" is a path of names up through the parents ("/a/b": a is a root).
        public static GameObject Find(string name)
        {
            string[] path = name.Split('/');
            bool rooted = name.StartsWith("/");
            int first = rooted ? 1 : 0;
            List<GameObject> named;
            if (!byName.TryGetValue(path[path.Length - 1], out named)) return null;
            foreach (GameObject go in named)
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                Transform t = go.ownTransform;
                bool ok = true;
                for (int i = path.Length - 2; i >= first && ok; i--)
                {
                    t = t.parentTransform;
                    ok = t != null && t.gameObject.name == path[i];
                }
                if (ok && (!rooted || t.parentTransform == null)) return go;
            }
            return null;
        }

        /// <summary>
        /// A tag that is not defined just finds nothing here and gives null, unlike Unity, which
        /// throws. The first active match in creation order is returned.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in Engine.objects)
                if (!go.destroyed && go.tag == tag && go.activeInHierarchy) return go;
            return null;
        }

        /// <summary>
        /// A tag that is not defined gives an empty array here, unlike Unity, which throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var list = new List<GameObject>();
            foreach (GameObject go in Engine.objects)
                if (!go.destroyed && go.tag == tag && go.activeInHierarchy) list.Add(go);
            return list.ToArray();
        }
    }
}
