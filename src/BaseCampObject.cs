/*
 * Implements a base camp on top of TObject, holding its commander model, weapons, economy and
 * extra spawns. CreateBaseCampObject builds one by setting the model, then the camp, then the data
 * and respawn slots, an order the later steps depend on. Each update of a started player camp with
 * respawn slots, while the stage has not ended, does several things: it gains resource and attack
 * charge over time, ticks slot cooldowns, spawns the flag-man and the bonus NPC, and checks the
 * survive-to-win timer. RespawnUnit, Attack and SpecialAttack spend resource or charge. OnDamage
 * lowers hit points and sends a hit or die message to the state machine.
 */
using UnityEngine;

public class BaseCampObject : TObject 
{
	private RespawnInfo[] m_respawnInfos;	
	private UIUVSliderSprite hpGauge;
	private bool m_isStart;

    /// <summary>
    /// Seconds since the camp was last activated; SetActive rewinds it, and only a player camp's
    /// update advances it. It times the bonus NPC and the survive-to-win countdown.
    /// </summary>
    private SGuard.CSecureVar<float> se_activeTimer = new SGuard.CSecureVar<float>();

    /// <summary>
    /// Flag-man settings from SetFlagManNpcInfo; an id of 0 or below turns the repeating spawn off.
    /// </summary>
    private int m_flagManObjectId = -1;
    private int m_flagManUnitLv = 1;
    private float m_flagManSpawnDelayTime;
    private float m_flagManSpawnTimer;

    /// <summary>
    /// Bonus NPC settings from SetNpcInfo; the NPC is attempted once, and m_isSpawnNpcUnit records
    /// that it was.
    /// </summary>
    private int m_npcObjectId = -1;
    private int m_npcUnitLv = 1;
    private int m_npcHp;
    private float m_npcUnitSpawnTime;
    private bool m_isSpawnNpcUnit;
    /// <summary>
    /// Survive-to-win mode and its limit in seconds, set by SetEndureInfo.
    /// </summary>
    private bool m_isEndureWin = false;
    private float m_endureTime;

    public RespawnInfo[] respawnInfos { get { return m_respawnInfos; } }
	public BaseCampObjectData baseCampObjectData { get { return (BaseCampObjectData)m_objectData; } }

	public Transform hpGaugeOffeset { get; private set; }

    public float activeTimer
    { 
        get { return se_activeTimer.Get(); }
        private set { se_activeTimer.Set(value); }
    }
    
	protected override void _Init()
	{
		base._Init();

        // The pivot and the die effect are made only when missing, so repeated inits reuse them.
        if(hpGaugeOffeset == null)
        {
            GameObject hpGaugePivot = new GameObject("HPGauge_Pivot");
            hpGaugeOffeset = hpGaugePivot.transform;
            hpGaugeOffeset.parent = cachedTransform;
        }

        if (DieEffect == null)
        {
            // The die effect is placed above and in front of the camp's origin, and starts stopped
            // and empty.
            GameObject particle = ResourcesManager.LoadAsset<GameObject>(AssetManager.AssetBundleType.Particle_ParticleSystem, "ParticleSystem/BaseCampDie");
            GameObject dieEffect = Instantiate(particle) as GameObject;
            dieEffect.transform.parent = cachedTransform;
            dieEffect.transform.localPosition = new Vector3(0.0f, 1.2f, -0.4f);

            DieEffect = dieEffect.GetComponent<ParticleSystem>();
            DieEffect.Stop();
            DieEffect.Clear();
            DieEffect.IsAlive();
        }

		Texture2D txShadow = ResourcesManager.LoadAsset<Texture2D>(AssetManager.AssetBundleType.Texture, "Etc/cc_shadow");
		shadowRenderer.sprite = Sprite.Create(txShadow, new Rect(0,0,txShadow.width,txShadow.height), new Vector2(0.5f,0.5f));

		m_objType = ObjectType.BaseCamp;
		m_fsm = new CFSM_BaseCamp ();
		m_fsm.ownerObject = this;
	}	

	/// <summary>
	/// Order matters here. The model must be set before SetCampType, whose enemy branch uses
	/// modelTransform without a check. The camp must be set before the data, which picks the skin
	/// and weapon prefabs by camp.
	/// </summary>
	public static BaseCampObject CreateBaseCampObject(BaseCampObjectData baseCampObjectData, RespawnInfo[] respawnInfos, CampType campType)
	{
		GameObject obj = new GameObject(string.Format("CommandCenter_{0}", campType.ToString()));
		BaseCampObject baseCampObject = obj.AddComponent<BaseCampObject>();

		string campStr = campType == CampType.Player ? "playercommander" : "enemycommander";
		baseCampObject.SetSkeletonModel(ResourcesManager.LoadAsset<GameObject>(AssetManager.AssetBundleType.Prefab_Commander, string.Format("Commander/{0}/{1}", campStr, campStr)));
		baseCampObject.SetCampType(campType);
		baseCampObject.SetBaseCampObjectData(baseCampObjectData);
		baseCampObject.SetRespawnInfos(respawnInfos);
		return baseCampObject;
	}

    /// <summary>
    /// Reuses the existing model and keeps the same camp-then-data order.
    /// </summary>
    public void ChangeBaseCampInfo(BaseCampObjectData baseCampObjectData, RespawnInfo[] respawnInfos, CampType campType)
    {
        SetCampType(campType);
        SetBaseCampObjectData(baseCampObjectData);
        SetRespawnInfos(respawnInfos);
    }

	public override void SetCampType(CampType campType)
	{
	    // Only a change of camp does anything, so layers and gauge position are not reapplied for
	    // the same camp. Player and enemy place the HP gauge pivot on opposite sides; None leaves
	    // it where it was.
	    if (m_currentCamp != campType)
	    {
	        switch (campType)
	        {
                case CampType.Enemy:
                    modelTransform.gameObject.layer = LayerMask.NameToLayer("Enemy");
                    this.gameObject.layer = LayerMask.NameToLayer("Enemy");
                    hpGaugeOffeset.localPosition = new Vector3(-0.6f, 2.6f, 0.0f);
	                break;
                case CampType.Player:
                    if (modelTransform)
                    {
                        modelTransform.gameObject.layer = LayerMask.NameToLayer("Player");
                    }
                    this.gameObject.layer = LayerMask.NameToLayer("Player");
                    hpGaugeOffeset.localPosition = new Vector3(0.5f, 2.6f, 0.0f);
	                break;
                case CampType.None:
                    if (modelTransform)
                    {
                        modelTransform.gameObject.layer = LayerMask.NameToLayer("None");
                    }
                    this.gameObject.layer = LayerMask.NameToLayer("None");
                   break;
	        }
            m_currentCamp = campType;
    	}	
	}

	public void SetBaseCampObjectData(BaseCampObjectData baseCampObjectData)
	{
		SetObjectData(baseCampObjectData);

		// Any camp other than Player, None included, gets the enemy commander skin and weapons.
		string camp = currentCamp == CampType.Player ? "playercommander" : "enemycommander";
		modelSkeleton.initialSkinName = currentCamp == CampType.Player ? "low_lv" : "e_commander";
		modelSkeleton.Reset();
        shadowTransform.localPosition = new Vector3(0.0f, 0.2f, 1.0f);
		// Weapons from an earlier call are removed so the new ones take slots 0 to 2.
		for (int i = 0; i < weapons.Count; i++)
		{
		    if (weapons[i] != null)
		    {
		        Destroy(weapons[i].gameObject);
		    }
		}
		weapons.Clear();
		// Three slots load "Weapon", "Weapon1" and "Weapon2", e.g.
		// Commander/playercommander/playercommander_Weapon1 for slot 1. A missing prefab adds null
		// so later weapons keep their slot index, which weapons[i] relies on.
		for (int i = 0; i < 3; i++)
		{
		    string weapon = i == 0 ? "Weapon" : string.Format("Weapon{0}", i);			
		    GameObject obj = ResourcesManager.LoadAsset<GameObject>(AssetManager.AssetBundleType.Prefab_Commander, string.Format("Commander/{0}/{1}_{2}", camp, camp, weapon));
            if (obj)
            {
                GameObject weaponObj = Instantiate(obj) as GameObject;
                if (weaponObj != null)
                {
                    weapons.Add(weaponObj.GetComponent<WeaponObject>());
                    if (weapons[i] != null)
                    {
                        // One shared parent for all weapons is made the first time it is needed.
                        // It follows the skeleton bone target_1 when the skeleton has it, and
                        // otherwise stays at the model origin.
                        if (weaponParent == null)
                        {
                            GameObject target = new GameObject("targetObject");
                            weaponParent = target.transform;
                            weaponParent.parent = modelTransform;
                            weaponParent.localPosition = Vector3.zero;
                            weaponParent.localScale = Vector3.one;

                            Spine.Bone weaponBone = modelSkeleton.skeleton.FindBone("target_1");
                            if (weaponBone != null)
                            {
                                BoneFollower boneFollower = target.AddComponent<BoneFollower>();
                                boneFollower.skeletonRenderer = modelSkeleton;
                                boneFollower.boneName = "target_1";
                            }
                        }
                        weapons[i].transform.parent = weaponParent;
                        weapons[i].transform.localPosition = Vector3.zero;
                        weapons[i].transform.localScale = Vector3.one;

                        weapons[i].init(this);

                        // Slot 0 uses the normal attack stats; slots 1 and 2 use the special
                        // attack stats.
                        if (i == 0)
                        {
                            weapons[i].SetAttackInfo(objectData.attack, objectData.attackAreaRange, UnitData.AttackType.Nomal);
                            weapons[i].hitEffectType = EffectType.HitEffect;
                        }
                        else
                        {
                            weapons[i].SetAttackInfo(objectData.specialAttack, objectData.specialAttackAreaRange, UnitData.AttackType.Nomal);
                            weapons[i].hitEffectType = EffectType.HitEffect;
                        }
                    }
                }
            }
		    else
		    {
                weapons.Add(null);
		    }
		}
	}

	public override void SetActive(bool active)
	{
		base.SetActive(active);
		m_isActive = active;
        // Rewinding activeTimer restarts the NPC spawn and survive-to-win clocks on each
        // activation.
        activeTimer = 0.0f;
	}

	public void SetPosition(Vector3 position)
	{
		cachedTransform.localPosition = position;
	}

	public void SetRespawnInfos(RespawnInfo[] respawnInfos)
	{
		m_respawnInfos = respawnInfos;
	}

	public override void ResetData()
	{
		base.ResetData();
		
		// Slot cooldowns are stopped so every slot is usable again after a reset.
		if (m_respawnInfos != null)
		{
			for(int i = 0; i < m_respawnInfos.Length; i ++)
			{
				if(m_respawnInfos[i] != null)
				{
					m_respawnInfos[i].StopDelay();
				}
			}
		}
		
		baseCampObjectData.ResetData();

        // The flag-man interval restarts, and the bonus NPC may spawn again.
        m_flagManSpawnTimer = 0;
        m_isSpawnNpcUnit = false;
	}

	public void SetStart(bool isStart)
	{
		m_isStart = isStart;
	}

	override protected bool _Update()
	{
		// Returns false when nothing ran this frame; an enemy camp still returns true, just
		// without the per-frame economy.
		if (!base._Update())
		{
			return false;
		}

		if (m_isStart == false)
			return false;

		if (StageManager.Instance.isEnd == true)
			return false;
		
        if (currentCamp == CampType.Player)
        {
			activeTimer += Time.deltaTime;
			
            // Without respawn slots, none of the player timers run, the survive-to-win check
            // included.
            if (respawnInfos != null)
            {
                _UpdateResource();
                _UpdateAttackCharge();
                _UpdateRespawnInfos();
				_UpdateNpcRespawnInfos();
                _CheckEndureWin();
            }
        }

    	return true;
    }

	public bool RespawnUnit(int index)
	{
        // Rejects out-of-range indexes, empty slots (unitID -1), slots cooling down and slots the
        // current resource cannot pay for.
        if (index < 0 || m_respawnInfos.Length <= index)
            return false;

        if (m_respawnInfos[index] == null || m_respawnInfos[index].unitID == -1 || m_respawnInfos[index].isDelay || m_respawnInfos[index].price > baseCampObjectData.currentResource)
            return false;
		
        UnitObject unitObject = ObjectManager.Instance.RespawnUnit(this, m_respawnInfos[index].unitItem);

		if (unitObject == null)
			return false;

        // Resource is spent and the cooldown started only once a unit has actually been spawned.
        _SpendResource(m_respawnInfos[index].price);
		m_respawnInfos[index].StartDelay();
		return true;
	}

	private void _SpendResource(float spend)
	{
		baseCampObjectData.currentResource -= spend;
	}

	private void _SpendAttackCharge(float spend)
	{
		baseCampObjectData.currentAttackCharge -= spend;
	}

	private void _UpdateResource()
	{
		// Gain is per second, e.g. gainResource 3 over a 0.5 s frame adds 1.5.
		baseCampObjectData.currentResource += baseCampObjectData.gainResource * Time.deltaTime;
	}

	private void _UpdateAttackCharge()
	{
		baseCampObjectData.currentAttackCharge += baseCampObjectData.gainAttackCharge * Time.deltaTime;
	}

	private void _UpdateRespawnInfos()
	{
        if (m_respawnInfos != null)
        {
		    for (int i = 0; i < m_respawnInfos.Length; i++)
		    {
                // Empty slots keep their timers untouched.
                if (m_respawnInfos[i] != null && m_respawnInfos[i].unitID != -1)
                {
				    m_respawnInfos[i].UpdateTimer();
                }
		    }
        }
    }

    /// <summary>
    /// The delay arrives as whole seconds and is stored as a float; the spawn timer restarts.
    /// </summary>
    public void SetFlagManNpcInfo(int flagManObjectId, int flagManUnitLv, int flatManSpawnDelayTime)
    {
        m_flagManObjectId = flagManObjectId;
        m_flagManUnitLv = flagManUnitLv;
        m_flagManSpawnDelayTime = flatManSpawnDelayTime;
        m_flagManSpawnTimer = 0;
    }
    
    public void SetNpcInfo(int npcObjectId, int npcUnitLv, int npcHp, int npcSpawnTime)
	{
		m_npcObjectId = npcObjectId;
		m_npcUnitLv = npcUnitLv;
        m_npcHp = npcHp;
		m_npcUnitSpawnTime = npcSpawnTime;
		m_isSpawnNpcUnit = false;
	}

	private void _UpdateNpcRespawnInfos()
	{
        if (m_flagManObjectId > 0)
        {
            // Repeats every delay seconds for as long as the camp updates. The timer restarts at 0
            // after each spawn, so any overshoot is dropped. The flag-man gets the hit points set
            // by SetNpcInfo.
            m_flagManSpawnTimer += Time.deltaTime;
            if (m_flagManSpawnTimer > m_flagManSpawnDelayTime)
            {
                ObjectManager.Instance.RespawnUnit(this, m_flagManObjectId, m_flagManUnitLv , m_npcHp , false);
                m_flagManSpawnTimer = 0;
            }
        }

		// The bonus NPC is attempted once: the banner shows and the flag is set even if no unit
		// came back, so it is not tried again until ResetData or SetNpcInfo.
		if (m_npcObjectId > 0 && m_isSpawnNpcUnit == false)
		{
			if(activeTimer > m_npcUnitSpawnTime)
			{
				IngameUIManager.Instance.inGameScreenEffect.ShowSpineEffect(IngameScreenEffect.SpineDataAssetType.bonus_mission, LangPack.langType.ToString().ToLower());
				UnitObject npcUnit = ObjectManager.Instance.RespawnUnit(this, m_npcObjectId, m_npcUnitLv, m_npcHp, true);

				if (npcUnit != null)
				{
					npcUnit.ShowBonusMissionEffect();
					ObjectManager.Instance.npcUnit = npcUnit;
					SoundManager.instance.PlaySound(SoundManager.SoundType.ingame, SoundManager.ingameSoundName.warning.ToString(), false);
				}

				m_isSpawnNpcUnit = true;
			}
		}
	}

	public void SetEndureInfo(bool isEndureWin, int endureTime)
	{
		m_isEndureWin = isEndureWin;
		m_endureTime = endureTime;
	}

	/// <summary>
	/// Shows the rounded seconds left, e.g. a 60 s limit with activeTimer 12.4 shows 48. Once
	/// activeTimer passes the limit, it calls Win on each update that reaches this check.
	/// </summary>
	private void _CheckEndureWin()
	{
		if(m_isEndureWin)
		{
			if(activeTimer > m_endureTime)
			{
				IngameUIManager.Instance.timeMissionUI.SetTimeCount(0);

				StageManager.Instance.Win();
			}
			else
			{
				IngameUIManager.Instance.timeMissionUI.SetTimeCount(Mathf.RoundToInt(m_endureTime - activeTimer));
			}
		}
	}

	public override void Attack()
	{
		// Slot 0 is the normal attack weapon.
		SetCurrentWeapon(0);

		// Short of a strike's charge, the attack button shows the fail and nothing is spent.
		if (!baseCampObjectData.CheckPossibleToAttack())
		{
			IngameUIManager.Instance.AttackFail();
			return;
		}

        // Charge is spent only when the weapon has a target; otherwise nothing happens and no fail
        // is shown.
        if (GetCurrentWeapon().AvailableAttack())
        {
			_SpendAttackCharge(baseCampObjectData.spendAttackGauge);

        	CFSM.SendFSMMessage(this, FSM_INPUT.FSM_INPUT_ID_ATTACK, 0);
        }
	}

	public override void SpecialAttack()
	{
		// Slot 1 attack spends a flat 100 charge when the weapon has a target, with no
		// CheckPossibleToAttack call here.
		SetCurrentWeapon(1);

		if (GetCurrentWeapon().AvailableAttack())
		{
			_SpendAttackCharge(100f);
			
			CFSM.SendFSMMessage(this, FSM_INPUT.FSM_INPUT_ID_ATTACK, 0);
		}
	}

	override public void OnDamage (int damage, bool isPowerful = false)
	{
        // Damage is ignored once the camp is dying or hidden.
        if (m_currFSMMsg.m_nInputID == FSM_INPUT.FSM_INPUT_ID_DIE || m_currFSMMsg.m_nInputID == FSM_INPUT.FSM_INPUT_ID_HIDE)
            return;

		// While the synopsis is shown, the enemy camp takes no damage, though the damage number
		// and hit message still go out.
		if (Synopsys.showSynopsys == true && currentCamp == CampType.Enemy)
		{
			damage = 0;
		}

        // The number appears 70% of half the model height above the model offset, e.g. 1.4 higher
        // for a height of 4.
        Vector3 offset = new Vector3(skeletonRenderSize.modelOffset.x, skeletonRenderSize.modelOffset.y + (skeletonRenderSize.modelScale.y / 2f) * 0.7f, -100);
        DamageEffect damageEffect = EffectObjectPool.Instance.ShowObject(EffectType.DamageEffect, cachedTransform, offset, false, null) as DamageEffect;
        if (damageEffect != null)
        {
            damageEffect.StartDamageEffect(damage, this.currentCamp == CampType.Enemy);
        }

		baseCampObjectData.currentHitPoint -= damage;
		this.DamageEffect(0.1f);

        // Hit points at exactly 0 count as death.
        if (baseCampObjectData.currentHitPoint > 0)
        {
            CFSM.SendFSMMessage(this, FSM_INPUT.FSM_INPUT_ID_HIT, 0);
        }
        else
        {
            CFSM.SendFSMMessage(this, FSM_INPUT.FSM_INPUT_ID_DIE, 0);
        }
	}

	public override bool AvailableClimbTower()
	{
		return false;
	}

    /// <summary>
    /// Besides answering, this stores the found target in m_targetObject; a camp of None never
    /// attacks.
    /// </summary>
    public override bool AvailableAttack()
    {
        if (currentCamp == CampType.None)
            return false;

        m_targetObject = ObjectManager.Instance.GetTargetUnit(currentCamp);
        return m_targetObject != null;
    }   

    public bool ResourceChargeLevelUP()
    {
        return (baseCampObjectData.LevelUp());
    }
}
