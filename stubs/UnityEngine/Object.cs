// Stand-in for Unity: Object, the base of everything the engine owns (null when destroyed; Instantiate, Destroy, Find).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] string objectName = "";
        [NonSerialized] internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }

        public override int GetHashCode() { return RuntimeHelpers.GetHashCode(this); }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        public static void Destroy(Object obj, float t) { if (!IsNull(obj)) Engine.QueueDestroy(obj, t); }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (Object o in Engine.Found(typeof(T))) return (T)o;
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = new List<T>();
            foreach (Object o in Engine.Found(typeof(T))) found.Add((T)o);
            return found.ToArray();
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Instantiate(original, null, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Cloner.Instantiate(original, position, rotation, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)Cloner.Instantiate(original, position, rotation, parent);
        }

        internal Object ShallowClone() { Object o = (Object)MemberwiseClone(); o.destroyed = false; return o; }
    }

    // Instantiate: copies a GameObject's whole hierarchy. Script fields follow Unity's serializer (public or
    // [SerializeField], serializable types only); built-in components copy every field not [NonSerialized].
    // Object references into the copied hierarchy point at the copy.
    internal static class Cloner
    {
        const int MaxDepth = 10;

        static readonly Dictionary<Type, FieldInfo[]> scriptFields = new Dictionary<Type, FieldInfo[]>();
        static readonly Dictionary<Type, FieldInfo[]> builtinFields = new Dictionary<Type, FieldInfo[]>();
        static readonly Dictionary<Type, bool> plainStructs = new Dictionary<Type, bool>();
        static readonly Assembly engineAssembly = typeof(Object).Assembly;
        static readonly Dictionary<Assembly, bool> scriptAssemblies = new Dictionary<Assembly, bool>();

        internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation, Transform parent)
        {
            if (ReferenceEquals(original, null) || original.destroyed)
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcRoot = original as GameObject ?? (original as Component)?.gameObject;
            if (srcRoot == null)
            {
                // Any other Object is copied with MemberwiseClone, so its reference fields, such
                // as arrays and lists, stay shared with the original. Unity instead copies the
                // serialized data into new containers.
                Object copy = original.ShallowClone();
                copy.name = original.name + "(Clone)";
                return copy;
            }

            var map = new Dictionary<Object, Object>();
            var order = new List<GameObject>();
            GameObject root = CloneTree(srcRoot, map, order);
            root.name = srcRoot.name + "(Clone)";
            var visited = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            foreach (var pair in map)
                if (pair.Key is Component src) CopyFields(src, (Component)pair.Value, map, visited);

            Transform t = root.transform;
            if (parent != null) t.Attach(parent, -1);
            t.position = position ?? srcRoot.transform.position;
            t.rotation = rotation ?? srcRoot.transform.rotation;
            Engine.Arrived(order);
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, List<GameObject> order)
        {
            var go = new GameObject();
            order.Add(go);
            go.name = src.name;
            go.tag = src.tag;
            go.layer = src.layer;
            go.isStatic = src.isStatic;
            go.SetActiveSilently(src.activeSelf);
            if (src.transform is RectTransform) go.ReplaceTransform(new RectTransform());
            map[src] = go;
            map[src.transform] = go.transform;
            for (int i = 1; i < src.components.Count; i++)
            {
                Component c = src.components[i];
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.gameObject = go;
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in src.transform.children)
                CloneTree(child.gameObject, map, order).transform.Attach(go.transform, -1);
            return go;
        }

        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map, Dictionary<object, object> visited)
        {
            if (src is Behaviour b) ((Behaviour)dst).SetEnabledSilently(b.enabled);
            if (IsScript(src.GetType()))
            {
                CopyScriptObject(src, dst, src.GetType(), map, 0);
                return;
            }
            foreach (FieldInfo f in BuiltinFields(src.GetType()))
                f.SetValue(dst, CopyBuiltinValue(f.GetValue(src), map, visited));
        }

        // A type of the game (or the tests), not of the engine or the .NET libraries.
        internal static bool IsScript(Type t)
        {
            Assembly a = t.Assembly;
            bool script;
            if (!scriptAssemblies.TryGetValue(a, out script))
                scriptAssemblies[a] = script = a != engineAssembly && a != typeof(object).Assembly && !a.GetName().Name.StartsWith("System");
            return script;
        }

        // ---- built-in components: every field, deep where the type is plain data ----

        static FieldInfo[] BuiltinFields(Type type)
        {
            FieldInfo[] result;
            if (builtinFields.TryGetValue(type, out result)) return result;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsDefined(typeof(NonSerializedAttribute), false)) list.Add(f);
            result = list.ToArray();
            builtinFields[type] = result;
            return result;
        }

        static object CopyBuiltinValue(object v, Dictionary<Object, Object> map, Dictionary<object, object> visited)
        {
            if (v == null) return null;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || v is Delegate) return v;
            if (v is Object o) { Object m; return map.TryGetValue(o, out m) ? m : o; }
            if (t.IsValueType)
            {
                if (IsPlainStruct(t)) return v;
                object box = RuntimeHelpers.GetUninitializedObject(t);
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    f.SetValue(box, CopyBuiltinValue(f.GetValue(v), map, visited));
                return box;
            }
            object done;
            if (visited.TryGetValue(v, out done)) return done;
            if (v is Array a)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
                visited[v] = copy;
                for (int i = 0; i < a.Length; i++) copy.SetValue(CopyBuiltinValue(a.GetValue(i), map, visited), i);
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(t);
                visited[v] = copy;
                foreach (object e in (IList)v) copy.Add(CopyBuiltinValue(e, map, visited));
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                var copy = (IDictionary)Activator.CreateInstance(t);
                visited[v] = copy;
                foreach (DictionaryEntry e in (IDictionary)v)
                    copy[CopyBuiltinValue(e.Key, map, visited)] = CopyBuiltinValue(e.Value, map, visited);
                return copy;
            }
            if (t.Assembly == engineAssembly || IsScript(t))
            {
                object copy = RuntimeHelpers.GetUninitializedObject(t);
                visited[v] = copy;
                for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
                    foreach (FieldInfo f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        f.SetValue(copy, CopyBuiltinValue(f.GetValue(v), map, visited));
                return copy;
            }
            return v;
        }

        static bool IsPlainStruct(Type t)
        {
            bool plain;
            if (plainStructs.TryGetValue(t, out plain)) return plain;
            plain = true;
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                Type ft = f.FieldType;
                if (!(ft.IsPrimitive || ft.IsEnum || (ft.IsValueType && ft != t && IsPlainStruct(ft)))) { plain = false; break; }
            }
            plainStructs[t] = plain;
            return plain;
        }

        // ---- scripts: Unity's serialization rules ----

        // The serialized fields of a script or [Serializable] type: public or [SerializeField], not static,
        // readonly, const or [NonSerialized], and of a type Unity serializes.
        internal static FieldInfo[] ScriptFields(Type type)
        {
            FieldInfo[] result;
            if (scriptFields.TryGetValue(type, out result)) return result;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (!Serializable(f.FieldType, true)) continue;
                    list.Add(f);
                }
            result = list.ToArray();
            scriptFields[type] = result;
            return result;
        }

        static bool Serializable(Type t, bool allowCollection)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return allowCollection && t.GetArrayRank() == 1 && Serializable(t.GetElementType(), false);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                return allowCollection && Serializable(t.GetGenericArguments()[0], false);
            if (t.IsGenericType || t.IsAbstract || t.IsInterface) return false;
            if (t.IsValueType) return t.Assembly == engineAssembly || t.IsDefined(typeof(SerializableAttribute), false) && IsScript(t);
            return SerializableClass(t);
        }

        static bool SerializableClass(Type t)
        {
            return !t.IsValueType && !t.IsAbstract && !t.IsGenericType && !typeof(Object).IsAssignableFrom(t)
                && t.IsDefined(typeof(SerializableAttribute), false) && IsScript(t);
        }

        static void CopyScriptObject(object src, object dst, Type type, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo f in ScriptFields(type))
                f.SetValue(dst, CopyScriptValue(f.GetValue(src), f.FieldType, map, depth));
        }

        static object CopyScriptValue(object v, Type declared, Dictionary<Object, Object> map, int depth)
        {
            if (v == null) return depth < MaxDepth ? DefaultFor(declared, depth) : null;
            if (v is Object o) { Object m; return map.TryGetValue(o, out m) ? m : o; }
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string) return v;
            if (v is Array a)
            {
                Type et = t.GetElementType();
                Array copy = Array.CreateInstance(et, a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(CopyScriptValue(a.GetValue(i), et, map, depth + 1), i);
                return copy;
            }
            if (v is IList list && t.IsGenericType)
            {
                Type et = t.GetGenericArguments()[0];
                var copy = (IList)Activator.CreateInstance(t);
                foreach (object e in list) copy.Add(CopyScriptValue(e, et, map, depth + 1));
                return copy;
            }
            if (t.IsValueType && IsPlainStruct(t)) return v;
            if (depth >= MaxDepth) return t.IsValueType ? v : null;
            object dst = t.IsValueType ? RuntimeHelpers.GetUninitializedObject(t) : NewInstance(t);
            CopyScriptObject(v, dst, t, map, depth + 1);
            return dst;
        }

        static object NewInstance(Type t)
        {
            ConstructorInfo ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(t);
        }

        // What Unity's serializer puts where the value is null: "" for strings, empty arrays and lists,
        // a fresh instance of a [Serializable] class.
        static object DefaultFor(Type t, int depth)
        {
            if (t == typeof(string)) return "";
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
            if (SerializableClass(t) && depth < MaxDepth)
            {
                object o = NewInstance(t);
                FillDefaults(o, t, depth + 1);
                return o;
            }
            return null;
        }

        // After AddComponent: null serialized fields get Unity's serializer defaults.
        internal static void FillDefaults(object obj, Type type, int depth)
        {
            foreach (FieldInfo f in ScriptFields(type))
            {
                object v = f.GetValue(obj);
                if (v == null)
                {
                    object d = DefaultFor(f.FieldType, depth);
                    if (d != null) f.SetValue(obj, d);
                }
                else if (depth < MaxDepth && SerializableClass(v.GetType()))
                    FillDefaults(v, v.GetType(), depth + 1);
            }
        }
    }
}
