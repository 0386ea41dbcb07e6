// Stand-in for Unity: coroutines and the yield instructions they wait on.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>
    /// In Unity this class is a CustomYieldInstruction, which is also an IEnumerator. Here it is a
    /// plain YieldInstruction, and Coroutine.Step recognizes it by its type.
    /// </summary>
    public class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSecondsRealtime(float time) { seconds = time; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
        public WaitForEndOfFrame() { }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { NextFrame, Scaled, Realtime, EndOfFrame, Other }

        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal bool done;
        internal Wait wait;
        internal double until;
        internal int yieldFrame;
        internal Coroutine child;                  // the nested coroutine this one waits for
        List<Coroutine> waiters;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        // Is it due to run on this frame's coroutine pass (after Update)?
        internal bool Due
        {
            get
            {
                if (done || yieldFrame >= Time.frameCount) return false;
                switch (wait)
                {
                    case Wait.NextFrame: return true;
                    case Wait.Scaled: return Time.now >= until;
                    case Wait.Realtime: return Time.unscaledNow >= until;
                    default: return false;
                }
            }
        }

        internal void Step()
        {
            if (done) return;
            if (owner.destroyed) { Stop(); return; }
            child = null;
            bool more;
            try { more = routine.MoveNext(); }
            catch (Exception e)
            {
                Engine.Report(owner, MethodName(), e);
                more = false;
            }
            if (!more) { Finish(); return; }
            yieldFrame = Time.frameCount;
            object y = routine.Current;
            wait = Wait.NextFrame;
            if (y is WaitForSeconds ws) { wait = Wait.Scaled; until = Engine.Now + ws.seconds; }
            else if (y is WaitForSecondsRealtime wr) { wait = Wait.Realtime; until = Time.unscaledNow + wr.seconds; }
            else if (y is WaitForEndOfFrame) wait = Wait.EndOfFrame;
            else if (y is Coroutine c) { if (!c.done) WaitFor(c); }
            else if (y is IEnumerator e)
            {
                var nested = new Coroutine(owner, e);
                Engine.coroutines.Add(nested);
                owner.running?.Add(nested);
                WaitFor(nested);
                nested.Step();
            }
        }

        void WaitFor(Coroutine c)
        {
            wait = Wait.Other;
            child = c;
            (c.waiters ?? (c.waiters = new List<Coroutine>())).Add(this);
        }

        void Finish()
        {
            done = true;
            owner.running?.Remove(this);
            if (waiters == null) return;
            foreach (Coroutine w in waiters)
                if (!w.done && w.child == this) w.Step();
        }

        internal void Stop()
        {
            if (done) return;
            done = true;
            owner.running?.Remove(this);
            if (child != null) child.Stop();
        }

        // "Fade" from the compiler's "<Fade>d__12".
        string MethodName()
        {
            string n = routine.GetType().Name;
            int a = n.IndexOf('<'), b = n.IndexOf('>');
            return a >= 0 && b > a ? n.Substring(a + 1, b - a - 1) : n;
        }
    }
}
