// Stand-in for Unity: Component, Behaviour and MonoBehaviour (coroutines and Invoke by method name).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        [NonSerialized] internal GameObject gameObjectRef;

        public GameObject gameObject { get { return gameObjectRef; } internal set { gameObjectRef = value; } }

        public Transform transform { get { return gameObjectRef.transform; } }

        public override string name { get { return gameObjectRef.name; } set { gameObjectRef.name = value; } }

        public string tag { get { return gameObjectRef.tag; } set { gameObjectRef.tag = value; } }

        /// <summary>
        /// Only the strings are compared, so a tag that is not defined simply gives false, where
        /// Unity reports an error.
        /// </summary>
        public bool CompareTag(string tag) { return gameObjectRef.tag == tag; }

        public T GetComponent<T>() { return gameObjectRef.GetComponent<T>(); }

        public T[] GetComponents<T>() { return gameObjectRef.GetComponents<T>(); }

        public T[] GetComponentsInChildren<T>() { return gameObjectRef.GetComponentsInChildren<T>(); }

        // Hooks for the built-in components.
        internal virtual void EngineAwake() { }
        internal virtual void EngineDestroy() { }
        internal virtual void EngineUpdate() { }
    }

    public class Behaviour : Component
    {
        [NonSerialized] bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (value == isEnabled) return;
                isEnabled = value;
                if (this is MonoBehaviour mb) Engine.EnabledChanged(mb);
            }
        }

        internal void SetEnabledSilently(bool value) { isEnabled = value; }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal ScriptInfo info;
        [NonSerialized] internal bool awoken, started;
        [NonSerialized] internal List<Coroutine> running;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (destroyed || !gameObject.activeInHierarchy)
            {
                Console.WriteLine("[Error] Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine);
            Engine.coroutines.Add(c);
            (running ?? (running = new List<Coroutine>())).Add(c);
            c.Step();
            return c;
        }

        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo m = Engine.FindMessage(GetType(), methodName, null);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Console.WriteLine("[Error] Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            var routine = Engine.Call(this, m, null) as IEnumerator;
            return routine == null ? null : StartCoroutine(routine);
        }

        /// <summary>
        /// Only the IEnumerator overload exists in this stub; Unity can also stop a coroutine by
        /// its Coroutine handle or by method name.
        /// </summary>
        public void StopCoroutine(IEnumerator routine)
        {
            if (running == null) return;
            foreach (Coroutine c in running.ToArray())
                if (c.routine == routine) c.Stop();
        }

        public void StopAllCoroutines()
        {
            if (running == null) return;
            foreach (Coroutine c in running.ToArray()) c.Stop();
            running.Clear();
        }

        public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, -1f); }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine.AddInvoke(this, methodName, time, repeatRate);
        }

        public void CancelInvoke() { Engine.CancelInvoke(this, null); }

        public void CancelInvoke(string methodName) { Engine.CancelInvoke(this, methodName); }

        public bool IsInvoking(string methodName) { return Engine.IsInvoking(this, methodName); }
    }
}
