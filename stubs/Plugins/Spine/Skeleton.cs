// Stand-in for the Spine runtime (outside code): Spine.SkeletonData, Skeleton, Skin, Bone, SpineAnimation
// (the runtime's Animation, renamed: LevelUpEffectPopup imports both UnityEngine and Spine and names
// UnityEngine's Animation), Event and EventData. Nothing is drawn: animations are placeholders with a
// length and events that a host may set in SkeletonData's tables.
using System.Collections.Generic;

namespace Spine
{
    public class SkeletonData
    {
        /// <summary>Placeholder animation lengths in seconds, by animation name; an animation not listed lasts 1 second.</summary>
        public static readonly Dictionary<string, float> AnimationDurations = new Dictionary<string, float>();

        /// <summary>Placeholder animation events, by animation name: each Event's Time says when it fires. Empty by default.</summary>
        public static readonly Dictionary<string, List<Event>> AnimationEvents = new Dictionary<string, List<Event>>();

        public string Name;
        public readonly List<Skin> Skins = new List<Skin> { new Skin("default") };
        public readonly List<SpineAnimation> Animations = new List<SpineAnimation>();

        public SkeletonData(string name) { Name = name; }

        public Skin FindSkin(string skinName)
        {
            return Skins.Find(s => s.Name == skinName);
        }

        /// <summary>Any name gives an animation: a placeholder made on first use and kept.</summary>
        public SpineAnimation FindAnimation(string animationName)
        {
            SpineAnimation found = Animations.Find(a => a.Name == animationName);
            if (found == null)
            {
                found = new SpineAnimation(animationName);
                Animations.Add(found);
            }
            return found;
        }
    }

    /// <summary>A placeholder animation: its length and events come from SkeletonData's tables when read.</summary>
    public class SpineAnimation
    {
        static readonly List<Event> none = new List<Event>();

        public string Name { get; private set; }

        public SpineAnimation(string name) { Name = name; }

        public float Duration
        {
            get { return SkeletonData.AnimationDurations.TryGetValue(Name ?? "", out float d) ? d : 1f; }
        }

        internal List<Event> Events
        {
            get { return SkeletonData.AnimationEvents.TryGetValue(Name ?? "", out List<Event> list) && list != null ? list : none; }
        }
    }

    public class Skin
    {
        public string Name { get; private set; }

        public Skin(string name) { Name = name; }
    }

    public class Bone
    {
        public float X, Y;

        /// <summary>Placeholder bones have no parent, so the skeleton-space position is the local one.</summary>
        public float WorldX { get { return X; } }

        public float WorldY { get { return Y; } }
    }

    public class Skeleton
    {
        readonly Dictionary<string, Bone> bones = new Dictionary<string, Bone>();

        public SkeletonData Data { get; private set; }
        public Skin Skin { get; private set; }
        public float R = 1, G = 1, B = 1, A = 1;

        public float a { get { return A; } set { A = value; } }

        public Skeleton(SkeletonData data)
        {
            Data = data;
            Skin = data.FindSkin("default");
        }

        /// <summary>Any name gives a bone (at the skeleton's origin), made on first use and kept.</summary>
        public Bone FindBone(string boneName)
        {
            if (!bones.TryGetValue(boneName ?? "", out Bone bone)) bones[boneName ?? ""] = bone = new Bone();
            return bone;
        }

        public void SetSkin(string skinName)
        {
            Skin = Data.FindSkin(skinName) ?? new Skin(skinName);
        }
    }

    public class EventData
    {
        public string Name { get; private set; }

        public EventData(string name) { Name = name; }
    }

    public class Event
    {
        public EventData Data { get; private set; }
        public float Time;
        public int Int;
        public string String;

        public Event(float time, EventData data)
        {
            Time = time;
            Data = data;
        }
    }
}
