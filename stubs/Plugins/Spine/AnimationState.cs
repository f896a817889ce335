// Stand-in for the Spine runtime (outside code): Spine.AnimationState and TrackEntry. Tracks advance their
// time on Update and raise the handlers as they go: Start when an entry begins, Event for each placeholder
// event passed, Complete each time the time passes the animation's end, End when an entry is replaced,
// cleared, or (not looping, nothing queued) finished.
using System;
using System.Collections.Generic;

namespace Spine
{
    public class TrackEntry
    {
        internal TrackEntry next;
        internal float lastTime = -1f;
        internal int completions;
        internal bool ended;

        public SpineAnimation Animation { get; private set; }
        public float Time;
        public bool Loop;
        public float TimeScale = 1f;
        public float Delay;

        public TrackEntry(SpineAnimation animation, bool loop)
        {
            Animation = animation;
            Loop = loop;
        }

        public bool IsComplete { get { return Time >= Animation.Duration; } }
    }

    public class AnimationState
    {
        public delegate void StartEndDelegate(AnimationState state, int trackIndex);
        public delegate void EventDelegate(AnimationState state, int trackIndex, Event e);
        public delegate void CompleteDelegate(AnimationState state, int trackIndex, int loopCount);

        public event StartEndDelegate Start;
        public event StartEndDelegate End;
        public event EventDelegate Event;
        public event CompleteDelegate Complete;

        readonly SkeletonData data;
        readonly List<TrackEntry> tracks = new List<TrackEntry>();

        public float TimeScale { get; set; } = 1f;

        public AnimationState(SkeletonData data) { this.data = data; }

        public TrackEntry GetCurrent(int trackIndex)
        {
            return trackIndex >= 0 && trackIndex < tracks.Count ? tracks[trackIndex] : null;
        }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            return SetAnimation(trackIndex, data.FindAnimation(animationName), loop);
        }

        /// <summary>Plays the animation at once, dropping what was queued on the track.</summary>
        public TrackEntry SetAnimation(int trackIndex, SpineAnimation animation, bool loop)
        {
            TrackEntry entry = new TrackEntry(animation, loop);
            SetCurrent(trackIndex, entry);
            return entry;
        }

        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            return AddAnimation(trackIndex, data.FindAnimation(animationName), loop, delay);
        }

        /// <summary>Queues the animation after the track's last entry: delay seconds after that one starts,
        /// or, when delay is 0 or less, at its end plus delay. An empty track plays it at once.</summary>
        public TrackEntry AddAnimation(int trackIndex, SpineAnimation animation, bool loop, float delay)
        {
            TrackEntry entry = new TrackEntry(animation, loop);
            TrackEntry last = GetCurrent(trackIndex);
            if (last == null)
            {
                entry.Delay = delay;
                SetCurrent(trackIndex, entry);
                return entry;
            }
            while (last.next != null) last = last.next;
            entry.Delay = delay > 0 ? delay : Math.Max(0f, last.Animation.Duration + delay);
            last.next = entry;
            return entry;
        }

        public void ClearTrack(int trackIndex)
        {
            TrackEntry old = GetCurrent(trackIndex);
            if (old == null) return;
            EndEntry(trackIndex, old);
            // An End handler may have put another entry on the track: that one stays.
            if (GetCurrent(trackIndex) == old) tracks[trackIndex] = null;
        }

        public void ClearTracks()
        {
            for (int i = 0; i < tracks.Count; i++) ClearTrack(i);
        }

        public void Update(float delta)
        {
            delta *= TimeScale;
            for (int i = 0; i < tracks.Count; i++)
            {
                TrackEntry entry = tracks[i];
                if (entry == null) continue;
                entry.Time += delta * entry.TimeScale;
                float from = entry.lastTime;
                entry.lastTime = entry.Time;
                FireEvents(i, entry, from);
                if (GetCurrent(i) != entry) continue;
                FireComplete(i, entry);
                if (GetCurrent(i) != entry) continue;
                if (entry.next != null)
                {
                    if (entry.Time >= entry.next.Delay)
                    {
                        entry.next.Time = entry.Time - entry.next.Delay;
                        SetCurrent(i, entry.next);
                    }
                }
                else if (!entry.Loop && entry.Time >= entry.Animation.Duration)
                {
                    ClearTrack(i);
                }
            }
        }

        /// <summary>Poses the skeleton: nothing to do, since nothing is drawn.</summary>
        public void Apply(Skeleton skeleton) { }

        void SetCurrent(int trackIndex, TrackEntry entry)
        {
            while (tracks.Count <= trackIndex) tracks.Add(null);
            TrackEntry old = tracks[trackIndex];
            if (old != null) EndEntry(trackIndex, old);
            tracks[trackIndex] = entry;
            Start?.Invoke(this, trackIndex);
        }

        // End fires once an entry, while it is still the track's current one.
        void EndEntry(int trackIndex, TrackEntry entry)
        {
            if (entry.ended) return;
            entry.ended = true;
            End?.Invoke(this, trackIndex);
        }

        // Fires the events whose time lies in (from, entry.Time], once per loop for a looping entry.
        void FireEvents(int trackIndex, TrackEntry entry, float from)
        {
            List<Event> events = entry.Animation.Events;
            if (events.Count == 0) return;
            float duration = entry.Animation.Duration;
            bool loop = entry.Loop && duration > 0;
            int firstLoop = loop ? (int)Math.Floor(Math.Max(from, 0f) / duration) : 0;
            int lastLoop = loop ? (int)Math.Floor(entry.Time / duration) : 0;
            for (int k = firstLoop; k <= lastLoop; k++)
            {
                foreach (Event e in events.ToArray())
                {
                    if (!loop && e.Time > duration) continue;
                    float at = k * duration + e.Time;
                    if (at < 0 || at <= from || at > entry.Time) continue;
                    Event?.Invoke(this, trackIndex, e);
                    if (GetCurrent(trackIndex) != entry) return;
                }
            }
        }

        void FireComplete(int trackIndex, TrackEntry entry)
        {
            float duration = entry.Animation.Duration;
            int count = duration > 0 ? (int)(Math.Max(entry.Time, 0f) / duration) : entry.completions + 1;
            if (!entry.Loop) count = Math.Min(count, 1);
            if (count <= entry.completions) return;
            entry.completions = count;
            Complete?.Invoke(this, trackIndex, count);
        }
    }
}
