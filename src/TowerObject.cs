/*
 * A capturable tower: a flag-carrying unit rides a lift onto or off it, and the tower's camp
 * follows whoever is on board. CreateTowerObject builds the GameObject, and LoadModel attaches the
 * Spine model, a missile port on the "missile" bone and a TargetArea. Respawn places the tower,
 * resets it to neutral with no rider, then sends APPEAR to the tower's state machine. ShowLift
 * toggles the rider and plays the lift animation, whose end event calls HideLift; HideLift sends
 * CHANGE_TEAM with the new camp and shows or hides the missile port. Attack hits up to four
 * shuffled targets with the rider's attack, while StartDelayAttack deals a third of it in three
 * passes with burn or slow.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//=========================================================================
// 클래스명 : TowerObject
// 함수목록 : 
//
//=========================================================================
public class TowerObject : TObject
{
    /// <summary>
    /// Written only by ShowLift and ResetData; AvailableAttack and both attack paths read it, and
    /// HideLift derives the tower's next camp from it.
    /// </summary>
    private UnitObject m_rider;//캐릭터가 없을 시 null
    private Transform m_liftTransform;
    private SkeletonAnimation m_liftSkeleton;
    private SpineAnimationManager m_liftAnimation;
    private TargetArea m_targetArea;
    private Transform misileTransform;
    private MissilePort missilePort;

    /// <summary>
    /// True from ShowLift until HideLift or ResetData; AvailShowLift refuses while it is set, so a
    /// second flag carrier cannot start a lift mid-animation.
    /// </summary>
    private bool m_isShowLift;
    private bool m_isStart;

    public UnitObject rider{get{return m_rider;}}
    public SpineAnimationManager liftAnimation { get { return m_liftAnimation; } }
    public TargetArea targetArea { get { return m_targetArea; } }

    //-----------------------------------------------------------
    // 멤버변수 초기화
    //-----------------------------------------------------------
    protected override void _Init()
    {
        base._Init();

        // The lift is built once per object; running _Init again keeps the existing lift and its
        // animation manager.
        if(m_liftSkeleton == null)
        {
            GameObject liftPrefab = ResourcesManager.LoadAsset<GameObject>(AssetManager.AssetBundleType.Prefab_Tower, "Tower/lift/lift");
            GameObject go = Instantiate(liftPrefab) as GameObject;
            m_liftTransform = go.transform;
            m_liftTransform.parent = cachedTransform;
            m_liftTransform.localScale = Vector3.one;
            m_liftTransform.localRotation = Quaternion.identity;
            // Parks the lift far above the scene until ShowLift moves it to a flag carrier.
            m_liftTransform.localPosition = new Vector3(0, 99999, 0);
            m_liftSkeleton = go.gameObject.GetComponent<SkeletonAnimation>();
            m_liftSkeleton.Reset();
            m_liftSkeleton.AnimationName = "animation";
            m_liftSkeleton.Reset();

            m_liftAnimation = go.gameObject.AddComponent<SpineAnimationManager>();
            // Kept stopped so the lift animation only runs when ShowLift cross-fades it.
            m_liftAnimation.SetStop();
        }

        Texture2D shadowTexture = ResourcesManager.LoadAsset<Texture2D>(AssetManager.AssetBundleType.Texture, "Etc/cc_shadow");
        // Uses the whole texture with a centred pivot.
        shadowRenderer.sprite = Sprite.Create(shadowTexture, new Rect(0f, 0f, shadowTexture.width, shadowTexture.height), new Vector2(0.5f, 0.5f));
        shadowTransform.parent = cachedTransform;
        shadowTransform.localPosition = new Vector3(0.06f, -0.01f, 1f);
        // ResetData restores this same 0.62 scale after ChangeShadowScale has altered it.
        shadowTransform.localScale = Vector3.one*0.62f;

        m_objType = ObjectType.Unit;

        // AvailShowLift reads this machine's current state to block lifts during CHANGE.
        m_fsm = new CFSM_Tower();
        m_fsm.ownerObject = this;
    }

    public static TowerObject CreateTowerObject()
    {
        GameObject go = new GameObject("Tower");
        TowerObject towerObject = go.AddComponent<TowerObject>();

        // LoadModel runs first so the target area and missile port exist when SetCampType reaches
        // them.
        towerObject.LoadModel();
        towerObject.SetCampType(CampType.None);

        return towerObject;
    }

    #region [로드/세팅]
    //-----------------------------------------------------------
    // 캐릭터 팀세팅
    //-----------------------------------------------------------
    public override void SetCampType(CampType campType)
    {
        // An unchanged camp returns at once, so CheckCaptureWin and the flips run only on a real
        // change.
        if (m_currentCamp != campType)
        {
            if (m_targetArea)
            {
                m_targetArea.SetCampModel(campType);
            }

            if (missilePort)
            {
                missilePort.SetCampType(campType);
            }

            m_currentCamp = campType;
            // The camp is stored before CheckCaptureWin so the check sees the new owner.
            ObjectManager.Instance.CheckCaptureWin();

            switch (campType)
            {
                case CampType.Enemy:
                    {
                        // Enemy towers mirror the model with a negative x scale and fire left;
                        // Player restores unit scale and fires right.
                        modelTransform.localScale = new Vector3(-1, 1, 1);
                        for (int i = 0; i < weapons.Count; i++)
                        {
                            if (weapons[i] != null)
                            {
                                weapons[i].SetDir(BulletObject.BulletDir.Left);
                            }
                        }
                        break;
                    }
                case CampType.Player:
                    {
                        modelTransform.localScale = Vector3.one;
                        for (int i = 0; i < weapons.Count; i++)
                        {
                            if (weapons[i] != null)
                            {
                                weapons[i].SetDir(BulletObject.BulletDir.Right);
                            }
                        }
                        break;
                    }
                case CampType.None:
                    {
                        // None leaves the model scale and weapon directions as they were and only
                        // hides the target area.
                        if (m_targetArea)
                        {
                            m_targetArea.HideTargetArea();
                        }
                        break;
                    }
            }
        }
    }

    //-----------------------------------------------------------
    // 캐릭터 모델 로딩
    //-----------------------------------------------------------
    public void LoadModel()
    {
        //Spine
        this.SetSkeletonModel(ResourcesManager.LoadAsset<GameObject>(AssetManager.AssetBundleType.Prefab_Tower, "Tower/neutral_tower/neutral_tower"));
        // The skin is set before Reset so the rebuilt skeleton uses it.
        modelSkeleton.initialSkinName = "player_gun";
        modelSkeleton.Reset();
        // The missile joint is created once; later LoadModel calls reuse it.
        if (misileTransform == null)
        {
            var joint = new GameObject("misileTransform");
            misileTransform = joint.transform;
            misileTransform.parent = modelTransform;
            misileTransform.localPosition = Vector3.zero;
            misileTransform.localScale = Vector3.one;

            Spine.Bone bone = modelSkeleton.skeleton.FindBone("missile");

            // Without a "missile" bone no follower or port is made, missilePort stays null, and
            // the null checks in SetCampType and HideLift skip it.
            if (bone != null)
            {
                var boneFollower = joint.AddComponent<BoneFollower>();
                boneFollower.skeletonRenderer = modelSkeleton;
                boneFollower.boneName = "missile";

                missilePort = MissilePort.CreateMissilePort();
                if (missilePort!=null)
                {
                    missilePort.transform.parent = misileTransform;
                    missilePort.transform.localPosition = Vector3.zero;
                    missilePort.transform.localScale = Vector3.one;
                    missilePort.SetOwnerTowerObject(this);
                    // The port starts hidden; HideLift shows it once a rider is on board.
                    missilePort.HideObject();
                }
            }
        }

        GameObject prefab = ResourcesManager.LoadAsset<GameObject>(AssetManager.AssetBundleType.Prefab_Tower, "Tower/neutral_tower/TargetArea");
        
        if (prefab)
        {
            GameObject targetAreaObject = Instantiate(prefab) as GameObject;

            if (targetAreaObject != null)
            {
                m_targetArea = targetAreaObject.GetComponent<TargetArea>();
                if (m_targetArea != null)
                {
                    // Parented to the model so the Enemy x-flip in SetCampType mirrors the target
                    // area too.
                    m_targetArea.transform.parent = modelTransform;
                    m_targetArea.transform.localPosition = Vector3.zero;
                    m_targetArea.transform.localScale = Vector3.one;
                    m_targetArea.SetTower(this);
                }
            }
        }

        
    }
    #endregion

    //-----------------------------------------------------------
    // 캐릭터 리스폰
    //-----------------------------------------------------------
    public void Respawn(Vector3 Position)
    {
        // Kept as the default position before the tower is shown there.
        m_defaultPosition = Position;

        ShowObject(m_defaultPosition);

        ResetData();

        // Sent after ResetData so the tower starts idle, neutral and without a rider: the hide
        // state it starts in takes only APPEAR, which leads to idle.
        CFSM.SendFSMMessage(this, FSM_INPUT.FSM_INPUT_ID_APPEAR, 0, null);
    }

    public override void SetActive(bool active)
    {
        base.SetActive(active);
    }

    public override void ShowObject(Vector3 position)
    {
        base.ShowObject(position);
    }

    #region [초기화]
    //-----------------------------------------------------------
    // 데이터 초기화
    //-----------------------------------------------------------
    public override void ResetData()
    {
        base.ResetData();
        // Only acts when the tower held a camp; going to None then hides the target area.
        SetCampType(CampType.None);
        targetArea.ResetData();
        // Undoes any size set by ChangeShadowScale.
        shadowTransform.localScale = Vector3.one * 0.62f;
        m_rider = null;
        m_isShowLift = false;
    }
    #endregion

    //-----------------------------------------------------------
    // 일시정지 설정
    //-----------------------------------------------------------
    public override void SetPause(bool pause)
    {
        //Pause

        m_isPause = pause;
        
        if (pause)
        {
            modelAnimationManager.Pause();
        }
        else
        {
            // Resuming plays the model animation at speed 1.
            modelAnimationManager.Play(1);
        }

        if (m_targetArea)
        {
            m_targetArea.SetPause(pause);
        }       
    }

    public void HideModel()
    {
        // Moves the model far above its parent to take it off-screen without deactivating it.
        modelTransform.localPosition = new Vector3(0, 9999, 0);
    }

    //-----------------------------------------------------------
    // 타워 등반 가능여부
    //-----------------------------------------------------------
    public override bool AvailableClimbTower()
    {
        // A tower itself can never climb a tower.
        return false;
    }

    #region [공격관련]
    //-----------------------------------------------------------
    // 공격 가능여부
    //-----------------------------------------------------------
    public override bool AvailableAttack()
    {
        //캐릭터가 없을 시 공격 안함
        if (currentCamp == CampType.None || rider == null)
            return false;

        // With a camp and a rider, the decision is left to the target area.
        return m_targetArea.AvailableAttack();
    }

    //-----------------------------------------------------------
    // 타겟 공격
    //-----------------------------------------------------------
    public override void Attack()
    {
        if(m_rider)
        {

            // Shuffling a copy picks a random subset: six targets in range gives four random ones
            // hit, two targets gives both hit.
            var targetUnits = Util.Shuffle<TObject>(targetArea.targetUnits.ToArray());
            
            for (int i = 0; i < targetUnits.Length && i < 4; i++)
            {
                // Each hit deals the rider's full attack, unlike the one-third per pass in
                // StartDelayAttack.
                targetUnits[i].OnDamage(m_rider.unitObjData.attack, false);
            }
        }
    }

    public void delayAttack()
    {
        // StopCoroutine by name only stops coroutines started by name, so both calls use the
        // string; a second call restarts the burst instead of running two at once.
        StopCoroutine("StartDelayAttack");
        StartCoroutine("StartDelayAttack", 0.2f);
    }

    IEnumerator StartDelayAttack(float time)
    {
        if (m_rider)
        {


            // The targets are captured once, so all three passes reuse this array; units entering
            // the area later are not hit.
            TObject[] targetUnits = Util.Shuffle<TObject>(targetArea.targetUnits.ToArray());
            var attackType = UnitData.AttackType.Nomal;
            float attackValue = 0;
            float attackTime = 0;
            int damage=0;
            if(rider!=null)
            {
                attackType = rider.unitItem.GetAttackType();
                // Integer division: attack 10 gives 3 per hit, 9 over three passes; attack 2 gives
                // 0.
                damage = m_rider.unitObjData.attack/3;
                if(attackType==UnitData.AttackType.Fire)
                {
                    attackValue = rider.unitItem.GetBurnDamage();
                    attackTime = rider.unitItem.GetBurnTime();
                }
                else if(attackType==UnitData.AttackType.Slow)
                {
                    attackValue = rider.unitItem.GetSlowSpeed();
                    attackTime = rider.unitItem.GetSlowTime();
                }
            }
            int i=0;
            for (; i < targetUnits.Length && i < 4; i++)
            {
                if(targetUnits[i]!=null)
                {

                    targetUnits[i].OnDamage(damage, false);

                    // Normal attacks only deal damage; Slow and Fire also start their effect with
                    // the rider's item values.
                    switch (attackType)
                    {
                        case UnitData.AttackType.Slow:
                            {
                                targetUnits[i].StartSlow(attackTime, attackValue);
                                break;
                            }
                        case UnitData.AttackType.Fire:
                            {
                                targetUnits[i].StartBurn(attackTime, attackValue);
                                break;
                            }
                    }
                }
            }
            // With delayAttack's 0.2 s, each target is hit at 0, 0.2 and 0.4 seconds.
            yield return new WaitForSeconds(time);
            // Each pass restarts at index 0, so every pass hits the same first four targets.
            i = 0;
            for (; i < targetUnits.Length && i < 4; i++)
            {
                if (targetUnits[i] != null)
                {

                    targetUnits[i].OnDamage(damage, false);

                   
                    switch (attackType)
                    {
                        case UnitData.AttackType.Slow:
                            {
                                targetUnits[i].StartSlow(attackTime, attackValue);
                                break;
                            }
                        case UnitData.AttackType.Fire:
                            {
                                targetUnits[i].StartBurn(attackTime, attackValue);
                                break;
                            }
                    }
                }
            }
            yield return new WaitForSeconds(time);
            // Third and last pass, same targets and values as the first two.
            i = 0;
            for (; i < targetUnits.Length && i < 4; i++)
            {
                if (targetUnits[i] != null)
                {

                    targetUnits[i].OnDamage(damage, false);

                    
                    switch (attackType)
                    {
                        case UnitData.AttackType.Slow:
                            {
                                targetUnits[i].StartSlow(attackTime, attackValue);
                                break;
                            }
                        case UnitData.AttackType.Fire:
                            {
                                targetUnits[i].StartBurn(attackTime, attackValue);
                                break;
                            }
                    }
                }
            }
        }
    }
    #endregion

    public void SetStart(bool isStart)
    {
        m_isStart = isStart;
    }

    protected override bool _Update()
    {
        return base._Update();
    }


    public bool AvailShowLift(UnitObject flagman)
    {
        // Allowed only outside the CHANGE state, when the tower is empty or held by a camp other
        // than the flag carrier's, and no lift is running; a Player carrier at a Player-held tower
        // gets false.
        return m_fsm.currStateID != FSM_STATE.FSM_STATE_ID_CHANGE 
            && (m_rider==null || m_rider.currentCamp != flagman.currentCamp) 
            && !m_isShowLift;
    }

    public void ShowLift(UnitObject flagMan)
    {
        // Toggles occupancy: an empty tower takes the flag carrier as rider, an occupied one loses
        // its rider and HideLift then turns it neutral.
        if (m_rider == null)
        {
            m_rider = flagMan;
        }
        else
        {
            m_rider = null;
        }

        m_isShowLift = true ;

        // Retargeting happens after the rider changes so flag carriers see the new occupancy.
        ObjectManager.Instance.ReTargetFlagMan();

        SoundManager.instance.PlaySound(SoundManager.SoundType.character, SoundManager.characterSoundName.tower_elevator.ToString(), false);
        // The lift appears at the flag carrier's position, offset by 0.01 in z.
        m_liftTransform.position = new Vector3(flagMan.cachedTransform.position.x, flagMan.cachedTransform.position.y, flagMan.cachedTransform.position.z - 0.01f);
        if (flagMan.currentCamp == CampType.Enemy)
        {
            // Mirrors the lift for Enemy carriers, matching the tower's own flip.
            m_liftTransform.localScale = new Vector3(-1, 1, 1);
        }
        else
        {
            m_liftTransform.localScale = Vector3.one;
        }

        m_liftAnimation.CrossFadeAuto("animation", loop: false, speed: 1.0f, layer: 0);
        // The handler clears itself first so it fires once per lift, then finishes the lift and
        // stops the animation.
        m_liftAnimation.EndEventTrigger = () =>
        {
            m_liftAnimation.EndEventTrigger = null;
            HideLift(flagMan);
            m_liftAnimation.SetStop();
        };


    }

    public void HideLift(UnitObject rider)
    {
        // The camp comes from the rider set in ShowLift, not from the argument; after a rider is
        // removed it is None.
        CampType nextTowerCamp = (m_rider == null) ? CampType.None : m_rider.currentCamp;

        // The camp change goes through the state machine rather than calling SetCampType directly.
        CFSM.SendFSMMessage(this, FSM_INPUT.FSM_INPUT_ID_CHANGE_TEAM, 0, nextTowerCamp);
        // Parks the lift off-screen again until the next ShowLift.
        m_liftTransform.localPosition = new Vector3(0, 9999, 0);
        m_isShowLift = false;

        if (missilePort != null)
        {
            if (m_rider == null)
            {
                missilePort.HideMissilePort();
            }
            else
            {
                missilePort.ShowMissilePort();
            }
        }
    }

    public void ChangeShadowScale(float size)
    {
        // Lasts until ResetData restores 0.62.
        shadowTransform.localScale = Vector3.one * size;
    }
}
