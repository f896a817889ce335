using UnityEngine;
/// <summary>
/// A flag man walks to its target tower and climbs it on arrival. If the tower cannot take it then
/// (its lift is busy), it goes on to the next tower ahead; with none left it idles.
/// </summary>
public class CState_flag_Unit_Walk : CState_Unit_Base
{
	public CState_flag_Unit_Walk() : base()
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
			CFSM.SendFSMMessage(this.ownerFSM.ownerObject, FSM_INPUT.FSM_INPUT_ID_IDLE, 0f, null);
		}
	}

	public override void OnEnter()
	{
		// slowSpeed is used as the animation speed so the walk cycle follows slowdowns.
		this.modelAnimationManager.CrossFadeAuto(StringList.WALK, true, this.ownerUnit.slowSpeed, 0);
		if (this.subModelAnimationManager)
		{
			this.subModelAnimationManager.CrossFadeAuto(StringList.WALK, true, this.ownerUnit.slowSpeed, 0);
		}
		this.stateStepID = STATE_STEP.STATE_STEP_UPDATE;
	}

	public override void OnUpdate()
	{
		// The arrival is checked against the tower picked before, and the pick is renewed after,
		// so a tower passed without climbing gives way to the next one.
		if (this.ownerUnit.AvailableClimbTower() || !this.ownerUnit.GetTargetTower())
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
		nNextStateID = FSM_STATE.FSM_STATE_ID_ATTACK;
		FSM_INPUT nInputID = FSMMsg.m_nInputID;
		switch (nInputID)
		{
		case FSM_INPUT.FSM_INPUT_ID_IDLE:
			nNextStateID = FSM_STATE.FSM_STATE_ID_IDLE;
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
