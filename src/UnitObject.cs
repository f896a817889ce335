using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A soldier on the battle line. Pooled by ObjectManager under objectTypeId, it walks toward the
/// other side along its lane, attacks what comes into range, and is knocked back by hits. Special
/// units are flag men: they walk to a tower and ride its lift instead of fighting.
/// </summary>
public class UnitObject : TObject
{
	// Stat rates while an item aura is on.
	private const float ATTACK_AURA_RATE = 1.5f;
	private const float DEFENCE_AURA_RATE = 0.5f;
	// How far a knockback pushes the unit back.
	private const float KNOCKBACK_DISTANCE = 1.0f;

	private static int s_respawnCount = 0;

	protected Unit m_unitItem;
	public Unit unitItem { get { return m_unitItem; } }

	public UnitObjectData unitObjData { get { return (UnitObjectData)m_objectData; } }

	/// <summary>
	/// The pool key the unit was created under; it goes back to that pool.
	/// </summary>
	public int objectTypeId { get; private set; }

	private bool m_isBoss = false;
	/// <summary>
	/// Set after the respawn; a boss shows its boss-style gauge at once and keeps it.
	/// </summary>
	public bool isBoss
	{
		get { return m_isBoss; }
		set
		{
			m_isBoss = value;
			if (m_hpGauge)
			{
				m_hpGauge.SetUnitObject(this);
				if (m_isBoss)
				{
					m_hpGauge.ShowGauge();
				}
			}
		}
	}

	protected float m_hitVoicetime = 0f;

	private TowerObject m_targetTower;
	public TowerObject targetTower { get { return m_targetTower; } }

	private UnitHPGauge m_hpGauge;
	private SkeletonAnimation m_bonusMissionEffect;
	private ParticleSystem m_bacchusEffect;

	private bool m_isAttackAura = false;
	private bool m_isDefenceAura = false;
	private bool m_isCold = false;

	/// <summary>
	/// Summon units get a SummonUnitObject. The unit is pooled by the caller, so it starts hidden
	/// unless isActive is set.
	/// </summary>
	public static UnitObject CreateUnitObject(int objectID, Unit unitItem, bool isActive)
	{
		GameObject go = new GameObject(string.Format("Unit_{0}", objectID));
		UnitObject unitObject = null;
		if (unitItem.GetUnitType() == UnitData.UnitType.Summon)
		{
			unitObject = go.AddComponent<SummonUnitObject>();
		}
		else
		{
			unitObject = go.AddComponent<UnitObject>();
		}

		unitObject.objectTypeId = objectID;
		unitObject.SetUnitData(unitItem);
		unitObject.SetActive(isActive);

		return unitObject;
	}

	public static void ResetRespawnCount()
	{
		s_respawnCount = 0;
	}

	protected override void _Init()
	{
		base._Init();

		Texture2D txShadow = ResourcesManager.LoadAsset<Texture2D>(AssetManager.AssetBundleType.Texture, "Etc/cc_shadow");
		shadowRenderer.sprite = Sprite.Create(txShadow, new Rect(0, 0, txShadow.width, txShadow.height), new Vector2(0.5f, 0.5f));

		// The ice that covers a unit frozen by a blizzard; _initSize fits it to the model.
		if (spriteEffectTransform == null)
		{
			GameObject iceObject = new GameObject("spriteEffect");
			spriteEffectTransform = iceObject.transform;
			spriteEffectTransform.parent = cachedTransform;
			spriteEffectTransform.localPosition = Vector3.zero;
			spriteEffectTransform.localScale = Vector3.one;
			spriteEffect = iceObject.AddComponent<SpriteRenderer>();
			Texture2D txIce = ResourcesManager.LoadAsset<Texture2D>(AssetManager.AssetBundleType.Texture, "Etc/cc_ice");
			if (txIce)
			{
				spriteEffect.sprite = Sprite.Create(txIce, new Rect(0, 0, txIce.width, txIce.height), new Vector2(0.5f, 0.5f));
			}
			iceObject.SetActive(false);
		}

		if (m_hpGauge == null)
		{
			GameObject gaugePrefab = ResourcesManager.LoadAsset<GameObject>(AssetManager.AssetBundleType.Prefab, "UI/UnitHPGauge/UnitHPGauge");
			if (gaugePrefab)
			{
				GameObject gaugeObject = Instantiate(gaugePrefab) as GameObject;
				gaugeObject.transform.parent = cachedTransform;
				gaugeObject.transform.localPosition = Vector3.zero;
				gaugeObject.transform.localScale = Vector3.one;
				m_hpGauge = gaugeObject.GetComponent<UnitHPGauge>();
			}
		}

		m_objType = ObjectType.Unit;
		// Flag men change to their own machine in SetUnitData.
		m_fsm = new CFSM_Unit();
		m_fsm.ownerObject = this;
	}

	/// <summary>
	/// Loads the model and the weapons of the unit and sets its stats for the unit's level.
	/// </summary>
	public virtual void SetUnitData(Unit unit)
	{
		m_unitItem = unit;

		SetSkeletonModel(ResourcesManager.LoadUnitAsset<GameObject>(unitItem.unitData.model, string.Format("Unit/{0}/{1}", unitItem.unitData.model, unitItem.unitData.model)));

		modelSkeleton.initialSkinName = m_unitItem.unitData.skin;
		modelSkeleton.Reset();

		// Super armor after a hit: a base by type, 40% more below range 5, 0.5 s per grade.
		float superArmorTime = 0;
		switch (m_unitItem.GetUnitType())
		{
			case UnitData.UnitType.Attack:
				superArmorTime = 4;
				break;
			case UnitData.UnitType.Balance:
				superArmorTime = 5;
				break;
			case UnitData.UnitType.Defense:
				superArmorTime = 6;
				break;
			case UnitData.UnitType.Range:
				superArmorTime = 4;
				break;
			case UnitData.UnitType.Speed:
				superArmorTime = 4;
				break;
			case UnitData.UnitType.Special:
				superArmorTime = 6;
				break;
			case UnitData.UnitType.Summon:
				superArmorTime = 6;
				break;
		}
		if (m_unitItem.GetAttackRange() < 5.0f)
			superArmorTime *= 1.4f;
		superArmorTime += m_unitItem.GetGrade() * 0.5f;

		UnitObjectData data = new UnitObjectData();
		data.SetBaseData(unit.level, unit.GetHitPoint(), unit.GetAttack(), unit.GetAttackSpeed(), unit.GetAttackRange(), unit.GetAttackAreaRange(), unit.GetSpecialAttackRate(), unit.GetSpecialAttack(),
		                 unit.GetSpecialAttackRange(), unit.GetSpecialAttackAreaRange(), unit.GetMoveSpeed(), superArmorTime);
		SetObjectData(data);

		shadowTransform.localScale = Vector3.one * ((6 + 2 * unit.GetSize()) / 10f);

		// Slot 0 is the normal attack, slots 1 and 2 the special attack; a missing weapon keeps
		// its slot as null.
		for (int i = 0; i < 3; i++)
		{
			string weaponName = i == 0 ? "Weapon" : string.Format("Weapon{0}", i);
			GameObject weaponObject = ResourcesManager.CreateWeapon(unitItem, weaponName);
			if (weaponObject != null)
			{
				weapons.Add(weaponObject.GetComponent<WeaponObject>());
				if (weapons[i] != null)
				{
					GameObject _weaponParent = new GameObject("targetObject");
					weaponParent = _weaponParent.transform;
					weaponParent.parent = modelTransform;
					weaponParent.localPosition = Vector3.zero;
					weaponParent.localScale = Vector3.one;

					weapons[i].transform.parent = weaponParent;
					weapons[i].transform.localPosition = Vector3.zero;
					weapons[i].transform.localScale = Vector3.one;

					Spine.Bone weaponBindBone = modelSkeleton.skeleton.FindBone("target_1");
					if (weaponBindBone != null)
					{
						BoneFollower wep = _weaponParent.AddComponent<BoneFollower>();
						wep.skeletonRenderer = modelSkeleton;
						wep.boneName = "target_1";
					}
					weapons[i].init(this);
				}
			}
			else
			{
				weapons.Add(null);
			}
		}
		_SetWeaponAttackInfo();

		if (m_unitItem.GetUnitType() == UnitData.UnitType.Special)
		{
			m_fsm = new CFSM_Flag_Unit();
			m_fsm.ownerObject = this;
		}
	}

	/// <summary>
	/// Sets the stats for the given level from the unit's growth, keeping its super armor time, and
	/// passes the attacks on to the weapons.
	/// </summary>
	public void ChangeStatusLv(int lv)
	{
		unitObjData.SetBaseData(lv, m_unitItem.GetHitPoint(lv), m_unitItem.GetAttack(lv), m_unitItem.GetAttackSpeed(), m_unitItem.GetAttackRange(), m_unitItem.GetAttackAreaRange(), m_unitItem.GetSpecialAttackRate(), m_unitItem.GetSpecialAttack(lv),
		                        m_unitItem.GetSpecialAttackRange(), m_unitItem.GetSpecialAttackAreaRange(), m_unitItem.GetMoveSpeed(lv), unitObjData.superArmorTime);
		_SetWeaponAttackInfo();
	}

	private void _SetWeaponAttackInfo()
	{
		for (int i = 0; i < weapons.Count; i++)
		{
			if (weapons[i] == null)
			{
				continue;
			}

			if (i == 0)
			{
				weapons[i].SetAttackInfo(unitObjData.attack, unitObjData.attackAreaRange, m_unitItem.GetAttackType());
				weapons[i].hitSoundName = m_unitItem.unitData.attackHitSound;
				weapons[i].hitEffectType = m_unitItem.unitData.attackHitEffect;
			}
			else
			{
				weapons[i].SetAttackInfo(unitObjData.specialAttack, unitObjData.specialAttackAreaRange, m_unitItem.GetSpecialAttackType());
				weapons[i].hitSoundName = m_unitItem.unitData.specialAttackHitSound;
				weapons[i].hitEffectType = m_unitItem.unitData.specialAttackHitEffect;
			}
		}
	}

	public override void SetCampType(CampType campType)
	{
		// Pools are shared by both sides, so the layers are set on every call.
		m_currentCamp = campType;
		int layer = LayerMask.NameToLayer(campType == CampType.Player ? "Player" : "Enemy");
		gameObject.layer = layer;
		if (modelTransform)
		{
			modelTransform.gameObject.layer = layer;
		}
	}

	/// <summary>
	/// Models face right; a unit moving left is mirrored, and so are its bullets.
	/// </summary>
	public override void SetMoveDir(MoveDir moveDir)
	{
		base.SetMoveDir(moveDir);

		modelTransform.localScale = new Vector3(moveDir == MoveDir.Right ? 1f : -1f, 1f, 1f);
		for (int i = 0; i < weapons.Count; i++)
		{
			if (weapons[i] != null)
			{
				weapons[i].SetDir(moveDir == MoveDir.Right ? BulletObject.BulletDir.Right : BulletObject.BulletDir.Left);
			}
		}
	}

	public virtual void Respawn(TObject baseCamp)
	{
		Respawn(baseCamp, baseCamp.transform.position.x);
	}

	/// <summary>
	/// Places the unit at xPos on its depth line in front of the camp and starts it: a flag man
	/// idles (it has no appear state), any other unit appears.
	/// </summary>
	public void Respawn(TObject baseCamp, float xPos)
	{
		m_defaultPosition.x = xPos;
		m_defaultPosition.y = baseCamp.transform.position.y + unitItem.GetDepth() / 100f - 0.9f;
		// Each respawn comes a little forward, so units on the same depth line draw in spawn order.
		m_defaultPosition.z = unitItem.GetDepth() - (s_respawnCount % 100) * 0.001f;
		s_respawnCount++;

		ShowObject(m_defaultPosition);

		if (unitItem.unitData.appearVoice != SoundManager.characterSoundName.outofindex) SoundManager.instance.PlaySound(SoundManager.SoundType.character, unitItem.unitData.appearVoice.ToString());

		if (unitItem.GetUnitType() == UnitData.UnitType.Special)
		{
			CFSM.SendFSMMessage(this, FSM_INPUT.FSM_INPUT_ID_IDLE, 0f);
		}
		else
		{
			CFSM.SendFSMMessage(this, FSM_INPUT.FSM_INPUT_ID_APPEAR, 0f);
		}

		ResetData();

		if (baseCamp.currentCamp == TObject.CampType.Player)
			SetMoveDir(MoveDir.Right);
		else
			SetMoveDir(MoveDir.Left);

		if (m_hpGauge)
		{
			m_hpGauge.transform.localPosition = new Vector3(0f, modelScale.y, 0f);
			m_hpGauge.SetUnitObject(this);
		}

		// A blizzard of the other side or an aura of this side that is running applies at once.
		if (baseCamp.currentCamp == TObject.CampType.Player)
		{
			if (StageManager.Instance.CheckSubState(StageManager.StageSubState.EnemyBlizzard)) Cold();
			if (StageManager.Instance.CheckSubState(StageManager.StageSubState.PlayerAttackAura)) ShowAttackAura();
			if (StageManager.Instance.CheckSubState(StageManager.StageSubState.PlayerDefenceAura)) ShowDefenceAura();
		}
		else
		{
			if (StageManager.Instance.CheckSubState(StageManager.StageSubState.PlayerBlizzard)) Cold();
			if (StageManager.Instance.CheckSubState(StageManager.StageSubState.EnemyAttackAura)) ShowAttackAura();
			if (StageManager.Instance.CheckSubState(StageManager.StageSubState.EnemyDefenceAura)) ShowDefenceAura();
		}
	}

	public override void ResetData()
	{
		base.ResetData();
		unitObjData.ResetData();

		m_isBoss = false;
		m_targetObject = null;
		m_targetTower = null;
		SetCurrentWeapon(0);

		HideAttackAura();
		HideDefenceAura();
		HideSpriteEffect();
		if (m_bonusMissionEffect)
		{
			m_bonusMissionEffect.gameObject.SetActive(false);
		}

		for (int i = 0; i < weapons.Count; i++)
		{
			if (weapons[i] != null)
			{
				weapons[i].HideBullets();
			}
		}
	}

	public override void HideObject()
	{
		HideAttackAura();
		HideDefenceAura();
		HideSpriteEffect();
		if (m_hpGauge)
		{
			m_hpGauge.Hide();
		}
		base.HideObject();
	}

	/// <summary>
	/// Moves the model far off, leaving the object in place for the tombstone and the die state.
	/// </summary>
	public void HideModel()
	{
		modelTransform.localPosition = new Vector3(0, 9999, 0);
	}

	public override void SetPause(bool pause)
	{
		base.SetPause(pause);
		// A frozen unit stays still when the game resumes.
		if (!pause && m_isCold)
		{
			modelAnimationManager.Pause();
			if (subModelAnimationManager != null) { subModelAnimationManager.Pause(); }
		}
	}

	protected override bool _Update()
	{
		// While frozen, the states and the effect timers all stand still.
		if (m_isCold)
		{
			return false;
		}
		return base._Update();
	}

	/// <summary>
	/// Walks along the move direction at the move speed, slowed by a slow effect.
	/// </summary>
	public override void Move()
	{
		float dir = currentMoveDir == MoveDir.Right ? 1f : -1f;
		cachedTransform.Translate(new Vector3(dir * unitObjData.moveSpeed * m_slowSpeed * Time.deltaTime, 0f, 0f));
	}

	/// <summary>
	/// Pushes the unit along x by distance, as a wind storm does.
	/// </summary>
	public void Move(float distance)
	{
		cachedTransform.Translate(new Vector3(distance, 0f, 0f));
	}

	/// <summary>
	/// Finds the nearest opposing unit or camp ahead and tells whether it is within attack range of
	/// the unit's front edge.
	/// </summary>
	public override bool AvailableAttack()
	{
		m_targetObject = ObjectManager.Instance.GetTargetUnit(this);
		if (m_targetObject == null)
		{
			return false;
		}

		float distance = currentCamp == CampType.Player ? m_targetObject.leftXPos - rightXPos : leftXPos - m_targetObject.rightXPos;
		return distance <= unitObjData.attackRange;
	}

	/// <summary>
	/// The nearest living, wounded unit of the same side within range, other than this one.
	/// </summary>
	public override TObject GetRecoveryTarget(float range)
	{
		List<UnitObject> units = currentCamp == CampType.Player ? ObjectManager.Instance.activePlayerUnitList : ObjectManager.Instance.activeEnemyUnitList;
		TObject target = null;
		float nearest = range;
		for (int i = 0; i < units.Count; i++)
		{
			if (units[i] == this || !units[i].isLive || units[i].objectData.currentHitPoint >= units[i].objectData.currentMaxHitPoint)
			{
				continue;
			}

			float distance = Mathf.Abs(units[i].centerXPos - centerXPos);
			if (distance <= nearest)
			{
				nearest = distance;
				target = units[i];
			}
		}
		return target;
	}

	/// <summary>
	/// Picks the next tower ahead that the unit's side does not hold.
	/// </summary>
	public override bool GetTargetTower()
	{
		m_targetTower = ObjectManager.Instance.GetTargetIncludingTower(this);
		return m_targetTower != null;
	}

	/// <summary>
	/// True once the unit has reached its target tower and the tower can send its lift.
	/// </summary>
	public override bool AvailableClimbTower()
	{
		if (m_targetTower == null)
		{
			return false;
		}

		bool isReached = currentCamp == CampType.Player ? cachedTransform.position.x >= m_targetTower.cachedTransform.position.x
		                                                 : cachedTransform.position.x <= m_targetTower.cachedTransform.position.x;
		return isReached && m_targetTower.AvailShowLift(this);
	}

	public override void Hit(int hitCnt = 1)
	{
		Hit(m_targetObject, hitCnt);
	}

	public override void Hit(TObject target, int hitCnt = 1)
	{
		_Hit(target, hitCnt, unitObjData.attack, m_unitItem.GetAttackType());
	}

	public override void SpecialHit(int hitCnt = 1)
	{
		SpecialHit(m_targetObject, hitCnt);
	}

	public override void SpecialHit(TObject target, int hitCnt = 1)
	{
		_Hit(target, hitCnt, unitObjData.specialAttack, m_unitItem.GetSpecialAttackType());
	}

	/// <summary>
	/// A hit event of the animation: through the current weapon when the unit has one, otherwise
	/// straight on the target, split over hitCnt hits.
	/// </summary>
	private void _Hit(TObject target, int hitCnt, int attack, UnitData.AttackType attackType)
	{
		if (target == null)
		{
			return;
		}

		WeaponObject weapon = GetCurrentWeapon();
		if (weapon != null)
		{
			weapon.Attack(target, target.cachedTransform.position, hitCnt);
			return;
		}

		switch (attackType)
		{
			case UnitData.AttackType.Heal:
				// A heal's attack is a percentage of the target's max hit points.
				target.OnRecovery(Mathf.RoundToInt(target.objectData.currentMaxHitPoint * (attack / 100f)));
				break;
			default:
				target.OnDamage(attack / hitCnt);
				break;
		}
	}

	/// <summary>
	/// Takes the damage and flinches (the hit state) unless super armor holds; a powerful hit or a
	/// lethal one always goes to the hit state, which leads a dead unit to the die state.
	/// </summary>
	public override void OnDamage(int damage, bool isPowerful = false)
	{
		if (m_currFSMMsg.m_nInputID == FSM_INPUT.FSM_INPUT_ID_DIE || m_currFSMMsg.m_nInputID == FSM_INPUT.FSM_INPUT_ID_HIDE || m_currFSMMsg.m_nInputID == FSM_INPUT.FSM_INPUT_ID_CLIMB_TOWER)
			return;

		if (m_isDefenceAura)
		{
			damage = Mathf.RoundToInt(damage * DEFENCE_AURA_RATE);
		}

		unitObjData.currentHitPoint -= damage;

		if (unitItem.unitData.damageVoice != SoundManager.characterSoundName.outofindex)
		{
			if (m_hitVoicetime - Time.time < -3)
			{
				SoundManager.instance.PlaySound(SoundManager.SoundType.character, unitItem.unitData.damageVoice.ToString());
				m_hitVoicetime = Time.time;
			}
		}

		DamageEffect(0.1f);

		if (m_hpGauge)
		{
			m_hpGauge.ShowGauge();
		}

		if (!isLive || !isSuperArmour || isPowerful)
		{
			CFSM.SendFSMMessage(this, FSM_INPUT.FSM_INPUT_ID_HIT, 0f);
		}
	}

	public override void OnRecovery(int recoveryVal)
	{
		unitObjData.currentHitPoint = Mathf.Min(unitObjData.currentHitPoint + recoveryVal, unitObjData.currentMaxHitPoint);

		if (m_hpGauge)
		{
			m_hpGauge.ShowGauge();
		}
	}

	/// <summary>
	/// The nuclear item: a powerful hit of all the unit's remaining hit points (none on a unit already at or below 0).
	/// </summary>
	public void HitNuclear()
	{
		OnDamage(Mathf.Max(unitObjData.currentHitPoint, 0), true);
	}

	/// <summary>
	/// Slides the unit back, against its move direction, by a fixed distance over time, with the
	/// model hopping along the knockback jump curve.
	/// </summary>
	public override void Knockback(float time)
	{
		m_isKnockback = true;
		m_knockbackTimer = 0f;
		m_knockbackTime = time;
		m_knockBackSpeed = time > 0f ? KNOCKBACK_DISTANCE / time : 0f;
	}

	protected override void _UpdateKnockback()
	{
		if (m_isKnockback)
		{
			m_knockbackTimer += Time.deltaTime;

			float dir = currentMoveDir == MoveDir.Right ? -1f : 1f;
			cachedTransform.Translate(new Vector3(dir * m_knockBackSpeed * Time.deltaTime, 0f, 0f));

			float ratio = m_knockbackTime > 0f ? Mathf.Min(m_knockbackTimer / m_knockbackTime, 1f) : 1f;
			modelTransform.localPosition = new Vector3(0f, ObjectManager.Instance.unitKnockbackJumpCurve.Evaluate(ratio), 0f);

			if (m_knockbackTimer >= m_knockbackTime)
			{
				EndKnockback();
			}
		}
	}

	public override void EndKnockback()
	{
		if (m_isKnockback)
		{
			m_isKnockback = false;
			m_knockbackTimer = 0f;
			modelTransform.localPosition = Vector3.zero;
		}
	}

	public void ShowAttackAura()
	{
		if (m_isAttackAura)
		{
			return;
		}
		m_isAttackAura = true;

		ShowEffectObject(EffectType.AttackAura, cachedTransform);
		_ResizeEffects();

		unitObjData.attack = Mathf.RoundToInt(unitObjData.attack * ATTACK_AURA_RATE);
		unitObjData.specialAttack = Mathf.RoundToInt(unitObjData.specialAttack * ATTACK_AURA_RATE);
		_SetWeaponAttackInfo();
	}

	public void HideAttackAura()
	{
		if (!m_isAttackAura)
		{
			return;
		}
		m_isAttackAura = false;

		HideEffectObject(EffectType.AttackAura);

		unitObjData.attack = m_unitItem.GetAttack(unitObjData.lv);
		unitObjData.specialAttack = m_unitItem.GetSpecialAttack(unitObjData.lv);
		_SetWeaponAttackInfo();
	}

	public void ShowDefenceAura()
	{
		if (m_isDefenceAura)
		{
			return;
		}
		m_isDefenceAura = true;

		ShowEffectObject(EffectType.DefenseAura, cachedTransform);
		_ResizeEffects();
	}

	public void HideDefenceAura()
	{
		if (!m_isDefenceAura)
		{
			return;
		}
		m_isDefenceAura = false;

		HideEffectObject(EffectType.DefenseAura);
	}

	/// <summary>
	/// Runs the sizing again so a newly shown aura fits the model.
	/// </summary>
	private void _ResizeEffects()
	{
		m_initBoundsInfo = false;
		_initSize();
	}

	/// <summary>
	/// Blizzard: the unit is frozen in ice, its states and timers stop until HideSpriteEffect.
	/// </summary>
	public void Cold()
	{
		m_isCold = true;
		spriteEffectTransform.gameObject.SetActive(true);

		modelAnimationManager.Pause();
		if (subModelAnimationManager != null) { subModelAnimationManager.Pause(); }
	}

	/// <summary>
	/// Takes the ice off and lets a frozen unit move again.
	/// </summary>
	public void HideSpriteEffect()
	{
		spriteEffectTransform.gameObject.SetActive(false);

		if (m_isCold)
		{
			m_isCold = false;
			if (!m_isPause)
			{
				modelAnimationManager.Play();
				if (subModelAnimationManager != null) { subModelAnimationManager.Play(); }
			}
		}
	}

	/// <summary>
	/// Marks the bonus mission unit, the one to keep alive for the bonus.
	/// </summary>
	public void ShowBonusMissionEffect()
	{
		if (m_bonusMissionEffect == null)
		{
			GameObject effectPrefab = ResourcesManager.LoadAsset<GameObject>(AssetManager.AssetBundleType.Prefab_Effect, "Effect/bonus_mission/bonus_mission_effect");
			if (effectPrefab)
			{
				GameObject effectObject = Instantiate(effectPrefab) as GameObject;
				effectObject.transform.parent = cachedTransform;
				effectObject.transform.localScale = Vector3.one;
				m_bonusMissionEffect = effectObject.GetComponent<SkeletonAnimation>();
			}
		}

		if (m_bonusMissionEffect)
		{
			m_bonusMissionEffect.gameObject.SetActive(true);
			m_bonusMissionEffect.transform.localPosition = new Vector3(0f, modelScale.y, -0.00001f);
			m_bonusMissionEffect.state.SetAnimation(0, "animation", true);
		}
	}

	/// <summary>
	/// The healer summon's effect when it has appeared.
	/// </summary>
	public void ShowBacchusEffect()
	{
		if (m_bacchusEffect == null)
		{
			GameObject particlePrefab = ResourcesManager.LoadAsset<GameObject>(AssetManager.AssetBundleType.Particle_ParticleSystem, "ParticleSystem/bacchus_effect");
			if (particlePrefab)
			{
				GameObject particleObject = Instantiate(particlePrefab) as GameObject;
				particleObject.transform.parent = cachedTransform;
				particleObject.transform.localPosition = new Vector3(0f, modelScale.y / 2f, -0.00001f);
				particleObject.transform.localScale = Vector3.one;
				m_bacchusEffect = particleObject.GetComponent<ParticleSystem>();
			}
		}

		if (m_bacchusEffect)
		{
			m_bacchusEffect.Play();
		}
	}
}
