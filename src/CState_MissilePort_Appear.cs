/*
 * In the appear state, a missile port plays its transform animation once. The step waits at
 * UPDATE2, whose hook is empty, so the animation's end event is what moves it to END. OnEnd then
 * queues an attack or defense message if the port can attack, and an idle message if it cannot.
 * Transition accepts most inputs.
 */
using UnityEngine;

public class CState_MissilePort_Appear : CState_MissilePort_Base {
	public override void OnEnd ()
	{
		// Normal and Heal ports send the attack input and Defense ports send the defense input,
		// both timed by attackSpeed; other attack types send nothing here.
		if(ownerFSM.ownerObject.AvailableAttack()) {
			switch(ownerMissilePort.attackType) {
			case UnitData.AttackType.Nomal:
			case UnitData.AttackType.Heal:
				CFSM.SendFSMMessage(ownerFSM.ownerObject, FSM_INPUT.FSM_INPUT_ID_ATTACK, ownerMissilePort.attackSpeed, null);
				break;
			case UnitData.AttackType.Defense:
				CFSM.SendFSMMessage(ownerFSM.ownerObject, FSM_INPUT.FSM_INPUT_ID_DEFENSE, ownerMissilePort.attackSpeed, null);
				break;
			}
		} else {
			CFSM.SendFSMMessage(ownerFSM.ownerObject, FSM_INPUT.FSM_INPUT_ID_IDLE, 0f, null);
		}
	}
	
	public override void OnEnter ()
	{
		m_stateTimer = 0f;
		m_stateTime = ownerFSM.ownerObject.currFSMMsg.m_stateTotalTime;
		modelAnimationManager.CrossFadeAuto(StringList.TRANSFORM, false, 1f);
		// The callback clears itself before ending the state, so it fires once. It uses
		// SetStateStep, which does not mirror the step onto the owner object.
		modelAnimationManager.EndEventTrigger = delegate() {
			modelAnimationManager.EndEventTrigger = null;
			SetStateStep(STATE_STEP.STATE_STEP_END);
		};
		stateStepID = STATE_STEP.STATE_STEP_UPDATE2;
	}
	
	public override void OnUpdate ()
	{
		m_stateTimer += Time.deltaTime;
		if(m_stateTimer > m_stateTime) {
			stateStepID = STATE_STEP.STATE_STEP_END;
		}
	}
	
	public override void SetStateID ()
	{
		stateID = FSM_STATE.FSM_STATE_ID_APPEAR;
	}
	
	public override bool Transition (CFSMMsg FSMMsg, out FSM_STATE nNextStateID)
	{
		// The default only matters when true is returned, and each true case assigns its own
		// state.
		nNextStateID = FSM_STATE.FSM_STATE_ID_ATTACK;
		FSM_INPUT nInputID = FSMMsg.m_nInputID;
		switch (nInputID) {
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
		}
		return false;
	}
}
