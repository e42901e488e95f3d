// Stand-in for Unity's legacy Animation, AnimationState, AnimationClip, AnimationEvent, AnimationCurve and Animator (engine stand-in):
// nothing is posed; a clip reports playing for its length.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Loop = 2 }
    public enum QueueMode { CompleteOthers = 0 }

    // A placeholder clip: a name and a length of 1 s.
    public class AnimationClip : Object
    {
        internal float length => 1f;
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

        internal void StartAt(float t) { playing = true; m_start = t; }
        internal void Stop() { playing = false; m_stoppedTime = 0f; }
    }

    // Clips are known by name: the first time the game names one (GetClip, this[name], Play...) it is created,
    // as the missing character prefab would have held it.
    public class Animation : Behaviour
    {
        private readonly Dictionary<string, AnimationState> m_states = new Dictionary<string, AnimationState>();

        // The default clip (a placeholder named "default").
        public AnimationClip clip => State("default").clip;

        public AnimationState this[string name] => name == null ? null : State(name);

        public AnimationClip GetClip(string name) => name == null ? null : State(name).clip;

        private AnimationState State(string name)
        {
            if (!m_states.TryGetValue(name, out var s))
                m_states[name] = s = new AnimationState(new AnimationClip { name = name }, name);
            return s;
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
