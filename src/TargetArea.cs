/*
 * Drives a tower's target zone: it finds opposing units near the target skeleton, and it shows,
 * hides, pauses and flips the skeleton animations and particle effects that mark the zone and its
 * hits. SetTower must run before AvailableAttack, because AvailableAttack reads the owner tower's
 * rider to pick the camp to search. AvailableAttack replaces the targetUnits list on each call,
 * and the Hide methods and ResetData empty it. Effects are hidden by moving transforms to x 9999
 * or by stopping particle systems, not by deactivating game objects.
 */
using UnityEngine;
using System.Collections.Generic;

public class TargetArea : MonoBehaviour
{
    #region getter and setter
    private Transform m_cachedTransform;
    /// <summary>
    /// Looks up the component's Transform on the first read and returns the same stored reference
    /// afterwards.
    /// </summary>
    public Transform cachedTransform
    {
        get
        {
            if (m_cachedTransform == null)
            {
                m_cachedTransform = transform;
            }
            return m_cachedTransform;
        }
    }

    /// <summary>
    /// Holds the units found by the last AvailableAttack call. That call swaps in a new list
    /// object, so a reference taken earlier through targetUnits keeps the older result.
    /// </summary>
    private List<TObject> m_targetunits = new List<TObject>();
    public List<TObject> targetUnits
    {
        get { return m_targetunits; }
    }

    public Transform targetSkeletonTransform;

    public SpineAnimationManager targetObjectAnimation;    
    public SkeletonAnimation targetSkeleton;

    public SkeletonAnimation hitSkeleton;
    public SpineAnimationManager hitAnimation;
    public SkeletonAnimation spikeSkeleton;
    public SpineAnimationManager spikeAnimation;
    public ParticleSystem bubleHitEffect;
    public ParticleSystem burnAttackEffect;

    private TowerObject m_ownerTower;
    public TowerObject ownerTower
    {
        get { return m_ownerTower; }
    }

    #endregion

    #region public method using pratican in main class

    /// <summary>
    /// Returns false when the tower has no rider. Otherwise it searches the camp opposing the
    /// rider: an Enemy rider targets Player units, and any other camp targets Enemy units. It
    /// passes that camp, 1.9 and the target skeleton's x to ObjectManager.GetAreaInUnit, keeps the
    /// returned list, and reports whether the list is non-empty.
    /// </summary>
    public bool AvailableAttack()
    {
        if (ownerTower.rider == null)
        {
            return false;
        }

        TObject.CampType targetCamp = TObject.CampType.Enemy;
        if (ownerTower.rider.currentCamp == TObject.CampType.Enemy)
        {
            targetCamp = TObject.CampType.Player;
        }

        m_targetunits = ObjectManager.Instance.GetAreaInUnit(targetCamp, 1.9f, targetSkeletonTransform.position.x);

        return targetUnits.Count > 0;
    }

    /// <summary>
    /// 똑같은 타워에 각진영마다 좌표값,회전값을 다르게함
    /// </summary>
    public void SetCampModel(TObject.CampType campType)
    {
        // For Enemy, the target animation is mirrored on x with scale -1 and the burn effect is
        // turned to yaw -90. Player restores scale 1 and yaw 90. Each camp also gets its own skin
        // name, and any other camp value changes nothing.
        switch (campType)
        {
            case TObject.CampType.Enemy:
                {
                    targetObjectAnimation.transform.localScale = new Vector3(-1, 1, 1);
                    targetSkeleton.skeleton.SetSkin("red");
                    burnAttackEffect.transform.localRotation = Quaternion.Euler(new Vector3(20, -90, 0));
                }
                break;
            case TObject.CampType.Player:
                {
                    targetObjectAnimation.transform.localScale = new Vector3(1, 1, 1);
                    targetSkeleton.skeleton.SetSkin("blue");
                    burnAttackEffect.transform.localRotation = Quaternion.Euler(new Vector3(20, 90, 0));
                }
                break;
            default:
                break;
        }
    }


    #endregion

    private void Awake()
    {
        _Inited();
    }

    private void _Inited()
    {
        // Puts this object on the layer named Bullet, which is looked up by name on every call.
        gameObject.layer = LayerMask.NameToLayer("Bullet");
    }

    public void SetTower(TowerObject ownerTower)
    {
        m_ownerTower = ownerTower;
    }

    public void ResetData()
    {
        // Only the flag is reset here and no Play call is made on the animations, so a later
        // SetPause(false) sees no change and does nothing.
        m_isPause = false;
        targetUnits.Clear();

        HideTargetArea();
        HideHitEffect();
        HideBubbleHitEffect();
        HideBurnAttackEffect();
    }

    private bool m_isPause = false;
    public void SetPause(bool pause)
    {
        // The guard skips repeated requests, so Pause or Play runs once per change of state.
        if (m_isPause != pause)
        {
            if (pause)
            {
                targetObjectAnimation.Pause();
                hitAnimation.Pause();
            }
            else
            {
                // Resumes at speed 1 whatever speed was in use before the pause.
                targetObjectAnimation.Play(1f);
                hitAnimation.Play(1f);
            }
            m_isPause = pause;
        }
    }

    // animation
    public void ShowTargetArea()
    {
        // Brings the animation back to the local origin with local z -30, away from the x 9999
        // spot that HideTargetArea uses.
        targetObjectAnimation.transform.localPosition = new Vector3(0, 0, -30f);        
        targetObjectAnimation.CrossFadeAuto(@"animation", true, 1f, 0);
    }

    public void HideTargetArea()
    {
        // Parks the animation far out along world x instead of disabling it, then stops it and
        // drops the current targets.
        targetObjectAnimation.transform.position = new Vector3(9999f, 0, 0);
        targetObjectAnimation.Stop();
        targetUnits.Clear();
    }

    
    public void ShowHitEffect()
    {
        // The hit skeleton and the spike use different local z offsets, -240 and -31.
        hitSkeleton.transform.localPosition = new Vector3(0, 0.1f, -240f);
        spikeAnimation.transform.localPosition = new Vector3(0, 0.1f, -31f);

        hitAnimation.CrossFadeAuto(@"animation", true, 1f, 0);
        spikeAnimation.CrossFadeAuto(@"animation", true, 1f, 0);
    }

    public void HideHitEffect()
    {
        // Hidden by position only, so both animations keep running in place.
        hitSkeleton.transform.localPosition = new Vector3(9999f, 0, 0);
        spikeAnimation.transform.localPosition = new Vector3(9999f,0, 0f);
    }

    public void ShowBubbleHitEffect()
    {
        bubleHitEffect.Play();
    }

    public void HideBubbleHitEffect()
    {
        // Calling Stop and then Clear removes particles already emitted, so the effect disappears
        // at once instead of fading out.
        bubleHitEffect.Stop();
        bubleHitEffect.Clear();
        bubleHitEffect.IsAlive();
    }


    public void ShowBurnAttackEffect()
    {
        burnAttackEffect.Play();
    }

    public void HideBurnAttackEffect()
    {
        burnAttackEffect.Stop();
        burnAttackEffect.Clear();
        burnAttackEffect.IsAlive();
    }
}
