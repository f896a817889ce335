/// <summary>
/// Holds a unit in a defensive pose for the time carried by its entering message. OnEnter shows the
/// summon defence effect, loops DEFENSE, grants super armor for that whole time and starts a
/// summon's life check. OnUpdate ends the state once the time has passed or the owner can no longer
/// attack. OnEnd hides the effect and sends MOVE for summons or IDLE for other units, passing on
/// any unused time.
/// </summary>
public class CState_Unit_Defense : CState_Unit_Base
{
	public CState_Unit_Defense() : base()
	{
	}
	public override void OnEnd()
	{
		// The effect depends on the object's class, while the choice between MOVE and IDLE below
		// depends on the item's unit type.
		if (this.ownerUnit is SummonUnitObject)
		{
			((SummonUnitObject)this.ownerUnit).HideDefenceEffect();
		}
		if (this.ownerUnit.unitItem.GetUnitType() == UnitData.UnitType.Summon)
		{
			// Sends the unused time floored at zero: a time of 2 that ended early at 1.5 passes
			// 0.5.
			CFSM.SendFSMMessage(this.ownerFSM.ownerObject, FSM_INPUT.FSM_INPUT_ID_MOVE, UnityEngine.Mathf.Max(this.m_stateTime - this.m_stateTimer, 0f), null);
		}
		else
		{
			CFSM.SendFSMMessage(this.ownerFSM.ownerObject, FSM_INPUT.FSM_INPUT_ID_IDLE, UnityEngine.Mathf.Max(this.m_stateTime - this.m_stateTimer, 0f), null);
		}
	}
	public override void OnEnter()
	{
		if (this.ownerUnit is SummonUnitObject)
		{
			((SummonUnitObject)this.ownerUnit).ShowDefenceEffect();
		}
		this.modelAnimationManager.CrossFadeAuto(StringList.DEFENSE, true, 1f, 0);
		if (this.subModelAnimationManager)
		{
			this.subModelAnimationManager.CrossFadeAuto(StringList.DEFENSE, true, 1f, 0);
		}
		this.m_stateTimer = 0f;
		this.m_stateTime = this.ownerUnit.currFSMMsg.m_stateTotalTime;
		// The armor lasts exactly m_stateTime from entry, so it covers the whole defense when the
		// defense runs to its end.
		this.ownerUnit.StartSuperArmor(this.m_stateTime);
		if (this.ownerUnit.unitItem.GetUnitType() == UnitData.UnitType.Summon)
		{
			((SummonUnitObject)this.ownerUnit).StartLifeCheck();
		}
		this.stateStepID = STATE_STEP.STATE_STEP_UPDATE;
	}
	public override void OnUpdate()
	{
		this.m_stateTimer += UnityEngine.Time.deltaTime;
		// Ends early as soon as AvailableAttack turns false. Otherwise, with a time of 2, the
		// state ends on the first frame past 2 s.
		if (this.m_stateTimer <= this.m_stateTime && this.ownerFSM.ownerObject.AvailableAttack())
		{
			return;
		}
		this.stateStepID = STATE_STEP.STATE_STEP_END;
	}
	public override void SetStateID()
	{
		this.stateID = FSM_STATE.FSM_STATE_ID_DEFENSE;
	}
	public override bool Transition(CFSMMsg FSMMsg, out FSM_STATE nNextStateID)
	{
		// Eleven inputs are accepted, including DEFENSE itself, which re-enters this state.
		// Unlisted inputs return false, leaving the placeholder ATTACK.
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
		case FSM_INPUT.FSM_INPUT_ID_ATTACK:
			nNextStateID = FSM_STATE.FSM_STATE_ID_ATTACK;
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
		case FSM_INPUT.FSM_INPUT_ID_HIT:
			nNextStateID = FSM_STATE.FSM_STATE_ID_HIT;
			return true;
		case FSM_INPUT.FSM_INPUT_ID_HIDE:
			nNextStateID = FSM_STATE.FSM_STATE_ID_HIDE;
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
		}
		return false;
	}
	
}
