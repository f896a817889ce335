/*
 * Drives one projectile or effect owned by a WeaponObject through the Idle, Show, Throw and Hit
 * states, together with its Spine animation and hit effects. ShowBullet plays a wind-up and hands
 * over to ThrowWeapon on the animation's "throw" event. Update then advances the curved flight
 * each frame until the bullet nears its target or enters a trigger on another layer, and
 * HitThrowWeapon applies damage through the owner weapon. HitBullet skips the flight and plays a
 * hit animation at the target. HideBullet closes every path by parking the bullet far below the
 * scene and returning to Idle; SetOwnerWeapon must run first, because showing, throwing and
 * hitting all read the owner weapon.
 */
using System;
using UnityEngine;

[Serializable]
public class BulletObject : baseObject
{
    /// <summary>
    /// Left makes SetDir mirror the bullet horizontally.
    /// </summary>
    public enum BulletDir : int
    {
        Left = -1,
        Right = 1
    };
    public enum BulletState
    {
        Idle,
        Show,
        Throw,
        Hit
    };

    BulletState m_currentState = BulletState.Idle;
    public BulletState CurrentState { get { return m_currentState; } }

    public SkeletonAnimation skeletonAnimation;
    public SpineAnimationManager spineAnimationManager;
    public SpineAnimationManager[] hitEffects;

    public bool isDelayDamage;
    Transform m_cachedTransform;
    /// <summary>
    /// Looks up transform on first access and reuses it afterwards.
    /// </summary>
    public Transform cachedTransform
    {
        get
        {
            if (m_cachedTransform == null)
                m_cachedTransform = transform;
            return m_cachedTransform;
        }
    }

    private WeaponObject m_ownerWeaponObject = null;

    // 타격 타입일때
    private TObject m_targetObject;
    /// <summary>
    /// m_currentPosition is the straight-line point of a throw before the arc offset is added; the
    /// transform shows that point with the offset.
    /// </summary>
    private Vector3 m_startPosition, m_targetPosition, m_currentPosition;
    private float m_targetDistance; //타겟과의 거리
    private float m_moveDistance; //움직인 거리

    // 던지기 타입일때
    private bool m_isThrow = false;
    public bool isRotate = false;
    public bool isThrow
    {
        get
        {
            return m_isThrow;
        }
    }
    /// <summary>
    /// m_throwDistance and m_throwPower are set in ThrowWeapon and read every frame to place the
    /// arc.
    /// </summary>
    private float m_throwTimer, m_throwTime, m_throwPower, m_throwDistance;

    BulletDir m_dir = BulletDir.Right;

    void Awake()
    {
        _Inited();
    }

    /// <summary>
    /// Puts the object on the "Bullet" layer and finds the Spine components, adding a
    /// SpineAnimationManager when none exists, so that field is set once Awake has run.
    /// </summary>
    void _Inited()
    {
        gameObject.layer = LayerMask.NameToLayer("Bullet");
        if (skeletonAnimation == null)
        {
            skeletonAnimation = GetComponent<SkeletonAnimation>();
        }

        if (spineAnimationManager == null)
        {
            spineAnimationManager = GetComponent<SpineAnimationManager>();
            if (spineAnimationManager == null)
            {
                spineAnimationManager = gameObject.AddComponent<SpineAnimationManager>();
            }
        }

    }


    public void SetOwnerWeapon(WeaponObject ownerWeapon, string skinName = "")
    {
        // Bullets are parented under ObjectManager's weapons transform when an ObjectManager
        // exists, otherwise under the weapon itself.
        m_ownerWeaponObject = ownerWeapon;//부모 객체 저장
        if (ObjectManager.Instance)
            cachedTransform.parent = ObjectManager.Instance.weapons;
        else
            cachedTransform.parent = ownerWeapon.transform;

        if (skinName != string.Empty)
        {
            skeletonAnimation.initialSkinName = skinName;

            // Uses the named skin when the skeleton has it, otherwise the last skin in the list;
            // nothing changes when skinName is empty or the skeleton is not built yet.
            bool isDefaultSkinExist = false;
            if (skeletonAnimation.skeleton != null)
            {
                for (int i = 0; i < skeletonAnimation.skeleton.Data.Skins.Count; i++)
                {
                    if (skeletonAnimation.skeleton.Data.Skins[i].Name == skeletonAnimation.initialSkinName)
                    {
                        skeletonAnimation.skeleton.SetSkin(skeletonAnimation.initialSkinName);
                        isDefaultSkinExist = true;
                        break;
                    }
                }

                if (!isDefaultSkinExist && skeletonAnimation.skeleton.Data.Skins.Count > 0)
                {
                    skeletonAnimation.skeleton.SetSkin(skeletonAnimation.skeleton.Data.Skins[skeletonAnimation.skeleton.Data.Skins.Count - 1].Name);
                }
            }
        }

        // Leaves the bullet hidden and Idle, ready for ShowBullet, ThrowWeapon or HitBullet.
        HideBullet();
    }

    public void SetDir(BulletDir dir)
    {
        // Acts only on a change, and replaces the whole scale with ±1 on x and 1 on y and z.
        if (m_dir != dir)
        {
            if (dir == BulletDir.Left)
            {
                cachedTransform.localScale = new Vector3(-1, 1, 1);
            }
            else
            {
                cachedTransform.localScale = new Vector3(1, 1, 1);
            }

            m_dir = dir;
        }
    }

    public void SetPause(bool isPause)
    {
        // Pausing stops the animation and makes Update skip the flight; resuming plays the
        // animation at speed 1.
        if (m_isPause != isPause)
        {
            if (spineAnimationManager != null)
            {
                if (isPause)
                {
                    spineAnimationManager.Pause();
                }
                else
                {
                    spineAnimationManager.Play(1f);
                }
            }

            m_isPause = isPause;
        }
    }

    public override void SetTimeScale(float timeScale)
    {
        base.SetTimeScale(timeScale);

        // During a throw the bullet's own animation keeps its speed, and only the base class
        // receives the new scale.
        if (m_currentState == BulletState.Throw)
            return;

        if (spineAnimationManager != null)
        {
            spineAnimationManager.SetTimeScale(timeScale);
        }
    }

    public void HideBullet()
    {
        // The object stays active: it is moved far below the scene, its animations are stopped and
        // its state returns to Idle.
        cachedTransform.position = new Vector3(0, -99999.0f, 0);
        spineAnimationManager.SetStop();

        for (int i = 0; i < hitEffects.Length; i++)
        {
            hitEffects[i].SetStop();
        }

        m_currentState = BulletObject.BulletState.Idle;

        m_targetObject = null;
    }

    public void ThrowWeapon(TObject targetObject, Vector3 targetPosition, float maxRange = 1)
    {
        // Coming from Idle, the flight starts 100 units lower in z than the weapon; coming from
        // Show, the position set by ShowBullet is kept.
        if (m_currentState == BulletState.Idle)
        {
            m_startPosition = new Vector3(m_ownerWeaponObject.cachedTransform.position.x, m_ownerWeaponObject.cachedTransform.position.y, m_ownerWeaponObject.cachedTransform.position.z + -100);
            cachedTransform.position = m_startPosition;
        }


        //Hit Sound
        if (m_ownerWeaponObject.throwSoundName != SoundManager.characterSoundName.none)
        {
            SoundManager.instance.PlaySound(SoundManager.SoundType.character, m_ownerWeaponObject.throwSoundName.ToString(), false);
        }

        m_targetObject = targetObject;

        m_currentState = BulletState.Throw;
        spineAnimationManager.CrossFadeAuto("throw", true, 1.0f, 0);

        // Makes the skeleton opaque again, since HitThrowWeapon sets alpha to 0 when there is no
        // "end" animation.
        skeletonAnimation.skeleton.a = 1;

        m_targetPosition = targetPosition;
        // Target x is clamped to the stage's x range widened by 10 on each side, y is kept no
        // higher than the weapon's, and z matches the start.
        m_targetPosition.x = Mathf.Clamp(m_targetPosition.x, Stage.selectStageData.startXPos - 10.0f, Stage.selectStageData.endXPos + 10.0f); // 10은 배경 넘어서 일단 넉넉하게
        m_targetPosition.y = Mathf.Min(m_ownerWeaponObject.cachedTransform.position.y, m_targetPosition.y);
        m_targetPosition.z = m_startPosition.z;

        m_currentPosition = cachedTransform.position;
        m_throwDistance = Vector2.Distance(m_startPosition, m_targetPosition);
        // Scales the arc with distance: 3 units with maxRange 1 give a power of 3, so a curve
        // value of 1 lifts the bullet 3 units.
        m_throwPower = m_throwDistance / maxRange;


        m_targetObject = null;
    }

    void _UpdateThrowWeapon()
    {
        if (m_currentState == BulletState.Throw)
        {
            // 해당 위치로 이동
            float distance = Vector2.Distance(m_currentPosition, m_targetPosition);

            // Being within 0.02 of the target counts as arrival; this also handles a zero-length
            // throw before the progress formula would divide by m_throwDistance.
            if (distance < 0.02f)
            {
                HitThrowWeapon(m_targetObject);
            }
            else
            {
                // Progress runs from 0 at the start to 1 at the target as 1 - remaining / total;
                // e.g. 2 of 8 units left gives 0.75.
                float progress = 1 - (distance / m_throwDistance);
                // Moves weaponSpeed units per second along the straight line; the arc height is
                // added only to the displayed position, so the next distance check still measures
                // the straight path.
                m_currentPosition = Vector3.MoveTowards(m_currentPosition, m_targetPosition, m_ownerWeaponObject.weaponSpeed * Time.deltaTime);

                Vector3 currentPos = m_currentPosition;
                currentPos.y += m_ownerWeaponObject.BallisticCurve.Evaluate(progress) * m_throwPower;

                cachedTransform.position = currentPos;
            }
        }
    }

    /// <summary>
    /// Switches to Hit and plays a hit sound: the weapon's own, else the camp sound for a
    /// BaseCampObject target, else the basic one. It then plays the end animations and applies
    /// damage through the owner weapon.
    /// </summary>
    public void HitThrowWeapon(TObject targetObject = null)//닿으면 무기 파괴
    {
        m_currentState = BulletState.Hit;

        // These hold the end time of the bullet's "end" animation and of the longest hit effect; 0
        // means nothing was played.
        float bulletEndTime = 0;
        float hitEffectEndTime = 0;



        //Hit Sound
        if (m_ownerWeaponObject.hitSoundName != SoundManager.characterSoundName.none)
        {
            SoundManager.instance.PlaySound(SoundManager.SoundType.character, m_ownerWeaponObject.hitSoundName.ToString(), false);
        }
        else if (targetObject is BaseCampObject)
        {
            SoundManager.instance.PlaySound(SoundManager.SoundType.character, SoundManager.characterSoundName.hit_camp.ToString(), false);
        }
        else
        {
            SoundManager.instance.PlaySound(SoundManager.SoundType.character, SoundManager.characterSoundName.hit_basic.ToString(), false);
        }

        SpineAnimationManager hitEffectMaxTimeSpineAnimation = null;

        // With an "end" animation the bullet hides when that animation finishes; without one the
        // skeleton is made transparent at once.
        if (spineAnimationManager.AvailableAnimtion("end"))
        {
            spineAnimationManager.CrossFadeAuto("end", false, 1f, 0);
            spineAnimationManager.EndEventTrigger = () =>
            {
                HideBullet();
                spineAnimationManager.EndEventTrigger = null;
            };

            bulletEndTime = spineAnimationManager.currentTrack.endTime;
        }
        else
        {
            skeletonAnimation.skeleton.a = 0;
        }



        for (int i = 0; i < hitEffects.Length; i++)
        {
            hitEffects[i].CrossFadeAuto("end", false, 1f, 0);
            // Only the first hit effect's "hit" event applies delayed damage.
            if (i == 0)
            {
                hitEffects[i].EventTrigger = delegate(string eventName, int param)
                {
                    if (eventName == "hit")
                    {
                        if (isDelayDamage)
                        {
                            m_ownerWeaponObject.Attack(targetObject, cachedTransform.position, 1);
                        }

                    }
                };
            }

            // Tracks the longest-running effect; an effect with an end time of 0 never replaces
            // the null start value.
            if (hitEffectEndTime < hitEffects[i].currentTrack.endTime)
            {
                hitEffectMaxTimeSpineAnimation = hitEffects[i];
                hitEffectEndTime = hitEffects[i].currentTrack.endTime;
            }
        }

        if (hitEffectMaxTimeSpineAnimation != null)
        {
            // Without delayed damage, the hit is applied at once.
            if (!isDelayDamage)
            {
                m_ownerWeaponObject.Attack(targetObject, cachedTransform.position, 1);
            }

            // When an effect outlasts the bullet's end animation, hiding moves to that effect's
            // end so HideBullet does not stop the effect early.
            if (hitEffectEndTime > bulletEndTime)
            {
                spineAnimationManager.EndEventTrigger = null;

                hitEffectMaxTimeSpineAnimation.EndEventTrigger = delegate()
                {
                    HideBullet();
                    spineAnimationManager.EndEventTrigger = null;
                };
            }
        }
        else
        {
            // With no timed hit effect, damage is applied immediately regardless of isDelayDamage.
            m_ownerWeaponObject.Attack(targetObject, cachedTransform.position, 1);
        }

        // Nothing is left to wait for, so the bullet hides at once.
        if (bulletEndTime + hitEffectEndTime == 0)
        {
            HideBullet();
        }
    }

    public void ShowBullet(TObject targetObject, Vector3 targetPosition)
    {
        m_currentState = BulletState.Show;

        m_targetObject = targetObject;
        m_targetPosition = targetPosition;


        float startPositionZ;

        // Effect_Self weapons keep the weapon's z, and other weapons start 100 units lower in z.
        if (m_ownerWeaponObject.weaponType == WeaponObject.WeaponType.Effect_Self)
        {
            startPositionZ = m_ownerWeaponObject.cachedTransform.position.z;
        }
        else
        {
            startPositionZ = m_ownerWeaponObject.cachedTransform.position.z + -100;
        }
        m_startPosition = new Vector3(m_ownerWeaponObject.cachedTransform.position.x, m_ownerWeaponObject.cachedTransform.position.y, startPositionZ);
        cachedTransform.position = m_startPosition;


        spineAnimationManager.CrossFadeAuto("show", false, 1, 0);
        // The wind-up animation's "throw" event starts the flight, using the default maxRange of
        // 1.
        spineAnimationManager.EventTrigger = delegate(string eventName, int param)
        {
            if (eventName == "throw")
            {
                ThrowWeapon(targetObject, targetPosition);
            }
        };
    }

    public void HitBullet(TObject targetObject, Vector3 targetPosition)
    {
        m_currentState = BulletState.Hit;

        m_targetObject = targetObject;
        m_targetPosition = targetPosition;

        float startPositionZ;

        if (m_ownerWeaponObject.weaponType == WeaponObject.WeaponType.Effect_Self)
        {
            startPositionZ = m_ownerWeaponObject.cachedTransform.position.z;
        }
        else
        {
            startPositionZ = m_ownerWeaponObject.cachedTransform.position.z + -100;
        }
        // Appears at the target's x but at the weapon's y.
        cachedTransform.position = new Vector3(m_targetPosition.x, m_ownerWeaponObject.cachedTransform.position.y, startPositionZ);

        // For Effect_Self weapons the damage point uses the target object's current x, so
        // targetObject must not be null for them.
        if (m_ownerWeaponObject.weaponType == WeaponObject.WeaponType.Effect_Self)
        {
            m_targetPosition.x = targetObject.cachedTransform.position.x;
        }

        spineAnimationManager.CrossFadeAuto("hit", false, 1, 0);
        spineAnimationManager.EventTrigger = delegate(string eventName, int param)
        {
            if (eventName == "hit")
            {
                //Hit Sound
                if (m_ownerWeaponObject.hitSoundName != SoundManager.characterSoundName.none)
                {
                    SoundManager.instance.PlaySound(SoundManager.SoundType.character, m_ownerWeaponObject.hitSoundName.ToString(), false);
                }
                else if (targetObject is BaseCampObject)
                {
                    SoundManager.instance.PlaySound(SoundManager.SoundType.character, SoundManager.characterSoundName.hit_camp.ToString(), false);
                }
                else
                {
                    SoundManager.instance.PlaySound(SoundManager.SoundType.character, SoundManager.characterSoundName.hit_basic.ToString(), false);
                }

                // The damage call receives the event's int parameter, so the animation event
                // supplies the value passed to Attack.
                m_ownerWeaponObject.Attack(m_targetObject, m_targetPosition, param);
            }
        };
        // Both triggers are cleared before hiding, so a later reuse of the manager does not run
        // this bullet's handlers.
        spineAnimationManager.EndEventTrigger = delegate()
        {
            spineAnimationManager.EventTrigger = null;
            spineAnimationManager.EndEventTrigger = null;
            HideBullet();
        };
    }

    // Update is called once per frame
    public void Update()
    {
        // Nothing runs before SetOwnerWeapon assigns an owner, or while the bullet is paused.
        if (m_ownerWeaponObject)
        {
            if (m_isPause)
                return;
            _UpdateThrowWeapon();
        }
    }

    public void OnTriggerEnter2D(Collider2D other)
    {
        if (m_currentState == BulletState.Throw)
        {
            // Colliders on the owner's layer are ignored, and the TObject is looked up on the
            // collider's parent object.
            if (m_ownerWeaponObject.ownerObject.gameObject.layer != other.gameObject.layer)
            {
                TObject targetObject = other.transform.parent.gameObject.GetComponent<TObject>();
                if (targetObject && m_ownerWeaponObject)
                    HitThrowWeapon(targetObject);
            }
        }
    }
}
