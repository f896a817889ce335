/*
 * Manages a weapon's pool of BulletObject children and applies its damage or healing. Callers set
 * stats with SetAttackInfo and bind an owner with init before use. ThrowWeapon, ShowWeapon and
 * HitWeapon all take the bullet at one shared index and then advance it round-robin. Pause, time
 * scale and direction changes are passed on to every bullet. Attack resolves a hit either on one
 * target or on all units of a camp within an area, and may spawn a hit effect.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class WeaponObject : baseObject 
{
	#region enumeration
	public enum WeaponType
	{
        None = -1,
		Effect,
		Throw,
        Effect_Self
	}
	public enum WeaponState
	{
		Idle =0,
		Show,
		Throw,
		End
	}
	#endregion //enumeration
    public string decript;
	public WeaponType weaponType = WeaponType.Effect;
	public BulletObject[] bulletObjects;
	public SoundManager.characterSoundName hitSoundName = SoundManager.characterSoundName.none;
	public SoundManager.characterSoundName throwSoundName = SoundManager.characterSoundName.none;
	/// <summary>
	/// Index of the next bullet to use, shared by ThrowWeapon, ShowWeapon and HitWeapon. Each call
	/// advances it modulo the array length, so with 3 bullets it runs 0, 1, 2, 0.
	/// </summary>
	int m_bulletIndex = 0;

	Transform m_cachedTransform;
	public TObject ownerObject = null;
	/// <summary>
	/// Stored through se_attack's Get and Set, and set only inside this class, through
	/// SetAttackInfo.
	/// </summary>
	SGuard.CSecureVar<int> se_attack = new SGuard.CSecureVar<int>();					public int attack { get { return se_attack.Get(); } private set { se_attack.Set(value); } }
	/// <summary>
	/// Zero selects the single-target branch of Attack when a target is given. Any other value
	/// selects the area branch.
	/// </summary>
	SGuard.CSecureVar<float> se_attackAreaRange = new SGuard.CSecureVar<float>();                    public float attackAreaRange { get { return se_attackAreaRange.Get(); } private set { se_attackAreaRange.Set(value); } }
	UnitData.AttackType m_attackType = UnitData.AttackType.Nomal;
                                public UnitData.AttackType attackType { get { return m_attackType; } private set { m_attackType = value; } }

	public EffectType hitEffectType = EffectType.None;
	public AnimationCurve BallisticCurve = new AnimationCurve();
	public float weaponSpeed = 10f;
	public float maxRange = 1.0f;
	public SpineAnimationManager throwEffect = null;
	public Transform throwEffectTransform = null;
	public float fixedTargetHeight = 0f;
	public float maxHeight = 0f;

	float m_throwTimer = 0f;
	float m_throwTime = 0f;
	float m_throwHeight = 0f;

	public bool isPowerful = false;
	// Use this for initialization

	public void Awake()
	{
		// Used only when nothing was assigned. The true argument also collects bullets on inactive
		// children.
		if (bulletObjects == null || bulletObjects.Length == 0)
		{
			bulletObjects = cachedTransform.GetComponentsInChildren<BulletObject>(true);
		}
	}

	/// <summary>
	/// 공격가능한 state인지 확인
	/// </summary>
	public bool AvailableAttack()
	{
		// With an empty bullet array the index 0 is not below the length 0, so attacking is never
		// available.
		if(m_bulletIndex >= bulletObjects.Length)
		{
			return false;
		}
		return bulletObjects[m_bulletIndex].CurrentState == BulletObject.BulletState.Idle;
	}

	//외부에서 설정 하지 못하도록 방어.
	public Transform cachedTransform
	{
		get
		{
			if(m_cachedTransform == null)
				m_cachedTransform = transform;
			return m_cachedTransform;
		}
	}

	public void SetAttackInfo(int attack, float attackAreaRange, UnitData.AttackType attackType)
	{
		this.attack = attack;
		this.attackAreaRange = attackAreaRange;
		this.attackType = attackType;
	}

	//BulletObject에 Weapon정보를 셋팅
	public void init(TObject ownerObject)
	{
		this.ownerObject = ownerObject;
		string skinName = string.Empty;
		// Only UnitObject owners pass their model's initial skin name to the bullets; other owners
		// pass string.Empty.
		if (ownerObject is UnitObject) {			
			skinName = ownerObject.modelSkeleton.initialSkinName;
		}
		for(int i=0; i<bulletObjects.Length; ++i)
		{
			bulletObjects[i].SetOwnerWeapon(this, skinName);
		}

		// Moves the throw effect under ObjectManager's weapons transform, so it is placed
		// explicitly by ThrowWeapon and HideBullets rather than following this weapon.
		if(throwEffectTransform)
			throwEffectTransform.parent = ObjectManager.Instance.weapons;
	}

	//BulletObject에 Pause전달
	new public void SetPause(bool isPause)
	{
		// Bullets are told only when the pause state changes, so repeated calls with the same
		// value do nothing.
		if(m_isPause != isPause)
		{
			for(int i=0; i<bulletObjects.Length; ++i)
			{
				bulletObjects[i].SetPause(isPause);
			}
			m_isPause = isPause;
		}
	}
	//BulletObject에 TimeScale전달
	public override void SetTimeScale(float timeScale)
	{
		base.SetTimeScale(timeScale);
		for(int i=0; i<bulletObjects.Length; ++i)
		{
			bulletObjects[i].SetTimeScale(timeScale);
		}
	}

	public void ThrowWeapon(TObject targetObject)
	{
		//투척무기인가?
		if(weaponType == WeaponType.Throw)
		{
			if(m_bulletIndex >= bulletObjects.Length)
			{
				return;
			}

			if(throwEffect)
			{
				throwEffectTransform.position = cachedTransform.position;
				throwEffect.CrossFadeAuto("throw", false, 1, 0);
			}

			Vector3 hitPosition = targetObject.GetCenterPosition();
			// A non-zero fixedTargetHeight replaces the target's centre height; zero keeps the
			// centre.
			if(fixedTargetHeight != 0)
				hitPosition.y = fixedTargetHeight;
			bulletObjects[m_bulletIndex].ThrowWeapon(targetObject, hitPosition, maxRange);
			m_bulletIndex = (m_bulletIndex+1)%bulletObjects.Length;
		}
	}

	//웨폰의 이펙트 표시
	public void ShowWeapon(TObject targetObject)
	{
		// Unlike ThrowWeapon and HitWeapon, this runs for every weapon type.
		if(m_bulletIndex >= bulletObjects.Length)
		{
			return;
		}
		Vector3 hitPosition = targetObject.GetCenterPosition();

		bulletObjects[m_bulletIndex].ShowBullet(targetObject, hitPosition);
		m_bulletIndex = (m_bulletIndex+1)%bulletObjects.Length;
	}

	//웨폰의 이펙트 명중
	public void HitWeapon(TObject targetObject, Vector3 targetPosition)
	{
		//투척무기가 아니라면..
		if(weaponType != WeaponType.Throw)
		{
			if(m_bulletIndex >= bulletObjects.Length)
			{
				return;
			}
			// Flattens the hit point to the owner's height before handing it to the bullet.
			targetPosition.y = ownerObject.cachedTransform.position.y;
			bulletObjects[m_bulletIndex].HitBullet(targetObject, targetPosition);
			m_bulletIndex = (m_bulletIndex+1)%bulletObjects.Length;
		}
	}

	//공격개시
	public void Attack(TObject targetObject, Vector3 hitPosition, int hitCnt = 1)
	{
		// A zero range with a null target falls through to the area branch, which searches around
		// hitPosition.x.
		if(attackAreaRange == 0 && targetObject != null)
		{
			switch(attackType)
			{
			case UnitData.AttackType.Nomal:
				// The damage is split across hits by integer division: attack 100 with hitCnt 3
				// deals 33 per hit.
				targetObject.OnDamage(attack / hitCnt, isPowerful);
				break;
			case UnitData.AttackType.Heal:
				// For healing, attack is a percentage of max HP: attack 20 on 500 max HP restores
				// RoundToInt(500 * 0.2) = 100.
				targetObject.OnRecovery(Mathf.RoundToInt(targetObject.objectData.currentMaxHitPoint * (attack / 100f)));
				break;
			}

			//피격 이펙트
			if(hitEffectType != EffectType.None)
			{
				// Throw weapons keep the hitPosition they were given.
				if(weaponType != WeaponType.Throw)
				{
					hitPosition = targetObject.cachedTransform.position;
					// The effect is offset by a quarter of the target's x scale plus a jitter of
					// Util.Rand(-2, 2) tenths. It is pushed toward +x for Player-camp targets and
					// toward -x otherwise, raised by half the smaller model height, and shifted by
					// -100 on z.
					float  xRand = (targetObject.modelScale.x * 0.25f) + (float)Util.Rand(-2, 2) / 10f;
					float  yRand = Mathf.Min(targetObject.modelScale.y, ownerObject.modelScale.y) * 0.5f + (float)Util.Rand(-2, 2) / 10f;
					hitPosition.x += (targetObject.currentCamp == TObject.CampType.Player) ? xRand : -xRand;
					hitPosition.y += yRand;
					hitPosition.z += -100f;
				}
				EffectObjectPool.Instance.ShowObject(hitEffectType, hitPosition, ownerObject, true, null);
			}
		}
		else	//영역 공격일때 공격 처리
		{
			List<TObject> attackAreaUnits = new List<TObject>();
			TObject.CampType targetCamp = TObject.CampType.Player;
			if(attackType != UnitData.AttackType.Heal)
			{
				// Damage goes to the camp opposite the owner; healing goes to the owner's own
				// camp.
				targetCamp = ownerObject.currentCamp == TObject.CampType.Player ? TObject.CampType.Enemy : TObject.CampType.Player;
			}
			else
			{
				targetCamp = ownerObject.currentCamp;
			}
			attackAreaUnits = ObjectManager.Instance.GetAreaInUnit(targetCamp, attackAreaRange, hitPosition.x);
			for(int i=0; i<attackAreaUnits.Count; ++i)
			{
				switch(attackType)
				{
				case UnitData.AttackType.Nomal:
					attackAreaUnits[i].OnDamage(attack / hitCnt, isPowerful);
					break;
				case UnitData.AttackType.Heal:
					attackAreaUnits[i].OnRecovery(Mathf.RoundToInt(attackAreaUnits[i].objectData.currentMaxHitPoint * (attack / 100f)));
					break;
				}
			}

			//피격 이펙트
			if(hitEffectType != EffectType.None)
			{
				if(weaponType != WeaponType.Throw)
				{
					if(targetObject != null)
					{
						hitPosition = targetObject.cachedTransform.position;
						float  xRand = (targetObject.modelScale.x * 0.25f) + (float)Util.Rand(-2, 2) / 10f;
						float  yRand = Mathf.Min(targetObject.modelScale.y, ownerObject.modelScale.y) * 0.5f + (float)Util.Rand(-2, 5) / 10f;
						hitPosition.x += (targetObject.currentCamp == TObject.CampType.Player) ? xRand : -xRand;
						hitPosition.y += yRand;
						hitPosition.z += -100f;
					}
					else if(attackAreaUnits.Count > 0)
					{
						hitPosition = attackAreaUnits[0].cachedTransform.position;
						float  xRand = (attackAreaUnits[0].modelScale.x * 0.25f) + (float)Util.Rand(-2, 2) / 10f;
						float  yRand = Mathf.Min(attackAreaUnits[0].modelScale.y, ownerObject.modelScale.y) * 0.5f + (float)Util.Rand(-2, 2) / 10f;
						hitPosition.x += (attackAreaUnits[0].currentCamp == TObject.CampType.Player) ? xRand : -xRand;
						hitPosition.y += yRand;
						hitPosition.z += -100f;
					}
				}
				EffectObjectPool.Instance.ShowObject(hitEffectType, hitPosition, ownerObject, true, null);
			}
		}
	}

	//모든 불릿을 숨기기
	public void HideBullets()
	{
		for(int i=0; i<bulletObjects.Length; ++i)
		{
			bulletObjects[i].HideBullet();
		}
		if(throwEffect)
		{
			// Moves the throw effect to (0, 9999, 0) instead of deactivating it.
			throwEffectTransform.position = new Vector3(0, 9999, 0);
		}
	}

	public void SetDir(BulletObject.BulletDir dir)
	{
		for(int i=0; i<bulletObjects.Length; ++i)
		{
			bulletObjects[i].SetDir(dir);
		}
	}
}
