/*
 * Plays a hit reaction and knocks the unit back for most of the clip's length. It falls back to
 * the idle clip when the model has no hit clip. The state ends from the main model's animation-end
 * callback rather than from OnUpdate. OnEnd stops the knockback and picks the next state just as
 * the fly state does. Unlike fly, it also accepts FLY, so a hit unit can be flung by a wind storm.
 */
using UnityEngine;
public class CState_Unit_Hit : CState_Unit_Base
{
	public CState_Unit_Hit() : base()
	{
	}

	public override void OnEnd()
	{
		// Knockback is stopped before any follow-up message is sent, whichever branch runs.
		this.ownerUnit.EndKnockback();
		if (this.ownerUnit.isLive)
		{
			if (this.ownerFSM.ownerObject.AvailableAttack())
			{
				if (this.ownerUnit.unitItem.unitData.unitType != UnitData.UnitType.Special)
				{
					// Non-special units resume attacking at attackSpeed; special units idle with
					// 0.6 instead.
					CFSM.SendFSMMessage(this.ownerFSM.ownerObject, FSM_INPUT.FSM_INPUT_ID_ATTACK, this.ownerUnit.unitObjData.attackSpeed, null);
				}
				else
				{
					CFSM.SendFSMMessage(this.ownerFSM.ownerObject, FSM_INPUT.FSM_INPUT_ID_IDLE, 0.6f, null);
				}
			}
			else
			{
				CFSM.SendFSMMessage(this.ownerFSM.ownerObject, FSM_INPUT.FSM_INPUT_ID_MOVE, 0f, null);
			}
			this.ownerUnit.StartSuperArmor(this.ownerUnit.unitObjData.superArmorTime);
		}
		else
		{
			// The dead path hides the model before DIE is sent.
			this.ownerUnit.HideModel();
			CFSM.SendFSMMessage(this.ownerFSM.ownerObject, FSM_INPUT.FSM_INPUT_ID_DIE, 0f, null);
		}
	}

	public override void OnEnter()
	{
		// Only bullets of non-throw weapons are hidden; a throw weapon is left as it is.
		if (this.ownerUnit.GetCurrentWeapon() != null && this.ownerUnit.GetCurrentWeapon().weaponType != WeaponObject.WeaponType.Throw)
		{
			this.ownerUnit.GetCurrentWeapon().HideBullets();
		}
		if (this.modelAnimationManager.AvailableAnimtion(StringList.HIT))
		{
			this.modelAnimationManager.CrossFadeAuto(StringList.HIT, false, 1f, 0);
			if (this.subModelAnimationManager)
			{
				this.subModelAnimationManager.CrossFadeAuto(StringList.HIT, false, 1f, 0);
			}
		}
		else
		{
			this.modelAnimationManager.CrossFadeAuto(StringList.IDLE, false, 1f, 0);
			if (this.subModelAnimationManager)
			{
				this.subModelAnimationManager.CrossFadeAuto(StringList.IDLE, false, 1f, 0);
			}
		}
		// The callback clears itself before ending the step. It fires once, and it does not stay
		// attached to the shared animation manager for later states.
		this.modelAnimationManager.EndEventTrigger = delegate
		{
			this.modelAnimationManager.EndEventTrigger = null;
			this.SetStateStep(STATE_STEP.STATE_STEP_END);
		};
		// The clip end time is read after the crossfade call. With an end time of 0.5 the
		// knockback lasts 0.45, so it finishes before the end callback closes the state.
		this.ownerUnit.Knockback(this.modelAnimationManager.currentTrack.endTime * 0.9f);
		this.stateStepID = STATE_STEP.STATE_STEP_UPDATE;
	}

	public override void OnUpdate()
	{
	}

	public override void SetStateID()
	{
		this.stateID = FSM_STATE.FSM_STATE_ID_HIT;
	}

	public override bool Transition(CFSMMsg FSMMsg, out FSM_STATE nNextStateID)
	{
		nNextStateID = FSM_STATE.FSM_STATE_ID_ATTACK;
		FSM_INPUT nInputID = FSMMsg.m_nInputID;
		switch (nInputID)
		{
		// The accepted inputs match the fly state's, plus FLY.
		case FSM_INPUT.FSM_INPUT_ID_IDLE:
			nNextStateID = FSM_STATE.FSM_STATE_ID_IDLE;
			return true;
		case FSM_INPUT.FSM_INPUT_ID_ATTACK:
			nNextStateID = FSM_STATE.FSM_STATE_ID_ATTACK;
			return true;
		case FSM_INPUT.FSM_INPUT_ID_MOVE:
			nNextStateID = FSM_STATE.FSM_STATE_ID_MOVE;
			return true;
		case FSM_INPUT.FSM_INPUT_ID_DIE:
			nNextStateID = FSM_STATE.FSM_STATE_ID_DIE;
			return true;
		case FSM_INPUT.FSM_INPUT_ID_CLIMB_TOWER:
			nNextStateID = FSM_STATE.FSM_STATE_ID_CLIMB;
			return true;
		case FSM_INPUT.FSM_INPUT_ID_HIDE:
			nNextStateID = FSM_STATE.FSM_STATE_ID_HIDE;
			return true;
		case FSM_INPUT.FSM_INPUT_ID_BACK_MOVE:
			nNextStateID = FSM_STATE.FSM_STATE_ID_BACK_MOVE;
			return true;
		case FSM_INPUT.FSM_INPUT_ID_DEFENSE:
			nNextStateID = FSM_STATE.FSM_STATE_ID_DEFENSE;
			return true;
		case FSM_INPUT.FSM_INPUT_ID_SPECIAL_ATTACK:
			nNextStateID = FSM_STATE.FSM_STATE_ID_SPECIAL_ATTACK;
			return true;
		case FSM_INPUT.FSM_INPUT_ID_FLY:
			nNextStateID = FSM_STATE.FSM_STATE_ID_FLY;
			return true;
		default:
			return false;
		}
	}
}
