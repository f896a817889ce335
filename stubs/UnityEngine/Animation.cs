// Stand-in for the Unity engine: legacy Animation. Clips are placeholders (1 second unless AddClip gives one);
// a played state runs at its speed over Time.time from its time until it passes either end of the clip.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length = 1f;
    }

    public class AnimationState
    {
        internal bool playing;
        float timeAt, setAt, speedValue = 1f;

        public string name;
        public AnimationClip clip;

        public float length { get { return clip != null ? clip.length : 0f; } }

        /// <summary>Seconds into the clip; it moves while the state plays.</summary>
        public float time
        {
            get { return playing ? timeAt + (Time.time - setAt) * speedValue : timeAt; }
            set { timeAt = value; setAt = Time.time; }
        }

        public float speed
        {
            get { return speedValue; }
            set { time = time; speedValue = value; }
        }

        // Ends a state that has run past either end of its clip, rewinding it as a clip that plays once.
        internal bool Running()
        {
            if (!playing) return false;
            float t = time;
            if (speedValue >= 0f ? t < length : t > 0f) return true;
            Stop();
            return false;
        }

        internal void Start() { time = timeAt; playing = true; }

        internal void Stop()
        {
            playing = false;
            time = 0f;
        }
    }

    public class Animation : Behaviour, IEnumerable
    {
        readonly List<AnimationState> states = new List<AnimationState>();

        /// <summary>The default clip, played by Play().</summary>
        public AnimationClip clip;

        public void AddClip(AnimationClip clip, string newName)
        {
            AnimationState state = states.Find(s => s.name == newName);
            if (state == null) states.Add(state = new AnimationState { name = newName });
            state.clip = clip;
        }

        /// <summary>The state of that name; one with a placeholder clip is made for a name not seen before.</summary>
        public AnimationState this[string name]
        {
            get
            {
                AnimationState state = states.Find(s => s.name == name);
                if (state == null) states.Add(state = new AnimationState { name = name, clip = new AnimationClip { name = name } });
                return state;
            }
        }

        public AnimationClip GetClip(string name) { return this[name].clip; }

        public bool Play()
        {
            if (clip == null) return false;
            if (this[clip.name].clip != clip) AddClip(clip, clip.name);
            return Play(clip.name);
        }

        /// <summary>Plays the state from its current time, stopping the others.</summary>
        public bool Play(string animation)
        {
            AnimationState state = this[animation];
            foreach (AnimationState s in states)
                if (s != state && s.playing) s.Stop();
            if (!state.Running()) state.Start();
            return true;
        }

        public void Stop() { foreach (AnimationState s in states) s.Stop(); }

        public void Stop(string name) { this[name].Stop(); }

        public bool isPlaying { get { return states.Exists(s => s.Running()); } }

        public bool IsPlaying(string name) { return states.Exists(s => s.name == name && s.Running()); }

        public IEnumerator GetEnumerator() { return states.ToArray().GetEnumerator(); }
    }
}
