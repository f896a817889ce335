/// <summary>
/// Plays one attack or heal swing and delivers its effect. OnEnter selects weapon 0, starts the
/// ATTACK or HEAL animation, and spawns the attack effect and sounds. It then wires animation event
/// handlers on the sub model when one exists, or on the main model otherwise, which throw, show or
/// hit on the THROW, SHOW and HIT events. Weapons that are not thrown hit at once from OnEnter.
/// OnUpdate grants super armor once after 0.1 s, the animation end marks the state finished, and
/// OnEnd sends IDLE with the unused time. Any accepted transition hides the attack effect.
/// </summary>
public class CState_Unit_Attack : CState_Unit_Base
{
	/// <summary>
	/// The spawn point of the attack effect. Heals and Effect_Self bullets put it on the unit
	/// itself, and other attacks put it on the target; in every case z is lowered by 100.
	/// </summary>
	private UnityEngine.Vector3 effectPosition;
	/// <summary>
	/// Guards OnUpdate so that StartSuperArmor runs once per swing; OnEnter and OnEnd reset it.
	/// </summary>
	private bool startSuperArmor;
	/// <summary>
	/// The pooled effect of the current swing. It becomes null once the pool's callback runs or the
	/// state ends.
	/// </summary>
	private EffectObject attackEffect;
	public CState_Unit_Attack() : base()
	{
		this.effectPosition = UnityEngine.Vector3.zero;
	}
	public override void OnEnd()
	{
		this.attackEffect = null;
		this.startSuperArmor = false;
		// Passes on the unused part of the state time, floored at zero: a time of 1.5 with 1.2
		// elapsed sends 0.3, and with 2.0 elapsed it sends 0.
		CFSM.SendFSMMessage(this.ownerFSM.ownerObject, FSM_INPUT.FSM_INPUT_ID_IDLE, UnityEngine.Mathf.Max(this.m_stateTime - this.m_stateTimer, 0f), null);
	}
	public override void OnEnter()
	{
		// Selects weapon 0 first, because every later GetCurrentWeapon call in this method relies
		// on that choice.
		this.ownerUnit.SetCurrentWeapon(0);
		TObject target = null;
		UnityEngine.Vector3 hitPosition;
		UnitData.AttackType attackType = this.ownerUnit.unitItem.GetAttackType();
		// Heal units play HEAL and centre the effect on themselves; all other attack types play
		// ATTACK.
		if (attackType != UnitData.AttackType.Heal)
		{
			this.modelAnimationManager.CrossFadeAuto(StringList.ATTACK, false, 1f, 0);
			if (this.subModelAnimationManager)
			{
				this.subModelAnimationManager.CrossFadeAuto(StringList.ATTACK, false, 1f, 0);
			}
			if (this.ownerUnit.unitItem.unitData.bulletType == WeaponObject.WeaponType.Effect_Self)
			{
				this.effectPosition = this.ownerUnit.cachedTransform.position;
				this.effectPosition.z = this.effectPosition.z - 100f;
			}
			else
			{
				this.effectPosition = this.ownerUnit.targetObject.cachedTransform.position;
				this.effectPosition.z = this.effectPosition.z - 100f;
			}
		}
		else
		{
			this.modelAnimationManager.CrossFadeAuto(StringList.HEAL, false, 1f, 0);
			if (this.subModelAnimationManager)
			{
				this.subModelAnimationManager.CrossFadeAuto(StringList.HEAL, false, 1f, 0);
			}
			this.effectPosition = this.ownerUnit.cachedTransform.position;
			this.effectPosition.z = this.effectPosition.z - 100f;
		}
		// The callback given to the pool nulls attackEffect, so Transition only hides an effect
		// this state still holds.
		this.attackEffect = EffectObjectPool.Instance.ShowObject(this.ownerUnit.unitItem.unitData.attackEffect, this.effectPosition, this.ownerUnit, true, delegate
		{
			this.attackEffect = null;
		});
		// A sound or voice set to outofindex means none is played; the two are checked
		// independently.
		if (this.ownerUnit.unitItem.unitData.attackSound != SoundManager.characterSoundName.outofindex)
		{
			SoundManager.instance.PlaySound(SoundManager.SoundType.character, this.ownerUnit.unitItem.unitData.attackSound.ToString(), false);
		}
		if (this.ownerUnit.unitItem.unitData.attackVoice != SoundManager.characterSoundName.outofindex)
		{
			SoundManager.instance.PlaySound(SoundManager.SoundType.character, this.ownerUnit.unitItem.unitData.attackVoice.ToString(), false);
		}
		// Summons restart their life check on every attack, just as Defense does on entry.
		if (this.ownerUnit.unitItem.GetUnitType() == UnitData.UnitType.Summon)
		{
			((SummonUnitObject)this.ownerUnit).StartLifeCheck();
		}
		// Events are taken from the sub model when one exists, or else from the main model. Only
		// the main-model handler reacts to SHOW.
		if (this.subModelAnimationManager)
		{
			this.subModelAnimationManager.EventTrigger = delegate(string eventName, int param)
			{
				// On THROW, a damaging unit throws at its target only when it can attack. A healer
				// throws at the recovery target within attackRange, or at itself when none is
				// found. Weapons that are not thrown do nothing here.
				if (eventName == StringList.THROW)
				{
					if (this.ownerUnit.unitItem.unitData.throwSound != SoundManager.characterSoundName.outofindex)
					{
						SoundManager.instance.PlaySound(SoundManager.SoundType.character, this.ownerUnit.unitItem.unitData.throwSound.ToString(), false);
					}
					if (this.ownerUnit.unitItem.GetAttackType() != UnitData.AttackType.Heal)
					{
						if (this.ownerUnit.GetCurrentWeapon() != null && this.ownerUnit.GetCurrentWeapon().weaponType == WeaponObject.WeaponType.Throw)
						{
							if (this.ownerUnit.AvailableAttack())
							{
								this.ownerUnit.GetCurrentWeapon().ThrowWeapon(this.ownerUnit.targetObject);
							}
						}
					}
					else if (this.ownerUnit.GetCurrentWeapon() != null && this.ownerUnit.GetCurrentWeapon().weaponType == WeaponObject.WeaponType.Throw)
					{
						target = this.ownerUnit.GetRecoveryTarget(this.ownerUnit.unitObjData.attackRange);
						if (target == null)
						{
							target = this.ownerUnit;
						}
						this.ownerUnit.GetCurrentWeapon().ThrowWeapon(target);
					}
				}
				else if (eventName == StringList.HIT)
				{
					// On HIT, a damaging unit calls Hit(param) only when it can attack. A healer
					// hits its recovery target, or itself, without that check.
					if (this.ownerUnit.unitItem.GetAttackType() != UnitData.AttackType.Heal)
					{
						if (this.ownerUnit.AvailableAttack())
						{
							this.ownerUnit.Hit(param);
						}
					}
					else
					{
						target = this.ownerUnit.GetRecoveryTarget(this.ownerUnit.unitObjData.attackRange);
						if (target == null)
						{
							target = this.ownerUnit;
						}
						this.ownerUnit.Hit(target, param);
					}
				}
			};
			// Both handlers are removed before the state is marked finished, so a later animation
			// on this manager does not reuse this swing's triggers.
			this.subModelAnimationManager.EndEventTrigger = delegate()
			{
				this.subModelAnimationManager.EventTrigger = null;
				this.subModelAnimationManager.EndEventTrigger = null;
				base.SetStateStep(STATE_STEP.STATE_STEP_END);
			};
		}
		else
		{
			this.modelAnimationManager.EventTrigger = delegate(string eventName, int param)
			{
				if (eventName == StringList.THROW)
				{
					if (this.ownerUnit.unitItem.unitData.throwSound != SoundManager.characterSoundName.outofindex)
					{
						SoundManager.instance.PlaySound(SoundManager.SoundType.character, this.ownerUnit.unitItem.unitData.throwSound.ToString(), false);
					}
					if (this.ownerUnit.unitItem.GetAttackType() != UnitData.AttackType.Heal)
					{
						if (this.ownerUnit.GetCurrentWeapon() != null && this.ownerUnit.GetCurrentWeapon().weaponType == WeaponObject.WeaponType.Throw)
						{
							if (this.ownerUnit.AvailableAttack())
							{
								this.ownerUnit.GetCurrentWeapon().ThrowWeapon(this.ownerUnit.targetObject);
							}
						}
					}
					else if (this.ownerUnit.GetCurrentWeapon() != null && this.ownerUnit.GetCurrentWeapon().weaponType == WeaponObject.WeaponType.Throw)
					{
						target = this.ownerUnit.GetRecoveryTarget(this.ownerUnit.unitObjData.attackRange);
						if (target == null)
						{
							target = this.ownerUnit;
						}
						this.ownerUnit.GetCurrentWeapon().ThrowWeapon(target);
					}
				}
				else if (eventName == StringList.HIT)
				{
					if (this.ownerUnit.unitItem.GetAttackType() != UnitData.AttackType.Heal)
					{
						if (this.ownerUnit.AvailableAttack())
						{
							this.ownerUnit.Hit(param);
						}
					}
					else
					{
						target = this.ownerUnit.GetRecoveryTarget(this.ownerUnit.unitObjData.attackRange);
						if (target == null)
						{
							target = this.ownerUnit;
						}
						this.ownerUnit.Hit(target, param);
					}
				}
				else if (eventName == StringList.SHOW)
				{
					// On SHOW, the throw weapon is shown toward the target or the recovery target,
					// with the same checks as THROW.
					if (this.ownerUnit.GetCurrentWeapon() != null && this.ownerUnit.GetCurrentWeapon().weaponType == WeaponObject.WeaponType.Throw)
					{
						if (this.ownerUnit.unitItem.GetAttackType() != UnitData.AttackType.Heal)
						{
							if (this.ownerUnit.AvailableAttack())
							{
								this.ownerUnit.GetCurrentWeapon().ShowWeapon(this.ownerUnit.targetObject);
							}
						}
						else
						{
							target = this.ownerUnit.GetRecoveryTarget(this.ownerUnit.unitObjData.attackRange);
							if (target == null)
							{
								target = this.ownerUnit;
							}
							this.ownerUnit.GetCurrentWeapon().ShowWeapon(target);
						}
					}
				}
			};
			this.modelAnimationManager.EndEventTrigger = delegate()
			{
				this.modelAnimationManager.EventTrigger = null;
				this.modelAnimationManager.EndEventTrigger = null;
				base.SetStateStep(STATE_STEP.STATE_STEP_END);
			};
		}
		// Weapons that are not thrown hit during OnEnter itself rather than on an animation event.
		// A null weapon skips this block.
		if (this.ownerUnit.GetCurrentWeapon() != null && this.ownerUnit.GetCurrentWeapon().weaponType != WeaponObject.WeaponType.Throw)
		{
			if (this.ownerUnit.unitItem.GetAttackType() != UnitData.AttackType.Heal)
			{
				target = this.ownerUnit.targetObject;
			}
			else
			{
				// A null recovery target falls back to the unit itself, so a healer always has a
				// target here.
				target = this.ownerUnit.GetRecoveryTarget(this.ownerUnit.unitObjData.attackRange);
				if (target == null)
				{
					target = this.ownerUnit;
				}
			}
			// Starts from the target's position; only Effect weapons keep it, with the clamp
			// below.
			hitPosition = target.cachedTransform.position;
			if (this.ownerUnit.GetCurrentWeapon().weaponType == WeaponObject.WeaponType.Effect)
			{
				if (this.ownerUnit.currentCamp == TObject.CampType.Player)
				{
					// Effect hits are clamped to the unit's reach on the side it faces. Player
					// units reach rightXPos + attackRange; enemy units reach leftXPos -
					// attackRange.
					hitPosition.x = UnityEngine.Mathf.Min(this.ownerUnit.rightXPos + this.ownerUnit.unitObjData.attackRange, hitPosition.x);
				}
				else
				{
					// Enemy example: leftXPos 10 and attackRange 5 give a limit of 5, so a target
					// at x 2 is hit at x 5, while one at x 8 stays at 8.
					hitPosition.x = UnityEngine.Mathf.Max(this.ownerUnit.leftXPos - this.ownerUnit.unitObjData.attackRange, hitPosition.x);
				}
			}
			else
			{
				// Other weapons that are not thrown hit at the weapon's own position instead of
				// the target's.
				hitPosition = this.ownerUnit.GetCurrentWeapon().cachedTransform.position;
			}
			this.ownerUnit.GetCurrentWeapon().HitWeapon(target, hitPosition);
		}
		this.m_stateTimer = 0f;
		// Reads the timing from the unit's current message; OnEnd later passes on whatever part is
		// unused.
		this.m_stateTime = this.ownerUnit.currFSMMsg.m_stateTotalTime;
		this.startSuperArmor = false;
		this.stateStepID = STATE_STEP.STATE_STEP_UPDATE;
	}
	public override void OnUpdate()
	{
		this.m_stateTimer += UnityEngine.Time.deltaTime;
		if (this.startSuperArmor)
		{
			return;
		}
		// Super armor starts only once the first 0.1 s has strictly passed.
		if (this.m_stateTimer <= 0.1f)
		{
			return;
		}
		// The armor covers the rest of the current track: an endTime of 0.8 with 0.12 elapsed
		// gives 0.68.
		this.ownerUnit.StartSuperArmor(this.modelAnimationManager.currentTrack.endTime - this.m_stateTimer);
		this.startSuperArmor = true;
	}
	public override void SetStateID()
	{
		this.stateID = FSM_STATE.FSM_STATE_ID_ATTACK;
	}
	public override bool Transition(CFSMMsg FSMMsg, out FSM_STATE nNextStateID)
	{
		// ATTACK is a placeholder, and the return value decides. Twelve inputs are accepted,
		// including FLY. The nested checks test HIT, DIE, MOVE, CLIMB_TOWER, HIDE, BACK_MOVE,
		// DEFENSE, SPECIAL_ATTACK and FLY in turn.
		nNextStateID = FSM_STATE.FSM_STATE_ID_ATTACK;
		FSM_INPUT nInputID = FSMMsg.m_nInputID;
		bool result = false;
		switch (nInputID)
		{
		case FSM_INPUT.FSM_INPUT_ID_APPEAR:
			nNextStateID = FSM_STATE.FSM_STATE_ID_APPEAR;
			result = true;
			break;
		case FSM_INPUT.FSM_INPUT_ID_IDLE:
			nNextStateID = FSM_STATE.FSM_STATE_ID_IDLE;
			result = true;
			break;
		case FSM_INPUT.FSM_INPUT_ID_ATTACK:
			nNextStateID = FSM_STATE.FSM_STATE_ID_ATTACK;
			result = true;
			break;
		default:
			if (nInputID != FSM_INPUT.FSM_INPUT_ID_HIT)
			{
				if (nInputID != FSM_INPUT.FSM_INPUT_ID_DIE)
				{
					if (nInputID != FSM_INPUT.FSM_INPUT_ID_MOVE)
					{
						if (nInputID != FSM_INPUT.FSM_INPUT_ID_CLIMB_TOWER)
						{
							if (nInputID != FSM_INPUT.FSM_INPUT_ID_HIDE)
							{
								if (nInputID != FSM_INPUT.FSM_INPUT_ID_BACK_MOVE)
								{
									if (nInputID != FSM_INPUT.FSM_INPUT_ID_DEFENSE)
									{
										if (nInputID != FSM_INPUT.FSM_INPUT_ID_SPECIAL_ATTACK)
										{
											if (nInputID == FSM_INPUT.FSM_INPUT_ID_FLY)
											{
												nNextStateID = FSM_STATE.FSM_STATE_ID_FLY;
												result = true;
											}
										}
										else
										{
											nNextStateID = FSM_STATE.FSM_STATE_ID_SPECIAL_ATTACK;
											result = true;
										}
									}
									else
									{
										nNextStateID = FSM_STATE.FSM_STATE_ID_DEFENSE;
										result = true;
									}
								}
								else
								{
									nNextStateID = FSM_STATE.FSM_STATE_ID_BACK_MOVE;
									result = true;
								}
							}
							else
							{
								nNextStateID = FSM_STATE.FSM_STATE_ID_HIDE;
								result = true;
							}
						}
						else
						{
							nNextStateID = FSM_STATE.FSM_STATE_ID_CLIMB;
							result = true;
						}
					}
					else
					{
						nNextStateID = FSM_STATE.FSM_STATE_ID_MOVE;
						result = true;
					}
				}
				else
				{
					nNextStateID = FSM_STATE.FSM_STATE_ID_DIE;
					result = true;
				}
			}
			else
			{
				nNextStateID = FSM_STATE.FSM_STATE_ID_HIT;
				result = true;
			}
			break;
		}
		// Any accepted transition, even a re-entry into ATTACK, hides an effect still held so it
		// does not outlast the swing.
		if (result && this.attackEffect != null)
		{
			this.attackEffect.HideObject();
		}
		return result;
	}
	
}
