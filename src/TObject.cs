/*
 * Unity component base for battle objects (units, camps, towers, missiles and weapons). It owns a
 * Spine model and an optional sub-model, a shadow sprite, attached effect objects and weapons, and
 * runs timed status effects. Awake calls _Init once. SetSkeletonModel must then set a model, and
 * its call to _initSize raises m_initBoundsInfo; until that happens, and while the object is
 * inactive or paused, _Update does nothing. Each frame _Update steps the FSM and then the
 * knockback, damage flash, super armor, slow and burn timers. Combat behaviour lives in empty
 * virtual hooks that subclasses override.
 */
using UnityEngine;
using System.Collections.Generic;

public class TObject : baseObject 
{
	public enum CampType
	{
		Player,
		Enemy,
		None,
	}

	public enum MoveDir
	{
		Left,
		Right,
	}
	
	public enum ObjectType
	{
		Unit,
		BaseCamp,
		Tower,
		Missile,				// 총탄 or 폭탄
		Weapon,					// 무기(던지기용)
	}

	protected ObjectType m_objType = ObjectType.Unit;
	public ObjectType objType { get {return m_objType;} }
	
	/// <summary>
	/// Starts as None. SetCampType is an empty virtual here, so only overrides change it.
	/// </summary>
	protected CampType m_currentCamp = CampType.None;
	public CampType currentCamp { get { return m_currentCamp; } }

	protected MoveDir m_currentMoveDir = MoveDir.Left;
	public MoveDir currentMoveDir { get {return m_currentMoveDir;} }

	public SkeletonAnimation modelSkeleton { get; protected set; }

	public Transform weaponParent { get; protected set; }
	public SpineAnimationManager modelAnimationManager { get; protected set; }
	public Transform modelTransform { get; protected set; }

	public Transform modelCenter { get; protected set; }
	public SpineAnimationManager subModelAnimationManager { get; protected set; }
	public Transform subModelTransform { get; protected set; }
	public ParticleSystem DieEffect { get; protected set; }

	/// <summary>
	/// Entries may be null; the pause and time-scale loops skip them.
	/// </summary>
	public List<WeaponObject> weapons = new List<WeaponObject>();

	protected AudioClip m_hitSound;

	protected CircleCollider2D m_cachedCircleCollider2D;
	/// <summary>
	/// Fetched from the model on first use, and a CircleCollider2D is added if the model has none.
	/// Returns null while no model is set, and the next read tries again.
	/// </summary>
	public CircleCollider2D cachedCircleCollider2D
	{
		get
		{
			if (m_cachedCircleCollider2D == null)
				if (modelTransform != null)
				{
					m_cachedCircleCollider2D = modelTransform.GetComponent<CircleCollider2D>();
					if (m_cachedCircleCollider2D == null)
					{
						m_cachedCircleCollider2D = modelTransform.gameObject.AddComponent<CircleCollider2D>();
					}
				}
			return m_cachedCircleCollider2D;
		}
	}
	protected Transform m_cachedTransform; 
	/// <summary>
	/// Later reads reuse the reference stored on the first access.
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

	public Transform shadowTransform { get; protected set; }
	public SpriteRenderer shadowRenderer { get; protected set; }
	public SpriteRenderer spriteEffect { get; protected set; }
	public Transform spriteEffectTransform { get; protected set; }

	protected CFSM m_fsm = null;
	public CFSM fsm { get { return m_fsm; } }

	protected CFSMMsg m_currFSMMsg = new CFSMMsg();
	/// <summary>
	/// StartSlow and EndSlow read its input id, so it must stay non-null while they can run.
	/// </summary>
	public CFSMMsg currFSMMsg { get { return m_currFSMMsg; } set { m_currFSMMsg = value; } }

	protected TObjectData m_objectData = null;
	public TObjectData objectData { get { return m_objectData; } }

	protected TObject m_targetObject;
	public TObject targetObject { get { return m_targetObject; } set { m_targetObject = value; } }

	protected SkeletonRenderSize skeletonRenderSize;
	/// <summary>
	/// Zero when the model prefab had no SkeletonRenderSize.
	/// </summary>
	protected Vector2 modelOffset { get { return skeletonRenderSize == null ? Vector2.zero : skeletonRenderSize.modelOffset; } }

	/// <summary>
	/// Without a SkeletonRenderSize, reads return zero and writes are dropped.
	/// </summary>
	public Vector3 modelScale { get { if (skeletonRenderSize != null) { return skeletonRenderSize.modelScale; } return Vector3.zero; } set { if (skeletonRenderSize != null) { skeletonRenderSize.modelScale = value; } } }
	public float modelHalfSize { get { if (skeletonRenderSize != null) { return skeletonRenderSize.modelHalfSize; } return 0f; } set { if (skeletonRenderSize != null) { skeletonRenderSize.modelHalfSize = value; } } }

	/// <summary>
	/// Without a SkeletonRenderSize, all three edge values fall back to the root's x position.
	/// </summary>
	public float leftXPos { get { if (skeletonRenderSize != null) { return skeletonRenderSize.leftXPos; } return cachedTransform.position.x; } }
	public float rightXPos { get { if (skeletonRenderSize != null) { return skeletonRenderSize.rightXPos; } return cachedTransform.position.x; } }
	public float centerXPos { get { if (skeletonRenderSize != null) { return skeletonRenderSize.centerXPos; } return cachedTransform.position.x; } }

	protected bool m_inited = false;
	protected bool m_initBoundsInfo = false;
	public bool initBoundsInfo { get { return m_initBoundsInfo; } }

	/// <summary>
	/// Throws if no object data is set. Zero or negative hit points count as dead.
	/// </summary>
	public bool isLive { get { return objectData.currentHitPoint > 0; } }
	public bool isSuperArmour = false;

	public FSM_STATE currentState = FSM_STATE.FSM_STATE_ID_NONE;
	public STATE_STEP currentStateStep = STATE_STEP.STATE_ID_NONE;

	protected int checkCnt = 0;

	protected int m_currentWeapon = 0;


	public Vector3 GetCenterPosition()
	{
		// For example, position (2, 0, 5) with offset (0, 1.5) gives (2, 1.5, 5), because the cast
		// Vector2 adds 0 to z.
		return cachedTransform.position + (Vector3)modelOffset;
	}

	protected Vector3 m_defaultPosition = Vector3.zero;
	/// <summary>
	/// Holds at most one effect per type. ShowEffectObject adds to it, HideEffectObject removes
	/// from it, and _initSize resizes the auras in it.
	/// </summary>
	protected Dictionary<EffectType, EffectObject> m_effectDic = new Dictionary<EffectType, EffectObject>();
	public void ShowEffectObject(EffectType effectType, Transform parent, EffectObject.endEventListner eventListner = null)
	{
		// A type that is already showing is not shown again, so the existing effect and its
		// listener stay.
		if (m_effectDic.ContainsKey(effectType)) { return; }
		m_effectDic.Add(effectType, EffectObjectPool.Instance.ShowObject(effectType, parent, Vector3.zero, true, eventListner));
	}

	public void HideEffectObject(EffectType effectType = EffectType.None)
	{
		// None hides every effect and empties the map; any other type hides only that one.
		if (effectType == EffectType.None)
		{
			foreach (KeyValuePair<EffectType, EffectObject> pair in m_effectDic)
			{
				if (pair.Value != null)
				{
					pair.Value.HideObject();
				}
			}
			// Cleared after the loop, because removing entries inside foreach would throw.
			m_effectDic.Clear();
		}
		else
		{
			if (m_effectDic.ContainsKey(effectType))
			{
				if (m_effectDic[effectType] != null)
				{
					m_effectDic[effectType].HideObject();
				}
				m_effectDic.Remove(effectType);
			}
		}
	}

	private float m_superArmorTime = 0f;

	/// <summary>
	/// m_burnTime is the duration and m_burnTimer the elapsed time. m_burnTotalDamage holds damage
	/// that has built up but not yet been applied, including fractions.
	/// </summary>
	protected float m_burnTime = 0f;
	protected float m_burnTimer = 0f;

	protected float m_prevBurnDamageTime = 0f;
	protected bool m_isBurnEffect = false;
	protected float m_burnDamage = 0f;
	protected float m_burnTotalDamage = 0f;

	/// <summary>
	/// m_playDamageEffectRealTime is the RealTime when the last flash started, and it keeps flashes
	/// at least 0.4 s apart.
	/// </summary>
	protected float m_damageEffectTime = 0f;
	protected float m_damageEffectTimer = 0f;
	protected bool m_isShowDamageEffect = false;
	private float m_playDamageEffectRealTime = 0f;

	protected float m_slowTime = 0f;
	protected float m_slowTimer = 0f;
	protected bool m_isSlow = false;
	public float slowSpeed { get { return m_slowSpeed; } }
	/// <summary>
	/// Animation speed used while moving under slow; EndSlow sets it back to 1.
	/// </summary>
	protected float m_slowSpeed = 0f;

	protected float m_knockbackTime = 0f;
	protected float m_knockbackTimer = 0f;
	protected bool m_isKnockback = false;
	protected float m_knockBackSpeed = 0f;


	private void Awake()
	{
		// _Init is guarded by m_inited, so its components are added once.
		_Init();
	}

	public virtual void SetMoveDir(MoveDir moveDir)
	{
		m_currentMoveDir = moveDir;
	}

	public virtual void SetActive(bool active)
	{
		// enabled also stops Unity from calling Update. modelAnimationManager must already be set
		// by SetSkeletonModel, while the sub-model is optional.
		m_isActive = active;
		enabled = active;
		if (!active)
		{
			modelAnimationManager.Stop();
			if (subModelAnimationManager != null) { subModelAnimationManager.Stop(); }
		}
		else
		{
			modelAnimationManager.Play();
			if (subModelAnimationManager != null) { subModelAnimationManager.Play(); }
		}
	}

	public virtual void SetPause(bool pause)
	{
		// Acts only when the state changes, so repeated calls do not restart the animations.
		// Weapons get the same pause state.
		if (m_isPause != pause)
		{
			m_isPause = pause;

			if (pause)
			{
				modelAnimationManager.Pause();
				if (subModelAnimationManager != null) { subModelAnimationManager.Pause(); }
			}
			else
			{
				modelAnimationManager.Play();
				if (subModelAnimationManager != null) { subModelAnimationManager.Play(); }
			}

			for (int i = 0; i < weapons.Count; i++ )
			{
				if (weapons[i] != null )
				{
					weapons[i].SetPause(pause);
				}
			}
		}
	}

	public override void SetTimeScale(float timeScale)
	{
		base.SetTimeScale(timeScale);

		modelAnimationManager.SetTimeScale(timeScale);
		if (subModelAnimationManager != null)
		{
			subModelAnimationManager.SetTimeScale(timeScale);
		}

		for (int i = 0; i < weapons.Count; i++)
		{
			if (weapons[i] != null)
			{
				// Only Throw weapons follow the time scale, and other weapons keep their own.
				if (weapons[i].weaponType == WeaponObject.WeaponType.Throw)
				{
					weapons[i].SetTimeScale(timeScale);
				}
			}
		}
	}

	public void SetSkeletonModel(GameObject prefab)
	{
		// A prefab without a SkeletonAnimation is instantiated, then destroyed at once, and the
		// model stays unset.
		if (prefab == null) { return; }

		GameObject clone = Instantiate(prefab) as GameObject;
		SkeletonAnimation skeleton = clone.GetComponent<SkeletonAnimation>();
		if (skeleton != null)
		{
			modelSkeleton = skeleton;
			modelAnimationManager = clone.AddComponent<SpineAnimationManager>();
			modelTransform = clone.transform;
			modelTransform.parent = cachedTransform;
			modelTransform.localPosition = Vector3.zero;
			modelTransform.localScale = Vector3.one;

			// skeletonRenderSize is taken from a model only when none has been found yet.
			if (skeletonRenderSize == null)
			{
				skeletonRenderSize = clone.GetComponent<SkeletonRenderSize>();
			}

			// _initSize runs its body once per object. Setting m_initBoundsInfo there is what lets
			// _Update do any work.
			_initSize();
		}
		else
		{
			DestroyImmediate(clone);
		}
	}

	public void SetSubSkeletonModel(GameObject prefab)
	{
		if (prefab == null) { return; }

		GameObject clone = Instantiate(prefab) as GameObject;
		if (clone != null)
		{
			if (clone.GetComponent<SkeletonAnimation>() != null)
			{
				subModelAnimationManager = clone.AddComponent<SpineAnimationManager>();
				subModelTransform = clone.transform;
				// Parented to the main model, so SetSkeletonModel must run first or the sub-model
				// ends up with no parent.
				subModelTransform.parent = modelTransform;
				subModelTransform.localPosition = new Vector3(0f, 0f, 0.00001f);
				subModelTransform.localScale = Vector3.one;
			}
			else
			{
				DestroyImmediate(clone);
			}
		}
	}
	
	public virtual void ShowObject(Vector3 position)
	{
		cachedTransform.position = position;
		if (modelTransform != null)
		{
			modelTransform.localPosition = Vector3.zero;
		}
	}

	public virtual void HideObject()
	{
		// Moves the object far away to (9999, 9999) and deactivates it instead of destroying it.
		cachedTransform.position = new Vector3(9999f, 9999f, 0f);
		SetActive(false);
	}

	protected virtual void _Init()
	{
		if (!m_inited)
		{
			Rigidbody2D rigidbody = gameObject.AddComponent<Rigidbody2D>();
			// Kinematic, so physics forces do not move it and its position comes only from code.
			rigidbody.isKinematic = true;

			if (shadowTransform == null)
			{
				GameObject shadowObject = new GameObject("shadow");
				shadowTransform = shadowObject.transform;
				shadowTransform.parent = cachedTransform;
				shadowTransform.localScale = Vector3.one;
				shadowTransform.localRotation = Quaternion.identity;
				shadowTransform.localPosition = new Vector3(0f, 0f, 20f);
				shadowRenderer = shadowObject.AddComponent<SpriteRenderer>();
			}

			m_inited = true;

			// A freshly set-up object starts in the hide state.
			currentState = FSM_STATE.FSM_STATE_ID_HIDE;
		}
	}
	
	public virtual void ResetData()
	{
		// Ends every timed effect. Ending slow also resets the tint and, while moving, the
		// animation speed.
		EndKnockback();
		EndDamageEffect();
		EndSuperArmor();
		EndSlow();
		EndBurn();
	}

	public virtual void _initSize()
	{
		if (!m_initBoundsInfo)
		{
			// Needs modelSkeleton to be set. For example, modelScale (2, 3, 1) puts the effect at
			// local y 1.5 with scale (1, 1.5, 0.5).
			if (spriteEffectTransform)
			{
				spriteEffectTransform.parent = modelSkeleton.transform;
				spriteEffectTransform.localPosition =  new Vector3(0, modelScale.y / 2f, -0.01f);
				spriteEffectTransform.localScale = modelScale / 2f;
			}

			if (m_effectDic.ContainsKey(EffectType.AttackAura))
			{
				// The enemy camp flips the aura with a negative x scale. For example, modelScale.x
				// 1.72 gives an x scale of 1.1 for the player and -1.1 for the enemy, with y 1.1.
				int rate = currentCamp == CampType.Player ? 1 : -1;
				m_effectDic[EffectType.AttackAura].transform.localScale = new Vector3(((modelScale.x * 1.1f) / 1.72f) * rate, ((modelScale.x * 1.1f) / 1.72f), 1f);
				m_effectDic[EffectType.AttackAura].transform.localPosition = new Vector3(0f, 0, 20f);
			}
			
			if (m_effectDic.ContainsKey(EffectType.DefenseAura))
			{
				int rate = currentCamp == CampType.Player ? 1 : -1;
				// For example, modelScale (1.5, 1.92) gives scale (1.3, 1.1), or (-1.3, 1.1) for
				// the enemy.
				m_effectDic[EffectType.DefenseAura].transform.localScale = new Vector3((modelScale.x * 1.3f / 1.5f) * rate, ((modelScale.y * 1.1f) / 1.92f), 1f);
				m_effectDic[EffectType.DefenseAura].transform.localPosition = new Vector3(0f, -0.01f, -0.1f);
			}

			// Auras shown after this point are not resized, because this block runs only once.
			m_initBoundsInfo = true;
		}
	}
	
	public virtual void SetCampType(CampType campType) {}

	public void SetObjectData(TObjectData objectData)
	{
		m_objectData = objectData;
	}

	public void SetCurrentWeapon(int index)
	{
		m_currentWeapon = index;
	}

	/// <summary>
	/// An index past the end returns null. A negative index set through SetCurrentWeapon throws
	/// instead.
	/// </summary>
	public WeaponObject GetCurrentWeapon()
	{
		if (m_currentWeapon >= weapons.Count)
		{
			return null;
		}
		return weapons[m_currentWeapon];
	}

	public virtual void PushFSMMsg(CFSMMsg msg)
	{
		// Messages are dropped while no FSM is set.
		if (fsm != null)
		{
			fsm.AddFSMMsg(msg);
		}
	}
	
	public void Release()
	{
		// Afterwards isLive throws, and so do StartSlow and EndSlow, until new data and a new
		// message are set.
		m_objectData = null;
		m_currFSMMsg = null;
	}

	public virtual void Update()
	{
		_Update();
	}

	public string debugResetDataText = string.Empty;

	protected virtual bool _Update() 
	{
		// Nothing runs until the object is active, unpaused and sized. From then on m_fsm must be
		// non-null or this throws.
		if (!m_isActive || m_isPause || !m_initBoundsInfo)
		{
			return false;
		}
		
		// Records the state the FSM was in before this frame's update.
		currentState = m_fsm.currStateID;
		m_fsm.Update();

		_UpdateKnockback();
		_UpdateDamageEffect();
		_UpdateSuperArmor();
		_UpdateSlow();
		_UpdateBurn();

		return true;
	}

	public virtual void StartSuperArmor(float time)
	{
		// Overlapping calls keep the longer time. For example, with 1.5 s left a new 1 s call
		// still leaves 1.5 s.
		m_superArmorTime = Mathf.Max(m_superArmorTime, time);
		isSuperArmour = true;
	}

	protected virtual void _UpdateSuperArmor()
	{
		if (isSuperArmour)
		{
			m_superArmorTime -= Time.deltaTime;

			if (m_superArmorTime <= 0f)
			{
				EndSuperArmor();
			}
		}
	}

	public virtual void EndSuperArmor()
	{
		isSuperArmour = false;
		m_superArmorTime = 0f;
	}

	protected void _ChangeSkeletonColor(float r = 1, float g = 1, float b = 1, float a = 1)
	{
		modelSkeleton.skeleton.R = r;
		modelSkeleton.skeleton.G = g;
		modelSkeleton.skeleton.B = b;
		modelSkeleton.skeleton.A = a;
	}

	public virtual void StartBurn(float time, float damage)
	{
		// The stronger damage wins, but the duration always restarts with the new time, even when
		// the old damage is kept.
		if (m_isBurnEffect)
		{
			// 기존 데미지가 새로운 데미지보다 클 경우 기존 걸 유지
			if (m_burnDamage < damage)
			{
				m_burnDamage = damage;
			}
		}
		else
		{
			m_burnDamage = damage;
		}

		m_isBurnEffect = true;

		m_prevBurnDamageTime = 0f;
		m_burnTimer = 0f;
		m_burnTime = time;
	}

	protected virtual void _UpdateBurn()
	{
		if (m_isBurnEffect)
		{
			m_burnTimer += Time.deltaTime;

			// Damage builds up every frame and is applied in whole points at least 0.3 s apart,
			// with the fraction carried over. For example, at 10 per second the first tick after
			// about 0.31 s applies OnDamage(3) and carries 0.1.
			m_burnTotalDamage += (m_burnDamage * Time.deltaTime);
			if (m_prevBurnDamageTime + 0.3f < m_burnTimer)
			{
				int applyDamage = Mathf.FloorToInt(m_burnTotalDamage);

				OnDamage(applyDamage);
				m_burnTotalDamage -= applyDamage;
				m_prevBurnDamageTime = m_burnTimer;
			}

			// Any damage still built up when the burn ends is discarded by EndBurn.
			if (m_burnTimer >= m_burnTime)
			{
				EndBurn();
			}
		}
	}

	public virtual void EndBurn()
	{
		m_isBurnEffect = false;	
		m_prevBurnDamageTime = 0f;
		m_burnTotalDamage = 0f;
		m_burnTimer = 0f;
	}

	protected virtual void DamageEffect(float time)
	{
		// Skipped while a flash or a slow is showing, or within 0.4 s of real time since the last
		// flash began, so the slow tint is not replaced.
		if (m_isShowDamageEffect || m_isSlow || m_playDamageEffectRealTime + 0.4f > RealTime.time)
		{
			return;
		}
		
		m_isShowDamageEffect = true;
		_ChangeSkeletonColor(0.9f, 0.5f, 0.5f, 1f);
		
		m_damageEffectTimer = 0f;
		m_damageEffectTime = time;

		m_playDamageEffectRealTime = RealTime.time;
	}

	protected virtual void _UpdateDamageEffect()
	{
		if (m_isShowDamageEffect)
		{
			// Its length is measured in scaled time, while the 0.4 s gap above uses RealTime.
			m_damageEffectTimer += Time.deltaTime;

			if (m_damageEffectTimer >= m_damageEffectTime)
			{
				EndDamageEffect();
			}
		}
	}

	protected virtual void EndDamageEffect()
	{
		m_isShowDamageEffect = false;
		
		// While slowed, the slow tint stays instead of going back to white.
		if (!m_isSlow)
		{
			_ChangeSkeletonColor(1, 1, 1, 1);
		}
		
		m_damageEffectTimer = 0f;
	}


	public virtual void StartSlow(float time, float speed)
	{
		// A slow that is already running is not extended or strengthened.
		if (m_isSlow) { return; }

		m_isSlow = true;
		_ChangeSkeletonColor(0f, 0.79f, 1f, 1f);

		m_slowTimer = 0f;
		m_slowTime = time;
		m_slowSpeed = speed;

		// The animation speed changes now only when the current input is a move.
		if (m_currFSMMsg.m_nInputID == FSM_INPUT.FSM_INPUT_ID_MOVE)
		{
			modelAnimationManager.SetSpeed(m_slowSpeed);
		}
	}

	protected virtual void _UpdateSlow()
	{
		if (m_isSlow)
		{
			m_slowTimer += Time.deltaTime;

			if (m_slowTimer >= m_slowTime)
			{
				EndSlow();
			}
		}
	}

	public virtual void EndSlow()
	{
		m_isSlow = false;
		// Resets the tint to white even while a damage flash is showing.
		_ChangeSkeletonColor(1f, 1f, 1f, 1f);
		m_slowTimer = 0f;
		m_slowSpeed = 1f;
		
		if (m_currFSMMsg.m_nInputID == FSM_INPUT.FSM_INPUT_ID_MOVE)
		{
			modelAnimationManager.SetSpeed(m_slowSpeed);
		}
	}

	/// <summary>
	/// The knockback, attack, hit, damage and target hooks are empty or return false or null here,
	/// and subclasses give them behaviour.
	/// </summary>
	public virtual void Knockback(float time) { }

	protected virtual void _UpdateKnockback() { }

	public virtual void EndKnockback() { }

	public virtual void Attack() { }

	public virtual void SpecialAttack() { }

	public virtual void Move() { }

	public virtual void Hit(int hitCnt = 1) { }

	public virtual void Hit(TObject target, int hitCnt = 1) { }

	public virtual void SpecialHit(int hitCnt = 1) { }

	public virtual void SpecialHit(TObject target, int hitCnt = 1) { }

	public virtual void OnDamage(int damage, bool isPowerful = false) { }

	public virtual void OnRecovery(int recoveryVal) { }

	public virtual bool AvailableClimbTower() { return false; }

	public virtual bool AvailableAttack() { return false; }

	public virtual TObject GetRecoveryTarget(float range) { return null; }

	public virtual bool GetTargetTower() { return false; }

}
