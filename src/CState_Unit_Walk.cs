/*
 * Walk state of a unit's state machine. OnEnter starts the walk animation. Each OnUpdate moves the
 * unit until it can attack or can climb a tower, and then ends the state. OnEnd sends the unit a
 * climb message when a tower can be climbed, or an idle message otherwise. Transition maps each
 * incoming message to the next state.
 */
using UnityEngine;
/// <summary>
/// Walks the unit toward the other side until something comes into attack range, then hands over to
/// idle, which picks the attack once the weapon is ready.
/// </summary>
public class CState_Unit_Walk : CState_Unit_Base
{
	public CState_Unit_Walk() : base()
	{
	}

	public override void OnEnd()
	{
		// Climbing is checked first, so a unit that could both attack and climb goes to the climb
		// state.
		if (this.ownerUnit.AvailableClimbTower())
		{
			CFSM.SendFSMMessage(this.ownerFSM.ownerObject, FSM_INPUT.FSM_INPUT_ID_CLIMB_TOWER, 0f, null);
		}
		else
		{
			// Reached also when the state ended because an attack became available; this state
			// sends idle, not attack.
			CFSM.SendFSMMessage(this.ownerFSM.ownerObject, FSM_INPUT.FSM_INPUT_ID_IDLE, 0f, null);
		}
	}

	public override void OnEnter()
	{
		this.modelAnimationManager.CrossFadeAuto(StringList.WALK, true, this.ownerUnit.slowSpeed, 0);
		if (this.subModelAnimationManager)
		{
			this.subModelAnimationManager.CrossFadeAuto(StringList.WALK, true, this.ownerUnit.slowSpeed, 0);
		}
		this.stateStepID = STATE_STEP.STATE_STEP_UPDATE;
	}

	public override void OnUpdate()
	{
		// The check comes before Move, so the unit takes no further step once it is in range.
		if (this.ownerFSM.ownerObject.AvailableAttack() || this.ownerUnit.AvailableClimbTower())
		{
			this.stateStepID = STATE_STEP.STATE_STEP_END;
			return;
		}
		this.ownerUnit.Move();
	}

	public override void SetStateID()
	{
		this.stateID = FSM_STATE.FSM_STATE_ID_MOVE;
	}

	public override bool Transition(CFSMMsg FSMMsg, out FSM_STATE nNextStateID)
	{
		// An out parameter needs a value on every path, including the false return.
		nNextStateID = FSM_STATE.FSM_STATE_ID_ATTACK;
		FSM_INPUT nInputID = FSMMsg.m_nInputID;
		switch (nInputID)
		{
		case FSM_INPUT.FSM_INPUT_ID_APPEAR:
			nNextStateID = FSM_STATE.FSM_STATE_ID_APPEAR;
			return true;
		case FSM_INPUT.FSM_INPUT_ID_IDLE:
			nNextStateID = FSM_STATE.FSM_STATE_ID_IDLE;
			return true;
		case FSM_INPUT.FSM_INPUT_ID_HIT:
			nNextStateID = FSM_STATE.FSM_STATE_ID_HIT;
			return true;
		case FSM_INPUT.FSM_INPUT_ID_ATTACK:
			nNextStateID = FSM_STATE.FSM_STATE_ID_ATTACK;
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
		case FSM_INPUT.FSM_INPUT_ID_DIE:
			nNextStateID = FSM_STATE.FSM_STATE_ID_DIE;
			return true;
		case FSM_INPUT.FSM_INPUT_ID_CLIMB_TOWER:
			nNextStateID = FSM_STATE.FSM_STATE_ID_CLIMB;
			return true;
		case FSM_INPUT.FSM_INPUT_ID_HIDE:
			nNextStateID = FSM_STATE.FSM_STATE_ID_HIDE;
			return true;
		case FSM_INPUT.FSM_INPUT_ID_FLY:
			nNextStateID = FSM_STATE.FSM_STATE_ID_FLY;
			return true;
		// Any input not listed, MOVE among them, is refused, and the unit stays in this state.
		default:
			return false;
		}
	}
}
