/*
 * In the hide state, a missile port plays its reverse animation and the step waits at UPDATE2
 * until that animation ends. From here, only appear or idle inputs are accepted.
 */
using UnityEngine;

public class CState_MissilePort_Hide : CState_MissilePort_Base {
	/// <summary>
	/// The flag exists because OnEnd leaves the step at END, so further Update calls run OnEnd
	/// again. The flag keeps HideObject to one call per entry, and OnEnter resets it.
	/// </summary>
	private bool isHide;

	public override void OnEnd ()
	{
		if(!isHide) {
			ownerMissilePort.HideObject();
			isHide = true;
		}
	}
	
	public override void OnEnter ()
	{
		m_stateTimer = 0f;
		m_stateTime = ownerFSM.ownerObject.currFSMMsg.m_stateTotalTime;
		isHide = false;
		// The reverse animation plays as the port hides, and its end event hides the port
		// object.
		modelAnimationManager.CrossFadeAuto(StringList.REVERSE, false, 1f);
		modelAnimationManager.EndEventTrigger = delegate() {
			modelAnimationManager.EndEventTrigger = null;
			SetStateStep(STATE_STEP.STATE_STEP_END);
		};
		stateStepID = STATE_STEP.STATE_STEP_UPDATE2;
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
		switch (nInputID) {
		case FSM_INPUT.FSM_INPUT_ID_APPEAR:
			nNextStateID = FSM_STATE.FSM_STATE_ID_APPEAR;
			return true;
		case FSM_INPUT.FSM_INPUT_ID_IDLE:
			nNextStateID = FSM_STATE.FSM_STATE_ID_IDLE;
			return true;
		}
		return false;
	}
}
