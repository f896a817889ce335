/*
 * Takes the unit out of play through ObjectManager as soon as it enters, then does nothing per
 * frame. Only an APPEAR or IDLE input can move it into another state.
 */
using UnityEngine;
public class CState_Unit_Hide : CState_Unit_Base
{
	public CState_Unit_Hide() : base()
	{
	}

	public override void OnEnd()
	{
	}

	public override void OnEnter()
	{
		ObjectManager.Instance.DeactiveUnit(this.ownerUnit);
		this.stateStepID = STATE_STEP.STATE_STEP_UPDATE;
	}

	public override void OnUpdate()
	{
	}

	public override void SetStateID()
	{
		this.stateID = FSM_STATE.FSM_STATE_ID_HIDE;
	}

	public override bool Transition(CFSMMsg FSMMsg, out FSM_STATE nNextStateID)
	{
		nNextStateID = FSM_STATE.FSM_STATE_ID_ATTACK;
		FSM_INPUT nInputID = FSMMsg.m_nInputID;
		if (nInputID == FSM_INPUT.FSM_INPUT_ID_APPEAR)
		{
			nNextStateID = FSM_STATE.FSM_STATE_ID_APPEAR;
			return true;
		}
		if (nInputID != FSM_INPUT.FSM_INPUT_ID_IDLE)
		{
			return false;
		}
		nNextStateID = FSM_STATE.FSM_STATE_ID_IDLE;
		return true;
	}
}
