// Stand-in for the Spine runtime's Unity side (outside code): SkeletonAnimation, SkeletonDataAsset and
// BoneFollower, in the global namespace as the game's files name them. Nothing is drawn; the animation
// state advances each frame so that the game's waits for ends and events work.
using UnityEngine;
using Spine;

public class SkeletonDataAsset : ScriptableObject
{
    SkeletonData data;

    /// <summary>The placeholder skeleton data, named after the asset, made on first use and kept.</summary>
    public SkeletonData GetSkeletonData(bool quiet)
    {
        return data ?? (data = new SkeletonData(name));
    }
}

[RequireComponent(typeof(MeshRenderer))]
public class SkeletonAnimation : MonoBehaviour
{
    public SkeletonDataAsset skeletonDataAsset;
    public string initialSkinName;
    public bool loop;
    public float timeScale = 1f;
    [SerializeField] string animationName;

    SkeletonData ownData;
    Skeleton skel;
    Spine.AnimationState animState;

    /// <summary>Made from skeletonDataAsset on first use (without one, from a placeholder of its own).</summary>
    public Skeleton skeleton
    {
        get { if (skel == null) Initialize(); return skel; }
    }

    public Spine.AnimationState state
    {
        get { if (animState == null) Initialize(); return animState; }
    }

    /// <summary>The animation playing on track 0; setting it plays that one on track 0 with <see cref="loop"/>.</summary>
    public string AnimationName
    {
        get
        {
            TrackEntry entry = state.GetCurrent(0);
            return entry == null ? null : entry.Animation.Name;
        }
        set
        {
            if (animationName == value) return;
            animationName = value;
            if (string.IsNullOrEmpty(value)) state.ClearTrack(0);
            else state.SetAnimation(0, value, loop);
        }
    }

    /// <summary>The MeshRenderer that Spine draws through (added when missing).</summary>
    public Renderer renderer
    {
        get
        {
            Renderer r = GetComponent<Renderer>();
            return r != null ? r : gameObject.AddComponent<MeshRenderer>();
        }
    }

    /// <summary>Builds a new skeleton (with initialSkinName) and a new animation state, which plays the
    /// last AnimationName again. Handlers added to the old state stay with the old state.</summary>
    public void Reset()
    {
        Initialize();
    }

    void Initialize()
    {
        SkeletonData data;
        if (skeletonDataAsset != null) data = skeletonDataAsset.GetSkeletonData(false);
        else data = ownData ?? (ownData = new SkeletonData(name));
        skel = new Skeleton(data);
        if (!string.IsNullOrEmpty(initialSkinName)) skel.SetSkin(initialSkinName);
        animState = new Spine.AnimationState(data);
        if (!string.IsNullOrEmpty(animationName)) animState.SetAnimation(0, animationName, loop);
    }

    void Awake()
    {
        if (animState == null) Initialize();
    }

    void Update()
    {
        Spine.AnimationState current = state;
        current.Update(Time.deltaTime * timeScale);
        current.Apply(skeleton);
    }
}

/// <summary>Keeps its transform on a bone of the skeleton.</summary>
public class BoneFollower : MonoBehaviour
{
    public SkeletonAnimation skeletonRenderer;
    public string boneName;

    void Update()
    {
        if (skeletonRenderer == null || string.IsNullOrEmpty(boneName)) return;
        Bone bone = skeletonRenderer.skeleton.FindBone(boneName);
        Transform skeletonTransform = skeletonRenderer.transform;
        if (transform.parent == skeletonTransform)
        {
            transform.localPosition = new Vector3(bone.WorldX, bone.WorldY, transform.localPosition.z);
        }
        else
        {
            Vector3 position = skeletonTransform.TransformPoint(new Vector3(bone.WorldX, bone.WorldY, 0f));
            position.z = transform.position.z;
            transform.position = position;
        }
    }
}
