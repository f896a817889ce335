/// <summary>
/// In the idle state, a tower loops the idle animation for a Player or Enemy camp and the neutral
/// animation otherwise, counting time toward the total from the entering message. Once that time
/// has passed and the tower can attack, OnEnd sends an attack message timed by the rider's
/// attackSpeed. OnEnd reads the rider directly, so a rider must exist whenever AvailableAttack
/// holds; otherwise idle is sent again with zero time. Attack, idle, climb, hide and team change
/// inputs are accepted.
/// </summary>
public class CState_Tower_Idle : CState_Tower_Base {
	public override void OnEnd ()
	{
		if(ownerFSM.ownerObject.AvailableAttack()) {
			CFSM.SendFSMMessage(ownerFSM.ownerObject, FSM_INPUT.FSM_INPUT_ID_ATTACK, ownerTower.rider.unitObjData.attackSpeed);
		} else {
			CFSM.SendFSMMessage(ownerFSM.ownerObject, FSM_INPUT.FSM_INPUT_ID_IDLE, 0f);
		}
	}
	
	public override void OnEnter ()
	{
		m_stateTimer = 0f;
		m_stateTime = ownerFSM.ownerObject.currFSMMsg.m_stateTotalTime;
		string animationName = "neutral";
		switch(ownerTower.currentCamp) {
		case TObject.CampType.Player:
		case TObject.CampType.Enemy:
			animationName = "idle";
			break;
		}
		spineAnimationManager.CrossFadeAuto(animationName, true, 1f);
		stateStepID = STATE_STEP.STATE_STEP_UPDATE;
	}
	
	public override void OnUpdate ()
	{
		m_stateTimer += UnityEngine.Time.deltaTime;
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
		switch(nInputID){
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
