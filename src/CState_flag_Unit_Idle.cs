using UnityEngine;
/// <summary>
/// A flag man waits here for the message's time and until there is a tower ahead to take; then it
/// climbs that tower if it already stands at it, or walks to it.
/// </summary>
public class CState_flag_Unit_Idle : CState_Unit_Base
{
	public CState_flag_Unit_Idle() : base()
	{
	}

	public override void OnEnd()
	{
		if (this.ownerUnit.AvailableClimbTower())
		{
			CFSM.SendFSMMessage(this.ownerFSM.ownerObject, FSM_INPUT.FSM_INPUT_ID_CLIMB_TOWER, 0f, null);
		}
		else
		{
			CFSM.SendFSMMessage(this.ownerFSM.ownerObject, FSM_INPUT.FSM_INPUT_ID_MOVE, 0f, null);
		}
	}

	public override void OnEnter()
	{
		this.m_stateTimer = 0f;
		this.m_stateTime = this.ownerFSM.ownerObject.currFSMMsg.m_stateTotalTime;
		this.modelAnimationManager.CrossFadeAuto(StringList.IDLE, true, 1f, 0);
		if (this.subModelAnimationManager)
		{
			this.subModelAnimationManager.CrossFadeAuto(StringList.IDLE, true, 1f, 0);
		}
		this.stateStepID = STATE_STEP.STATE_STEP_UPDATE;
	}

	public override void OnUpdate()
	{
		this.m_stateTimer += Time.deltaTime;
		// With no tower left to take, the flag man keeps idling where it is.
		if (this.m_stateTimer > this.m_stateTime && this.ownerUnit.GetTargetTower())
		{
			this.stateStepID = STATE_STEP.STATE_STEP_END;
		}
	}

	public override void SetStateID()
	{
		this.stateID = FSM_STATE.FSM_STATE_ID_IDLE;
	}

	public override bool Transition(CFSMMsg FSMMsg, out FSM_STATE nNextStateID)
	{
		nNextStateID = FSM_STATE.FSM_STATE_ID_ATTACK;
		FSM_INPUT nInputID = FSMMsg.m_nInputID;
		switch (nInputID)
		{
		case FSM_INPUT.FSM_INPUT_ID_MOVE:
			nNextStateID = FSM_STATE.FSM_STATE_ID_MOVE;
			return true;
		case FSM_INPUT.FSM_INPUT_ID_CLIMB_TOWER:
			nNextStateID = FSM_STATE.FSM_STATE_ID_CLIMB;
			return true;
		case FSM_INPUT.FSM_INPUT_ID_HIT:
			nNextStateID = FSM_STATE.FSM_STATE_ID_HIT;
			return true;
		case FSM_INPUT.FSM_INPUT_ID_DIE:
			nNextStateID = FSM_STATE.FSM_STATE_ID_DIE;
			return true;
		case FSM_INPUT.FSM_INPUT_ID_HIDE:
			nNextStateID = FSM_STATE.FSM_STATE_ID_HIDE;
			return true;
		case FSM_INPUT.FSM_INPUT_ID_FLY:
			nNextStateID = FSM_STATE.FSM_STATE_ID_FLY;
			return true;
		default:
			return false;
		}
	}
}
