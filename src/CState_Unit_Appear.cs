/// <summary>
/// Runs a unit's appear phase and then hands it to its first action. OnEnter splits on unit type.
/// Summons play the APPEAR animation once and finish from its end callback. Other units loop IDLE,
/// and OnUpdate holds them until m_stateTimer passes the time carried by the entering message and
/// the current weapon, if there is one, can attack. OnEnd then sends MOVE when the owner cannot
/// attack; otherwise it sends an attack, special attack or defense input, chosen by a random roll
/// and the attack type.
/// </summary>
public class CState_Unit_Appear : CState_Unit_Base
{
	public CState_Unit_Appear() : base()
	{
	}
	public override void OnEnd()
	{
		// The roll is made only when the owner can attack. Every attack-side message carries
		// unitObjData.attackSpeed as its time, while MOVE carries 0.
		if (this.ownerFSM.ownerObject.AvailableAttack())
		{
			// A roll of 25 against a specialAttackRate of 30 takes the special branch, and a roll
			// of 30 or more takes the normal one.
			if (global::Util.Rand(0, 99) < this.ownerUnit.objectData.specialAttackRate)
			{
				// Nomal and Heal special types both send SPECIAL_ATTACK, while a Defense special
				// type sends DEFENSE instead.
				switch (this.ownerUnit.unitItem.GetSpecialAttackType())
				{
				case UnitData.AttackType.Nomal:
				case UnitData.AttackType.Heal:
					CFSM.SendFSMMessage(this.ownerFSM.ownerObject, FSM_INPUT.FSM_INPUT_ID_SPECIAL_ATTACK, this.ownerUnit.unitObjData.attackSpeed, null);
					break;
				case UnitData.AttackType.Defense:
					CFSM.SendFSMMessage(this.ownerFSM.ownerObject, FSM_INPUT.FSM_INPUT_ID_DEFENSE, this.ownerUnit.unitObjData.attackSpeed, null);
					break;
				}
			}
			else
			{
				switch (this.ownerUnit.unitItem.GetAttackType())
				{
				case UnitData.AttackType.Nomal:
				case UnitData.AttackType.Heal:
					CFSM.SendFSMMessage(this.ownerFSM.ownerObject, FSM_INPUT.FSM_INPUT_ID_ATTACK, this.ownerUnit.unitObjData.attackSpeed, null);
					break;
				case UnitData.AttackType.Defense:
					CFSM.SendFSMMessage(this.ownerFSM.ownerObject, FSM_INPUT.FSM_INPUT_ID_DEFENSE, this.ownerUnit.unitObjData.attackSpeed, null);
					break;
				}
			}
		}
		else
		{
			CFSM.SendFSMMessage(this.ownerFSM.ownerObject, FSM_INPUT.FSM_INPUT_ID_MOVE, 0f, null);
		}
	}
	public override void OnEnter()
	{
		this.m_stateTimer = 0f;
		// Takes the time from the message that entered this state; it is both the idle wait for
		// non-summons and the zero check below.
		this.m_stateTime = this.ownerFSM.ownerObject.currFSMMsg.m_stateTotalTime;
		if (this.ownerUnit.unitItem.GetUnitType() == UnitData.UnitType.Summon)
		{
			this.modelAnimationManager.CrossFadeAuto(StringList.APPEAR, false, 1f, 0);
			if (this.subModelAnimationManager)
			{
				this.subModelAnimationManager.CrossFadeAuto(StringList.APPEAR, false, 1f, 0);
			}
			// The handler clears itself so that a later animation end on the same manager does not
			// end this state again. Heal summons show their effect before finishing.
			this.modelAnimationManager.EndEventTrigger = delegate()
			{
				if (this.ownerUnit.unitItem.GetAttackType() == UnitData.AttackType.Heal)
				{
					this.ownerUnit.ShowBacchusEffect();
				}
				this.modelAnimationManager.EndEventTrigger = null;
				base.SetStateStep(STATE_STEP.STATE_STEP_END);
			};
			// Summons get STATE_STEP_UPDATE2 rather than the timed STATE_STEP_UPDATE used below,
			// and the callback above finishes them.
			this.stateStepID = STATE_STEP.STATE_STEP_UPDATE2;
		}
		else
		{
			// With a zero time and an absent or ready weapon there is nothing to wait for. The
			// state ends at once, and OnEnd is called directly so the next input is still sent.
			if (this.m_stateTime == 0f)
			{
				if (this.ownerUnit.GetCurrentWeapon() == null || this.ownerUnit.GetCurrentWeapon().AvailableAttack())
				{
					this.stateStepID = STATE_STEP.STATE_STEP_END;
					this.OnEnd();
					return;
				}
			}
			this.modelAnimationManager.CrossFadeAuto(StringList.IDLE, true, 1f, 0);
			if (this.subModelAnimationManager)
			{
				this.subModelAnimationManager.CrossFadeAuto(StringList.IDLE, true, 1f, 0);
			}
			this.stateStepID = STATE_STEP.STATE_STEP_UPDATE;
		}
	}
	public override void OnUpdate()
	{
		this.m_stateTimer += UnityEngine.Time.deltaTime;
		// The wait runs strictly past m_stateTime: with a time of 0.5, a timer of exactly 0.5
		// still returns.
		if (this.m_stateTimer <= this.m_stateTime)
		{
			return;
		}
		// A held weapon that cannot attack yet keeps the unit idling here after the timer has run
		// out.
		if (this.ownerUnit.GetCurrentWeapon() != null && !this.ownerUnit.GetCurrentWeapon().AvailableAttack())
		{
			return;
		}
		this.stateStepID = STATE_STEP.STATE_STEP_END;
	}
	public override void SetStateID()
	{
		this.stateID = FSM_STATE.FSM_STATE_ID_APPEAR;
	}
	public override bool Transition(CFSMMsg FSMMsg, out FSM_STATE nNextStateID)
	{
		// ATTACK is only a placeholder, and the return value decides. Ten inputs are accepted
		// here, but IDLE is not one of them, and unlisted inputs return false.
		nNextStateID = FSM_STATE.FSM_STATE_ID_ATTACK;
		FSM_INPUT nInputID = FSMMsg.m_nInputID;
		switch (nInputID)
		{
		case FSM_INPUT.FSM_INPUT_ID_APPEAR:
			nNextStateID = FSM_STATE.FSM_STATE_ID_APPEAR;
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
