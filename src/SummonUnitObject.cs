/*
 * A summoned unit that fights for a limited time and then leaves. SetUnitData loads the summon and
 * defence effects, the model and skin, and computes super-armor time. It then builds the combat
 * data and attaches up to three weapons. Respawn places the unit at a base camp and sends the
 * appear message. It calls ResetData to pick a lifetime from the skin, faces the unit toward the
 * enemy side and chills it if the opposing blizzard is active. It also makes the camera follow the
 * unit. Once StartLifeCheck is called, _Update counts time, and after the lifetime passes,
 * EndLifeCheck sends the back-move message.
 */
using UnityEngine;

public class SummonUnitObject : UnitObject 
{
	private	bool	m_isStartLifeCheck;
	private float	m_lifeTime;
	private	float   m_lifeTimer;

	private	ParticleSystem		m_summonEffect;
	private	SkeletonAnimation	m_defenceEffect;
	private	SkeletonAnimation	m_bottomEffect;

	//========================================
	protected override void _Init()
	{
		base._Init();
	}
	
	
	//========================================
	public override void SetUnitData(Unit unit)
	{
		m_unitItem = unit;	
		
		
		// create summon effect
		GameObject particleSystemObject = ResourcesManager.LoadAsset<GameObject>(AssetManager.AssetBundleType.Particle_ParticleSystem, "ParticleSystem/summon_effect");
		
		// Both effects are optional. If an asset is missing, its field stays null, and the Show
		// and Hide methods check for that before using it.
		if(particleSystemObject)
		{
			GameObject summonEffectObject = GameObject.Instantiate(particleSystemObject) as GameObject;
			summonEffectObject.transform.parent = cachedTransform;		
			summonEffectObject.transform.localPosition = Vector3.zero;	
			summonEffectObject.transform.localScale = Vector3.one;	
			m_summonEffect = summonEffectObject.GetComponent<ParticleSystem>();
		}

		//=== defence effect
		GameObject effectDefenceObject = ResourcesManager.LoadAsset<GameObject>(AssetManager.AssetBundleType.Prefab_Effect, string.Format("Effect/summon/summon_{0}_hit_effect", unit.unitData.model));
		
		if(effectDefenceObject)
		{
			GameObject effectDefenceArtObject = GameObject.Instantiate(effectDefenceObject) as GameObject;
			effectDefenceArtObject.transform.parent = cachedTransform;		
			effectDefenceArtObject.transform.localPosition = Vector3.zero;	
			effectDefenceArtObject.transform.localScale = Vector3.one;	
			m_defenceEffect = effectDefenceArtObject.GetComponent<SkeletonAnimation>();
		}

		SetSkeletonModel (ResourcesManager.LoadUnitAsset<GameObject>(unitItem.unitData.model, string.Format("Unit/{0}/{1}", unitItem.unitData.model, unitItem.unitData.model)));

		// The skin is set before Reset so that the rebuilt skeleton uses it, and then the appear
		// animation is chosen.
		modelSkeleton.initialSkinName = m_unitItem.unitData.skin;
		modelSkeleton.Reset();
		modelSkeleton.AnimationName = "appear";
	
		// A unit type not listed below leaves super armor at 0 before the range and grade
		// adjustments.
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
		// Short-range units get 40% more. For example, a Defense unit with range 3 and grade 2
		// gets 6 × 1.4 + 2 × 0.5 = 9.4.
		if (m_unitItem.GetAttackRange() < 5.0f)
			superArmorTime *= 1.4f;
		superArmorTime += m_unitItem.GetGrade() * 0.5f;

		//======
		UnitObjectData data = new UnitObjectData();
		data.SetBaseData(unit.level, unit.GetHitPoint(), unit.GetAttack(), unit.GetAttackSpeed(), unit.GetAttackRange(), unit.GetAttackAreaRange(), unit.GetSpecialAttackRate(), unit.GetSpecialAttack(),
		                 unit.GetSpecialAttackRange(), unit.GetSpecialAttackAreaRange(), unit.GetMoveSpeed(), superArmorTime);
		SetObjectData(data);

		// The shadow scales with unit size. Size 0 gives 0.6 and size 2 gives (6 + 4) / 10 = 1.0.
		shadowTransform.localScale = Vector3.one * ((6 + 2 * unit.GetSize())/ 10f);

		// The three slots are named Weapon, Weapon1 and Weapon2. A null is added for a missing
		// weapon, so weapons[i] matches slot i only if the list starts out empty.
		for (int i = 0;i < 3;i++)
		{
			string weaponName = i == 0 ? "Weapon" : string.Format("Weapon{0}",i);
			GameObject weaponObject;
			weaponObject =ResourcesManager.CreateWeapon(unitItem, weaponName);
			if(weaponObject != null)
			{
				weapons.Add(weaponObject.GetComponent<WeaponObject>());
				if(weapons[i] != null)
				{
					// Each weapon gets its own holder under the model. The weaponParent field is
					// overwritten each time, so it ends up pointing at the last holder created.
					GameObject _weaponParent = new GameObject("targetObject");
					weaponParent = _weaponParent.transform;
					weaponParent.parent = modelTransform;
					weaponParent.localPosition = Vector3.zero;
					weaponParent.localScale = Vector3.one;
					
					weapons[i].transform.parent = weaponParent;
					weapons[i].transform.localPosition = Vector3.zero;
					weapons[i].transform.localScale = Vector3.one;

					// The holder follows the target_1 bone only when the skeleton has that bone.
					// Otherwise it stays at the model origin.
					Spine.Bone weaponBindBone = modelSkeleton.skeleton.FindBone("target_1");
					if (weaponBindBone != null)
					{
						BoneFollower wep = _weaponParent.AddComponent<BoneFollower>();
						wep.skeletonRenderer = modelSkeleton;
						wep.boneName = "target_1";
					}
					weapons[i].init(this);
					// Slot 0 uses the normal attack values, and the other slots use the special
					// attack values.
					if (i==0)
						weapons[i].SetAttackInfo(objectData.attack, objectData.attackAreaRange, unit.GetAttackType());
					else
						weapons[i].SetAttackInfo(objectData.specialAttack, objectData.specialAttackAreaRange, unit.GetSpecialAttackType());
				}
			}
			else
			{
				weapons.Add(null);
			}
		}

	}

	//
	public void ShowDefenceEffect()
	{
		if(m_defenceEffect)
		{
			m_defenceEffect.gameObject.SetActive(true);
			// The effect is placed at half the model height, with a tiny negative z offset that
			// separates it from the model in depth.
			m_defenceEffect.transform.localPosition = new Vector3( 0, modelScale.y / 2f, -0.00001f);	
			m_defenceEffect.state.SetAnimation(0, "animation", true);
		}
	}

	public void HideDefenceEffect()
	{
		if(m_defenceEffect)
		{
			m_defenceEffect.gameObject.SetActive(false);
			m_defenceEffect.state.ClearTrack(0);
		}
	}
	
	public void ShowSummonEffect()
	{
		if(m_summonEffect)
		{
			// The summon effect always plays 3 units above the unit's origin.
			m_summonEffect.transform.localPosition = new Vector3( 0, 3f, -0.00001f);	
			m_summonEffect.Play();
		}
	}
	
	//========================================
	public override void ResetData()	
	{
		base.ResetData();
		HideDefenceEffect();
		m_isStartLifeCheck = false;
		m_lifeTimer = 0f;
		// Lifetime in seconds depends on the skin. For example, chieftain_2 gets 15, and any skin
		// not listed gets 12.
		switch (m_unitItem.unitData.skin)
		{
		case "monarch_1":
		case "chieftain_1":
		case "bacchus_1" :
			m_lifeTime = 10f;
			break;
		case "monarch_2":
		case "chieftain_2":
		case "bacchus_2" :
			m_lifeTime = 15f;
			break;
		case "monarch_3":
		case "chieftain_3":
		case "bacchus_3" :
			m_lifeTime = 20f;
			break;
		case "putin" :
		case "ironwalker" :
		case "bacchus_4" :
			m_lifeTime = 25f;
			break;
		default :
			m_lifeTime = 12f;
			break;
		}
	}

	protected override bool _Update() 
	{
		// The life timer advances only on frames where the base update lets processing continue.
		if (false == base._Update())
			return false;
		
		_UpdateLifeCheck();

		return true; 
	}
	
	public override void Respawn(TObject baseCamp)
	{
		m_defaultPosition.x = baseCamp.transform.position.x;
		// The height is offset by depth / 100 − 0.9. A depth of 20 gives camp y − 0.7, and z is
		// set to the depth itself.
		m_defaultPosition.y = baseCamp.transform.position.y + unitItem.GetDepth() / 100f - 0.9f;
		m_defaultPosition.z = unitItem.GetDepth();

		ShowObject(m_defaultPosition);
		
		if(unitItem.unitData.appearVoice != SoundManager.characterSoundName.outofindex) SoundManager.instance.PlaySound(SoundManager.SoundType.character, unitItem.unitData.appearVoice.ToString());

		CFSM.SendFSMMessage( this, FSM_INPUT.FSM_INPUT_ID_APPEAR);
		
		// ResetData clears the life-check flag and timer, so a reused object starts each respawn
		// with a fresh lifetime.
		ResetData();
		
		if (baseCamp.currentCamp == TObject.CampType.Player)
			SetMoveDir(MoveDir.Right);
		else
			SetMoveDir(MoveDir.Left);

		// The unit is chilled when the blizzard belonging to the opposing side is active.
		if (baseCamp.currentCamp == TObject.CampType.Player && StageManager.Instance.CheckSubState(StageManager.StageSubState.EnemyBlizzard))
		{
			Cold();
		}
		else if (baseCamp.currentCamp == TObject.CampType.Enemy && StageManager.Instance.CheckSubState(StageManager.StageSubState.PlayerBlizzard))
		{
			Cold();
		}

		CameraManObject.Instance.AttachFollowTarget(cachedTransform, 12f, 8f, 100f, 999f, true, 1);

		ShowSummonEffect();
	}

	public void	StartLifeCheck()
	{
		// Repeat calls return early, so they neither restart the timer nor touch the camera again.
		if (m_isStartLifeCheck == true)
			return;

		// The camera stops following the unit once its timed phase begins.
		CameraManObject.Instance.ReleaseFollowTarget(cachedTransform);

		ShowDefenceEffect();
		m_isStartLifeCheck = true;
		m_lifeTimer = 0f;
	}

	public void	EndLifeCheck()
	{
		HideDefenceEffect();
		CFSM.SendFSMMessage( this, FSM_INPUT.FSM_INPUT_ID_BACK_MOVE);
	}

	void _UpdateLifeCheck()
	{
		if (m_isStartLifeCheck)
		{
			m_lifeTimer += Time.deltaTime;
			// The comparison is strict, so with a 10-second lifetime the unit leaves on the first
			// frame after 10 seconds have accumulated.
			if (m_lifeTimer > m_lifeTime)
			{
				EndLifeCheck();
			}
		}
	}


	public override void OnDamage(int damage, bool isPowerful = false)
	{
		// Hits are ignored while the unit is dying, hidden or climbing the tower.
		if (m_currFSMMsg.m_nInputID == FSM_INPUT.FSM_INPUT_ID_DIE || m_currFSMMsg.m_nInputID == FSM_INPUT.FSM_INPUT_ID_HIDE ||m_currFSMMsg.m_nInputID == FSM_INPUT.FSM_INPUT_ID_CLIMB_TOWER)
			return;
		
		if(unitItem.unitData.damageVoice != SoundManager.characterSoundName.outofindex)
		{
			// The damage voice plays only when more than 3 seconds have passed since it last
			// played.
			if(m_hitVoicetime - Time.time < -3)
			{
				SoundManager.instance.PlaySound(SoundManager.SoundType.character, unitItem.unitData.damageVoice.ToString());
				m_hitVoicetime = Time.time;
			}
		}

		// This override only flashes the damage effect. It does not use the damage amount.
		DamageEffect(0.1f);
	}

	/// <summary>
	/// Summoned units are not knocked back.
	/// </summary>
	public override void Knockback(float time)
	{

	}
}
