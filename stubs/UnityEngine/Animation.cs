// Stand-in for Unity's legacy Animation, AnimationState, AnimationClip, AnimationEvent, AnimationCurve and Animator (engine stand-in):
// nothing is posed; a clip reports playing for its length, and fires its AnimationEvents at their times while it plays.
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Loop = 2 }
    public enum QueueMode { CompleteOthers = 0 }

    // A placeholder clip: a name, a length of 1 s and its events (as the model file holds them).
    public class AnimationClip : Object
    {
        private readonly List<AnimationEvent> m_events = new List<AnimationEvent>();

        internal float length => 1f;

        // A copy of the events, in time order; setting replaces them.
        public AnimationEvent[] events
        {
            get => m_events.ToArray();
            set
            {
                m_events.Clear();
                if (value != null) foreach (AnimationEvent e in value) AddEvent(e);
            }
        }

        public void AddEvent(AnimationEvent evt)
        {
            if (evt == null) return;
            int i = 0;
            while (i < m_events.Count && m_events[i].time <= evt.time) i++;
            m_events.Insert(i, evt);
        }

        internal List<AnimationEvent> EventList => m_events;
    }

    public class AnimationState
    {
        private float m_start = float.NegativeInfinity, m_stoppedTime;

        internal AnimationState(AnimationClip clip, string name) { this.clip = clip; this.name = name; }

        internal AnimationClip clip { get; }
        public string name { get; }
        public float speed { get; set; } = 1f;
        public float length => clip.length;
        public WrapMode wrapMode { get; set; }
        internal bool playing;

        // Seconds into the clip: runs with the game clock while playing.
        public float time
        {
            get => playing ? (Time.time - m_start) * speed : m_stoppedTime;
            set
            {
                if (playing) m_start = Time.time - (speed != 0f ? value / speed : 0f);
                else m_stoppedTime = value;
            }
        }

        internal float EndTime
        {
            get
            {
                if (wrapMode == WrapMode.Loop || speed <= 0f) return float.PositiveInfinity;
                return m_start + length / speed;
            }
        }

        internal bool IsActive => playing && Time.time < EndTime;

        // The clip time up to which its events have fired (below 0: none yet).
        internal float sampled = -1f;

        internal void StartAt(float t) { playing = true; m_start = t; sampled = -1f; }
        internal void Stop() { playing = false; m_stoppedTime = 0f; sampled = -1f; }
    }

    // Clips are known by name: the first time the game names one (GetClip, this[name], Play...) it is created,
    // as the missing character prefab would have held it.
    public class Animation : Behaviour
    {
        private readonly Dictionary<string, AnimationState> m_states = new Dictionary<string, AnimationState>();
        // The clips the component lists (as the model file saves them, with their events); others are made by name.
        private AnimationClip[] m_Animations;

        // The default clip (a placeholder named "default").
        public AnimationClip clip => State("default").clip;

        public AnimationState this[string name] => name == null ? null : State(name);

        public AnimationClip GetClip(string name) => name == null ? null : State(name).clip;

        private AnimationState State(string name)
        {
            if (!m_states.TryGetValue(name, out var s))
            {
                AnimationClip c = null;
                if (m_Animations != null) foreach (AnimationClip a in m_Animations) if (a != null && a.name == name) c = a;
                m_states[name] = s = new AnimationState(c ?? new AnimationClip { name = name }, name);
            }
            return s;
        }

        // Each frame (Unity samples animations after the scripts' Update): the events of the playing clips whose time
        // was passed since the last frame are sent to this object, as Unity does (functionName, with the event or its parameter).
        private void Update()
        {
            foreach (AnimationState s in new List<AnimationState>(m_states.Values))
            {
                if (!s.playing || s.clip.EventList.Count == 0) continue;
                float now = s.time, len = s.length;
                if (now < 0f) continue;
                bool loop = s.wrapMode == WrapMode.Loop;
                if (!loop && now > len) now = len;
                float from = s.sampled;
                if (now <= from) continue;
                s.sampled = now;
                foreach (AnimationEvent e in s.clip.events)
                {
                    // The times t + k * length (k >= 0 when looping) in (from, now]; an event at 0 fires when the clip starts.
                    for (float t = e.time; t <= now; t += len)
                    {
                        if (t > from || (from < 0f && t == 0f))
                        {
                            e.animationState = s;
                            Fire(e);
                            if (!s.playing || Object.IsNull(gameObject)) return;
                        }
                        if (!loop || len <= 0f) break;
                    }
                }
            }
        }

        private void Fire(AnimationEvent e)
        {
            bool received = false;
            foreach (Component c in gameObject.GetComponents<Component>())
            {
                if (c is Transform || Object.IsNull(c)) continue;
                ParameterInfo[] ps = null;
                for (System.Type t = c.GetType(); t != null && ps == null; t = t.BaseType)
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                        if (m.Name == e.functionName && m.GetParameters().Length <= 1) { ps = m.GetParameters(); break; }
                if (ps == null) continue;
                received = true;
                if (ps.Length == 0) { Engine.CallByName(c, e.functionName, null, false, out _); continue; }
                System.Type p = ps[0].ParameterType;
                object arg = p == typeof(AnimationEvent) ? e : p == typeof(string) ? e.stringParameter : p == typeof(float) ? e.floatParameter
                    : p == typeof(int) ? e.intParameter : typeof(Object).IsAssignableFrom(p) ? (object)e.objectReferenceParameter : e;
                Engine.CallByName(c, e.functionName, arg, true, out _);
            }
            if (!received && e.messageOptions == SendMessageOptions.RequireReceiver)
                Debug.LogError($"'{gameObject.name}' AnimationEvent '{e.functionName}' has no receiver! Are you missing a component?");
        }

        public bool isPlaying
        {
            get
            {
                foreach (var s in m_states.Values) if (s.IsActive) return true;
                return false;
            }
        }

        public bool IsPlaying(string name) => name != null && m_states.TryGetValue(name, out var s) && s.IsActive;

        public bool Play() => Play(clip.name);

        public bool Play(string animation)
        {
            if (animation == null) return false;
            foreach (var s in m_states.Values) s.Stop();
            State(animation).StartAt(Time.time);
            return true;
        }

        public AnimationState PlayQueued(string animation) => PlayQueued(animation, QueueMode.CompleteOthers);

        // CompleteOthers: starts when the clips playing now have ended.
        public AnimationState PlayQueued(string animation, QueueMode queue)
        {
            if (animation == null) return null;
            float start = Time.time;
            foreach (var s in m_states.Values)
                if (s.IsActive && s.name != animation) start = Mathf.Max(start, s.EndTime);
            var state = State(animation);
            if (float.IsPositiveInfinity(start)) return state;
            state.StartAt(start);
            return state;
        }

        public void Stop()
        {
            foreach (var s in m_states.Values) s.Stop();
        }

        public void Rewind()
        {
            foreach (var s in m_states.Values) s.time = 0f;
        }
    }

    public class AnimationEvent
    {
        public float time { get; set; }
        public string functionName { get; set; }
        public SendMessageOptions messageOptions { get; set; }
        public string stringParameter { get; set; }
        public float floatParameter { get; set; }
        public int intParameter { get; set; }
        public Object objectReferenceParameter { get; set; }
        public AnimationState animationState { get; internal set; }
    }

    public class AnimationCurve
    {
        private readonly List<KeyValuePair<float, float>> m_keys = new List<KeyValuePair<float, float>>();

        // Adds a key in time order; returns its index, or -1 if a key already sits at that time.
        public int AddKey(float time, float value)
        {
            int i = 0;
            while (i < m_keys.Count && m_keys[i].Key < time) i++;
            if (i < m_keys.Count && m_keys[i].Key == time) return -1;
            m_keys.Insert(i, new KeyValuePair<float, float>(time, value));
            return i;
        }
    }

    public class Animator : Behaviour
    {
    }
}
