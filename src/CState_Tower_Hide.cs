/*
 * In the hide state, a tower does nothing at any step and waits for an appear input, which leads
 * to the idle state rather than to an appear state. Every other input is refused.
 */
using UnityEngine;

public class CState_Tower_Hide : CState_Tower_Base {
	public override void OnEnd ()
	{
	}
	
	public override void OnEnter ()
	{
		stateStepID = STATE_STEP.STATE_STEP_UPDATE;
	}
	
	public override void OnUpdate ()
	{
	}
	
	public override void SetStateID ()
	{
		stateID = FSM_STATE.FSM_STATE_ID_HIDE;
	}
	
	public override bool Transition (CFSMMsg FSMMsg, out FSM_STATE nNextStateID)
	{
		nNextStateID = FSM_STATE.FSM_STATE_ID_ATTACK;
		FSM_INPUT nInputID = FSMMsg.m_nInputID;
		switch(nInputID){
		case FSM_INPUT.FSM_INPUT_ID_APPEAR:
			nNextStateID = FSM_STATE.FSM_STATE_ID_IDLE;
			return true;
		}
		return false;
	}
}
