// Stand-in for Unity: Animator, AnimatorStateInfo and AnimationClip. The host defines the clips
// (their tags, lengths and events); the Animator keeps the parameters and plays the clips they start.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
    }

    public struct AnimatorStateInfo
    {
        internal string tag;

        public float normalizedTime { get; internal set; }

        public bool IsTag(string tag) { return this.tag == tag; }
    }

    // Host-facing: one clip. Its key is a trigger or bool name, or "intName=value".
    public class AnimatorClip
    {
        internal struct ClipEvent
        {
            public float time;
            public string function;
            public object argument;
        }

        internal readonly string key;
        internal readonly string tag;
        internal readonly float length;
        // Optional: a float parameter that scales the clip's speed (like a state's speed multiplier).
        public string speedParameter;
        internal readonly List<ClipEvent> events = new List<ClipEvent>();
        internal readonly string intName;
        internal readonly int intValue;

        internal AnimatorClip(string key, string tag, float length)
        {
            this.key = key;
            this.tag = tag;
            this.length = length;
            int eq = key.IndexOf('=');
            if (eq >= 0)
            {
                intName = key.Substring(0, eq);
                intValue = int.Parse(key.Substring(eq + 1));
            }
        }

        // Calls the function by name on the MonoBehaviours of the Animator's object when the clip
        // passes the time (in seconds of scaled time from the clip's start).
        public AnimatorClip AddEvent(float time, string function, object argument = null)
        {
            events.Add(new ClipEvent { time = time, function = function, argument = argument });
            return this;
        }
    }

    // How the clips start (all from EngineUpdate, after the scripts' Update):
    // - an "intName=value" clip starts when SetInteger changes intName to value, cutting off any clip;
    // - a trigger clip starts when its trigger is set and no trigger or int clip is playing (the
    //   trigger is consumed then; set during such a clip, it waits for the clip's end);
    // - a bool clip starts when its bool is true and no clip is playing; it loops while the bool
    //   stays true and, once it is false, plays to its end.
    // When a clip ends the Animator is back in the default state, tagged "Idle".
    public class Animator : Behaviour
    {
        public bool applyRootMotion;
        List<AnimatorClip> clips = new List<AnimatorClip>();

        [System.NonSerialized] Dictionary<string, bool> bools = new Dictionary<string, bool>();
        [System.NonSerialized] HashSet<string> triggers = new HashSet<string>();
        [System.NonSerialized] Dictionary<string, int> ints = new Dictionary<string, int>();
        [System.NonSerialized] Dictionary<string, float> floats = new Dictionary<string, float>();
        [System.NonSerialized] AnimatorClip intStart;
        [System.NonSerialized] AnimatorClip current;
        [System.NonSerialized] float time;
        [System.NonSerialized] bool currentIsBool;

        // Host-facing: defines a clip (see AnimatorClip).
        public AnimatorClip AddClip(string key, string tag, float length)
        {
            AnimatorClip clip = new AnimatorClip(key, tag, length);
            clips.Add(clip);
            return clip;
        }

        public void SetTrigger(string name)
        {
            bools[name] = true;
            triggers.Add(name);
        }

        public void ResetTrigger(string name)
        {
            bools[name] = false;
            triggers.Remove(name);
        }

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
            triggers.Remove(name);
        }

        public bool GetBool(string name)
        {
            bool v;
            bools.TryGetValue(name, out v);
            return v;
        }

        public void SetFloat(string name, float value) { floats[name] = value; }

        public void SetInteger(string name, int value)
        {
            if (GetInteger(name) == value) return;
            ints[name] = value;
            foreach (AnimatorClip clip in clips)
                if (clip.intName == name && clip.intValue == value) { intStart = clip; break; }
        }

        public int GetInteger(string name)
        {
            int v;
            ints.TryGetValue(name, out v);
            return v;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            if (current == null) return new AnimatorStateInfo { tag = "Idle" };
            float t = current.length > 0f ? Mathf.Clamp01(time / current.length) : 1f;
            return new AnimatorStateInfo { tag = current.tag, normalizedTime = t };
        }

        public bool IsInTransition(int layerIndex) { return false; }

        internal override void EngineUpdate()
        {
            if (intStart != null)
            {
                if (GetInteger(intStart.intName) == intStart.intValue) Begin(intStart, false);
                intStart = null;
            }
            StartWaiting();
            if (current == null) return;

            AnimatorClip clip = current;
            float speed;
            if (clip.speedParameter == null || !floats.TryGetValue(clip.speedParameter, out speed)) speed = 1f;
            float from = time;
            float to = time + Time.deltaTime * speed;
            bool finished = to >= clip.length;
            time = to;
            foreach (AnimatorClip.ClipEvent e in clip.events.ToArray())
            {
                if (e.time >= from && (e.time < to || finished && e.time <= clip.length))
                    gameObject.SendMessageInternal(e.function, e.argument);
                if (current != clip || destroyed) return;
            }
            if (!finished) return;
            if (currentIsBool && GetBool(clip.key) && !triggers.Contains(clip.key))
            {
                time = 0f;
                return;
            }
            current = null;
            StartWaiting();
        }

        // A waiting trigger starts its clip unless a trigger or int clip plays; a true bool starts
        // its clip if none plays.
        void StartWaiting()
        {
            if (current != null && !currentIsBool) return;
            foreach (AnimatorClip clip in clips)
                if (clip.intName == null && triggers.Contains(clip.key) && GetBool(clip.key))
                {
                    ResetTrigger(clip.key);
                    Begin(clip, false);
                    return;
                }
            if (current != null) return;
            foreach (AnimatorClip clip in clips)
                if (clip.intName == null && GetBool(clip.key) && !triggers.Contains(clip.key))
                {
                    Begin(clip, true);
                    return;
                }
        }

        void Begin(AnimatorClip clip, bool isBool)
        {
            current = clip;
            currentIsBool = isBool;
            time = 0f;
        }
    }
}
