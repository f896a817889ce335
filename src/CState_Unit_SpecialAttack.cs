/*
 * Runs a unit's special attack or special heal from a single animation. On entry it switches to
 * weapon slot 1 and plays the special clip, falling back to the plain attack or heal clip. It
 * spawns the configured effect, plays sound and voice, and attaches event callbacks to the
 * sub-model when there is one, else to the main model. THROW, HIT and SHOW events throw the weapon
 * or apply SpecialHit, and the animation-end event clears the callbacks and ends the step.
 * Non-throw weapons hit once during entry. OnEnd hands any remaining time to idle, and Transition
 * hides a still-running effect when it leaves.
 */
using UnityEngine;
public class CState_Unit_SpecialAttack : CState_Unit_Base
{
	/// <summary>
	/// Holds the effect spawned in OnEnter until its completion callback sets this back to null.
	/// Transition hides it only while it is still set.
	/// </summary>
	private EffectObject attackEffect;

	/// <summary>
	/// Reused on every entry; only x, y and the adjusted z of the latest source position matter.
	/// </summary>
	private Vector3 effectPosition = Vector3.zero;

	public CState_Unit_SpecialAttack() : base()
	{
	}

	public override void OnEnd()
	{
		// The leftover time goes to idle, floored at zero. A total of 1.5 with 0.4 elapsed gives
		// an idle of 1.1, and an elapsed time past the total gives 0.
		CFSM.SendFSMMessage(this.ownerFSM.ownerObject, FSM_INPUT.FSM_INPUT_ID_IDLE, Mathf.Max(this.m_stateTime - this.m_stateTimer, 0f), null);
	}

	public override void OnEnter()
	{
		// Slot 1 is selected first because every later GetCurrentWeapon call, including those
		// inside the event callbacks, relies on it.
		this.ownerUnit.SetCurrentWeapon(1);
		TObject targetObject = null;
		UnitData.AttackType attackType = this.ownerUnit.unitItem.GetSpecialAttackType();
		// Heals place the effect on the unit itself. Attacks place it on the unit when
		// specialBulletType is Effect_Self, else on the target.
		if (attackType != UnitData.AttackType.Heal)
		{
			if (this.modelAnimationManager.AvailableAnimtion(StringList.ATTACKSPECIAL))
			{
				this.modelAnimationManager.CrossFadeAuto(StringList.ATTACKSPECIAL, false, 1f, 0);
			}
			else
			{
				this.modelAnimationManager.CrossFadeAuto(StringList.ATTACK, false, 1f, 0);
			}
			if (this.ownerUnit.unitItem.unitData.specialBulletType == WeaponObject.WeaponType.Effect_Self)
			{
				this.effectPosition = this.ownerUnit.cachedTransform.position;
				this.effectPosition.z = this.effectPosition.z - 100f;
			}
			else
			{
				// This branch requires ownerUnit.targetObject to be set when the state is entered.
				this.effectPosition = this.ownerUnit.targetObject.cachedTransform.position;
				this.effectPosition.z = this.effectPosition.z - 100f;
			}
		}
		else
		{
			if (this.modelAnimationManager.AvailableAnimtion(StringList.HEALSPECIAL))
			{
				this.modelAnimationManager.CrossFadeAuto(StringList.HEALSPECIAL, false, 1f, 0);
			}
			else
			{
				this.modelAnimationManager.CrossFadeAuto(StringList.HEAL, false, 1f, 0);
			}
			this.effectPosition = this.ownerUnit.cachedTransform.position;
			this.effectPosition.z = this.effectPosition.z - 100f;
		}
		// The completion callback clears the field, so Transition never hides an effect that has
		// already finished.
		this.attackEffect = EffectObjectPool.Instance.ShowObject(this.ownerUnit.unitItem.unitData.specialAttackEffect, this.effectPosition, this.ownerUnit, true, delegate
		{
			this.attackEffect = null;
		});
		// outofindex marks an unset sound; sound and voice are each played only when configured.
		if (this.ownerUnit.unitItem.unitData.specialAttackSound != SoundManager.characterSoundName.outofindex)
		{
			SoundManager.instance.PlaySound(SoundManager.SoundType.character, this.ownerUnit.unitItem.unitData.specialAttackSound.ToString(), false);
		}
		if (this.ownerUnit.unitItem.unitData.specialAttackVoice != SoundManager.characterSoundName.outofindex)
		{
			SoundManager.instance.PlaySound(SoundManager.SoundType.character, this.ownerUnit.unitItem.unitData.specialAttackVoice.ToString(), false);
		}
		// Summoned units restart their life check when the special attack starts.
		if (this.ownerUnit.unitItem.GetUnitType() == UnitData.UnitType.Summon)
		{
			((SummonUnitObject)this.ownerUnit).StartLifeCheck();
		}
		// When a sub-model exists, only its events drive the attack and the main model gets no
		// callbacks. Its handler has no SHOW branch.
		if (this.subModelAnimationManager)
		{
			attackType = this.ownerUnit.unitItem.GetSpecialAttackType();
			if (attackType != UnitData.AttackType.Heal)
			{
				if (this.subModelAnimationManager.AvailableAnimtion(StringList.ATTACKSPECIAL))
				{
					this.subModelAnimationManager.CrossFadeAuto(StringList.ATTACKSPECIAL, false, 1f, 0);
				}
				else
				{
					this.subModelAnimationManager.CrossFadeAuto(StringList.ATTACK, false, 1f, 0);
				}
			}
			else
			{
				if (this.subModelAnimationManager.AvailableAnimtion(StringList.HEALSPECIAL))
				{
					this.subModelAnimationManager.CrossFadeAuto(StringList.HEALSPECIAL, false, 1f, 0);
				}
				else
				{
					this.subModelAnimationManager.CrossFadeAuto(StringList.HEAL, false, 1f, 0);
				}
			}
			// targetObject is a captured local shared by both handlers and the direct-hit block
			// below, so each use reassigns it first.
			this.subModelAnimationManager.EventTrigger = delegate(string eventName, int param)
			{
				if (eventName == StringList.THROW)
				{
					if (this.ownerUnit.unitItem.unitData.specialThrowSound != SoundManager.characterSoundName.outofindex)
					{
						SoundManager.instance.PlaySound(SoundManager.SoundType.character, this.ownerUnit.unitItem.unitData.specialThrowSound.ToString(), false);
					}
					if (this.ownerUnit.unitItem.GetSpecialAttackType() != UnitData.AttackType.Heal)
					{
						// Attack throws need a throw weapon and AvailableAttack. Heal throws skip
						// the AvailableAttack check.
						if (this.ownerUnit.GetCurrentWeapon() != null && this.ownerUnit.GetCurrentWeapon().weaponType == WeaponObject.WeaponType.Throw && this.ownerUnit.AvailableAttack())
						{
							this.ownerUnit.GetCurrentWeapon().ThrowWeapon(this.ownerUnit.targetObject);
						}
					}
					else if (this.ownerUnit.GetCurrentWeapon() != null && this.ownerUnit.GetCurrentWeapon().weaponType == WeaponObject.WeaponType.Throw)
					{
						// A heal falls back to the unit itself when no recovery target lies within
						// specialAttackRange, so it never aims at null.
						targetObject = this.ownerUnit.GetRecoveryTarget(this.ownerUnit.unitObjData.specialAttackRange);
						if (targetObject == null)
						{
							targetObject = this.ownerUnit;
						}
						this.ownerUnit.GetCurrentWeapon().ThrowWeapon(targetObject);
					}
				}
				else if (eventName == StringList.HIT)
				{
					// Damage on the HIT event is applied only if the unit can still attack at that
					// moment. Heals always land, on the recovery target or on the unit itself.
					if (this.ownerUnit.unitItem.GetSpecialAttackType() != UnitData.AttackType.Heal)
					{
						if (this.ownerUnit.AvailableAttack())
						{
							this.ownerUnit.SpecialHit(param);
						}
					}
					else
					{
						targetObject = this.ownerUnit.GetRecoveryTarget(this.ownerUnit.unitObjData.specialAttackRange);
						if (targetObject == null)
						{
							targetObject = this.ownerUnit;
						}
						this.ownerUnit.SpecialHit(targetObject, param);
					}
				}
			};
			// Both callbacks are cleared before the step ends, so they cannot fire again during
			// later states that use the same animation manager.
			this.subModelAnimationManager.EndEventTrigger = delegate
			{
				this.subModelAnimationManager.EventTrigger = null;
				this.subModelAnimationManager.EndEventTrigger = null;
				this.SetStateStep(STATE_STEP.STATE_STEP_END);
			};
		}
		else
		{
			// Same THROW and HIT handling as the sub-model version, plus SHOW, which reveals a
			// throw weapon aimed at the same target rules.
			this.modelAnimationManager.EventTrigger = delegate(string eventName, int param)
			{
				if (eventName == StringList.THROW)
				{
					if (this.ownerUnit.unitItem.unitData.specialThrowSound != SoundManager.characterSoundName.outofindex)
					{
						SoundManager.instance.PlaySound(SoundManager.SoundType.character, this.ownerUnit.unitItem.unitData.specialThrowSound.ToString(), false);
					}
					if (this.ownerUnit.unitItem.GetSpecialAttackType() != UnitData.AttackType.Heal)
					{
						if (this.ownerUnit.GetCurrentWeapon() != null && this.ownerUnit.GetCurrentWeapon().weaponType == WeaponObject.WeaponType.Throw && this.ownerUnit.AvailableAttack())
						{
							this.ownerUnit.GetCurrentWeapon().ThrowWeapon(this.ownerUnit.targetObject);
						}
					}
					else if (this.ownerUnit.GetCurrentWeapon() != null && this.ownerUnit.GetCurrentWeapon().weaponType == WeaponObject.WeaponType.Throw)
					{
						targetObject = this.ownerUnit.GetRecoveryTarget(this.ownerUnit.unitObjData.specialAttackRange);
						if (targetObject == null)
						{
							targetObject = this.ownerUnit;
						}
						this.ownerUnit.GetCurrentWeapon().ThrowWeapon(targetObject);
					}
				}
				else if (eventName == StringList.HIT)
				{
					if (this.ownerUnit.unitItem.GetSpecialAttackType() != UnitData.AttackType.Heal)
					{
						if (this.ownerUnit.AvailableAttack())
						{
							this.ownerUnit.SpecialHit(param);
						}
					}
					else
					{
						targetObject = this.ownerUnit.GetRecoveryTarget(this.ownerUnit.unitObjData.specialAttackRange);
						if (targetObject == null)
						{
							targetObject = this.ownerUnit;
						}
						this.ownerUnit.SpecialHit(targetObject, param);
					}
				}
				else if (eventName == StringList.SHOW && this.ownerUnit.GetCurrentWeapon() != null && this.ownerUnit.GetCurrentWeapon().weaponType == WeaponObject.WeaponType.Throw)
				{
					// An attack shows the weapon only while AvailableAttack holds; a heal aims at
					// the recovery target or the unit itself.
					if (this.ownerUnit.unitItem.GetSpecialAttackType() != UnitData.AttackType.Heal)
					{
						if (this.ownerUnit.AvailableAttack())
						{
							this.ownerUnit.GetCurrentWeapon().ShowWeapon(this.ownerUnit.targetObject);
						}
					}
					else
					{
						targetObject = this.ownerUnit.GetRecoveryTarget(this.ownerUnit.unitObjData.specialAttackRange);
						if (targetObject == null)
						{
							targetObject = this.ownerUnit;
						}
						this.ownerUnit.GetCurrentWeapon().ShowWeapon(targetObject);
					}
				}
			};
			// The end callback is attached to the main model here, so the main clip's end closes
			// the state.
			this.modelAnimationManager.EndEventTrigger = delegate
			{
				this.modelAnimationManager.EventTrigger = null;
				this.modelAnimationManager.EndEventTrigger = null;
				this.SetStateStep(STATE_STEP.STATE_STEP_END);
			};
		}
		// Non-throw weapons deliver their hit once, right at entry, without waiting for an
		// animation event.
		if (this.ownerUnit.GetCurrentWeapon() != null && this.ownerUnit.GetCurrentWeapon().weaponType != WeaponObject.WeaponType.Throw)
		{
			if (this.ownerUnit.unitItem.GetSpecialAttackType() != UnitData.AttackType.Heal)
			{
				// An attack hits ownerUnit.targetObject, which must be set; the heal path below
				// always produces a non-null target.
				targetObject = this.ownerUnit.targetObject;
			}
			else
			{
				targetObject = this.ownerUnit.GetRecoveryTarget(this.ownerUnit.unitObjData.specialAttackRange);
				if (targetObject == null)
				{
					targetObject = this.ownerUnit;
				}
			}
			Vector3 hitPosition = targetObject.cachedTransform.position;
			// Effect hits stop at attack range past the unit's front edge: a player unit at rightXPos
			// 10 with range 5 hits no farther than x 15; an enemy is clamped on the left side.
			if (this.ownerUnit.GetCurrentWeapon().weaponType == WeaponObject.WeaponType.Effect)
			{
				if (this.ownerUnit.currentCamp == TObject.CampType.Player)
				{
					hitPosition.x = Mathf.Min(this.ownerUnit.rightXPos + this.ownerUnit.unitObjData.attackRange, hitPosition.x);
				}
				else
				{
					hitPosition.x = Mathf.Max(this.ownerUnit.leftXPos - this.ownerUnit.unitObjData.attackRange, hitPosition.x);
				}
			}
			else
			{
				// Non-Effect weapons hit at the weapon's own position rather than the target's.
				hitPosition = this.ownerUnit.GetCurrentWeapon().cachedTransform.position;
			}
			this.ownerUnit.GetCurrentWeapon().HitWeapon(targetObject, hitPosition);
		}
		this.m_stateTimer = 0f;
		// The message's total time is kept so OnEnd can pass on whatever is left of it.
		this.m_stateTime = this.ownerUnit.currFSMMsg.m_stateTotalTime;
		// Super armor lasts as long as the main model's current clip, even when the sub-model
		// drives the events.
		this.ownerUnit.StartSuperArmor(this.modelAnimationManager.currentTrack.endTime);
		this.stateStepID = STATE_STEP.STATE_STEP_UPDATE;
	}

	public override void OnUpdate()
	{
	}

	public override void SetStateID()
	{
		this.stateID = FSM_STATE.FSM_STATE_ID_SPECIAL_ATTACK;
	}

	public override bool Transition(CFSMMsg FSMMsg, out FSM_STATE nNextStateID)
	{
		// The out value must be set on every path; it is read only when result is true.
		nNextStateID = FSM_STATE.FSM_STATE_ID_ATTACK;
		FSM_INPUT nInputID = FSMMsg.m_nInputID;
		bool result = false;
		switch (nInputID)
		{
		case FSM_INPUT.FSM_INPUT_ID_IDLE:
			nNextStateID = FSM_STATE.FSM_STATE_ID_IDLE;
			result = true;
			break;
		case FSM_INPUT.FSM_INPUT_ID_ATTACK:
			nNextStateID = FSM_STATE.FSM_STATE_ID_ATTACK;
			result = true;
			break;
		case FSM_INPUT.FSM_INPUT_ID_MOVE:
			nNextStateID = FSM_STATE.FSM_STATE_ID_MOVE;
			result = true;
			break;
		case FSM_INPUT.FSM_INPUT_ID_DIE:
			nNextStateID = FSM_STATE.FSM_STATE_ID_DIE;
			result = true;
			break;
		case FSM_INPUT.FSM_INPUT_ID_CLIMB_TOWER:
			nNextStateID = FSM_STATE.FSM_STATE_ID_CLIMB;
			result = true;
			break;
		// A living unit cannot be interrupted by a hit during a special attack; HIT is accepted
		// only once the unit is dead.
		case FSM_INPUT.FSM_INPUT_ID_HIT:
			if (this.ownerUnit.isLive)
			{
				return false;
			}
			nNextStateID = FSM_STATE.FSM_STATE_ID_HIT;
			result = true;
			break;
		case FSM_INPUT.FSM_INPUT_ID_HIDE:
			nNextStateID = FSM_STATE.FSM_STATE_ID_HIDE;
			result = true;
			break;
		case FSM_INPUT.FSM_INPUT_ID_BACK_MOVE:
			nNextStateID = FSM_STATE.FSM_STATE_ID_BACK_MOVE;
			result = true;
			break;
		case FSM_INPUT.FSM_INPUT_ID_DEFENSE:
			nNextStateID = FSM_STATE.FSM_STATE_ID_DEFENSE;
			result = true;
			break;
		case FSM_INPUT.FSM_INPUT_ID_SPECIAL_ATTACK:
			nNextStateID = FSM_STATE.FSM_STATE_ID_SPECIAL_ATTACK;
			result = true;
			break;
		case FSM_INPUT.FSM_INPUT_ID_FLY:
			nNextStateID = FSM_STATE.FSM_STATE_ID_FLY;
			result = true;
			break;
		}
		// Any accepted transition hides an effect that has not finished yet. Rejected inputs leave
		// it running.
		if (result && this.attackEffect != null)
		{
			this.attackEffect.HideObject();
		}
		return result;
	}
}
