/*
 * In the idle state, a missile port loops its idle animation. It waits until the time from the
 * entering message has passed and the port can attack. Then OnEnd sends an attack message timed by
 * attackSpeed. Attack, idle, climb, hide and team change inputs are accepted.
 */
using UnityEngine;

public class CState_MissilePort_Idle : CState_MissilePort_Base {
	public override void OnEnd ()
	{
		if(ownerFSM.ownerObject.AvailableAttack()) {
			CFSM.SendFSMMessage(ownerFSM.ownerObject, FSM_INPUT.FSM_INPUT_ID_ATTACK, ownerMissilePort.attackSpeed);
		} else {
			CFSM.SendFSMMessage(ownerFSM.ownerObject, FSM_INPUT.FSM_INPUT_ID_IDLE, 0f);
		}
	}
	
	public override void OnEnter ()
	{
		m_stateTimer = 0f;
		m_stateTime = ownerFSM.ownerObject.currFSMMsg.m_stateTotalTime;
		modelAnimationManager.CrossFadeAuto(StringList.IDLE, true, 1f);
		stateStepID = STATE_STEP.STATE_STEP_UPDATE;
	}
	
	public override void OnUpdate ()
	{
		m_stateTimer += Time.deltaTime;
		// Both conditions must hold: with m_stateTime 0.5, the port stays idle past 0.5 s for as
		// long as AvailableAttack is false.
		if(m_stateTimer > m_stateTime && ownerFSM.ownerObject.AvailableAttack()) {
			stateStepID = STATE_STEP.STATE_STEP_END;
		}
	}
	
	public override void SetStateID ()
	{
		stateID = FSM_STATE.FSM_STATE_ID_IDLE;
	}
	
	public override bool Transition (CFSMMsg FSMMsg, out FSM_STATE nNextStateID)
	{
		nNextStateID = FSM_STATE.FSM_STATE_ID_ATTACK;
		FSM_INPUT nInputID = FSMMsg.m_nInputID;
		switch (nInputID) {
		case FSM_INPUT.FSM_INPUT_ID_ATTACK:
			nNextStateID = FSM_STATE.FSM_STATE_ID_ATTACK;
			return true;
		case FSM_INPUT.FSM_INPUT_ID_IDLE:
			nNextStateID = FSM_STATE.FSM_STATE_ID_IDLE;
			return true;
		case FSM_INPUT.FSM_INPUT_ID_CLIMB_TOWER:
			nNextStateID = FSM_STATE.FSM_STATE_ID_CLIMB;
			return true;
		case FSM_INPUT.FSM_INPUT_ID_HIDE:
			nNextStateID = FSM_STATE.FSM_STATE_ID_HIDE;
			return true;
		case FSM_INPUT.FSM_INPUT_ID_CHANGE_TEAM:
			nNextStateID = FSM_STATE.FSM_STATE_ID_CHANGE;
			return true;
		}
		return false;
	}
}
