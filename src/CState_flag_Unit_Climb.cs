using UnityEngine;
/// <summary>
/// A flag man rides its tower's lift: the tower takes it as rider (or, held by the other side, is
/// emptied), the man leaves the field for the ride and is hidden when the lift is up.
/// </summary>
public class CState_flag_Unit_Climb : CState_Unit_Base
{
	public CState_flag_Unit_Climb() : base()
	{
	}

	public override void OnEnd()
	{
		CFSM.SendFSMMessage(this.ownerFSM.ownerObject, FSM_INPUT.FSM_INPUT_ID_HIDE, 0f, null);
	}

	public override void OnEnter()
	{
		TowerObject tower = this.ownerUnit.targetTower;
		tower.ShowLift(this.ownerUnit);
		// The lift carries the man, so his own model is taken off.
		this.ownerUnit.HideModel();
		this.m_stateTimer = 0f;
		// The ride lasts as long as the lift animation that ShowLift has just started.
		this.m_stateTime = tower.liftAnimation.currentTrack.endTime;
		this.stateStepID = STATE_STEP.STATE_STEP_UPDATE;
	}

	public override void OnUpdate()
	{
		this.m_stateTimer += Time.deltaTime;
		if (this.m_stateTimer > this.m_stateTime)
		{
			this.stateStepID = STATE_STEP.STATE_STEP_END;
		}
	}

	public override void SetStateID()
	{
		this.stateID = FSM_STATE.FSM_STATE_ID_CLIMB;
	}

	/// <summary>
	/// Only HIDE ends the ride, and IDLE when the unit is spawned again; damage is ignored while
	/// climbing, so nothing else comes.
	/// </summary>
	public override bool Transition(CFSMMsg FSMMsg, out FSM_STATE nNextStateID)
	{
		nNextStateID = FSM_STATE.FSM_STATE_ID_ATTACK;
		FSM_INPUT nInputID = FSMMsg.m_nInputID;
		switch (nInputID)
		{
		case FSM_INPUT.FSM_INPUT_ID_HIDE:
			nNextStateID = FSM_STATE.FSM_STATE_ID_HIDE;
			return true;
		case FSM_INPUT.FSM_INPUT_ID_IDLE:
			nNextStateID = FSM_STATE.FSM_STATE_ID_IDLE;
			return true;
		default:
			return false;
		}
	}
}
