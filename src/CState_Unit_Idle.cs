/*
 * Holds the unit for a timed pause and then chooses its next action. OnEnter takes the wait from
 * the current FSM message and loops the idle clip. OnUpdate adds deltaTime until both the wait has
 * passed and the weapon, if any, is ready. A zero wait with a ready weapon skips the pause
 * entirely. OnEnd either rolls between a normal and a special action, or sends the unit moving
 * when it has nothing to attack.
 */
using UnityEngine;
public class CState_Unit_Idle : CState_Unit_Base
{
	public CState_Unit_Idle() : base()
	{
	}

	public override void OnEnd()
	{
		if (this.ownerFSM.ownerObject.AvailableAttack())
		{
			// A roll below specialAttackRate takes the special path. With a rate of 30, rolls 0
			// through 29 choose the special attack and higher rolls choose the normal one.
			if (Util.Rand(0, 99) < this.ownerUnit.objectData.specialAttackRate)
			{
				// Nomal and Heal both send SPECIAL_ATTACK and Defense sends DEFENSE. Any other
				// type sends no message.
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
				// The normal path uses the same mapping as the special path, sending ATTACK in
				// place of SPECIAL_ATTACK.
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
		this.m_stateTime = this.ownerFSM.ownerObject.currFSMMsg.m_stateTotalTime;
		// Summoned units restart their life check each time they idle.
		if (this.ownerUnit.unitItem.GetUnitType() == UnitData.UnitType.Summon)
		{
			((SummonUnitObject)this.ownerUnit).StartLifeCheck();
		}
		// With no wait and a ready weapon, the step is set to END and OnEnd is called right here.
		// The next message goes out during entry, and no idle clip starts.
		if (this.m_stateTime == 0f && (this.ownerUnit.GetCurrentWeapon() == null || this.ownerUnit.GetCurrentWeapon().AvailableAttack()))
		{
			this.stateStepID = STATE_STEP.STATE_STEP_END;
			this.OnEnd();
		}
		else
		{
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
		this.m_stateTimer += Time.deltaTime;
		// The comparison is strict and also waits for the weapon. A 0.6 wait ends only after more
		// than 0.6 of accumulated deltaTime, and later still if the weapon is not ready.
		if (this.m_stateTimer > this.m_stateTime && (this.ownerUnit.GetCurrentWeapon() == null || this.ownerUnit.GetCurrentWeapon().AvailableAttack()))
		{
			this.stateStepID = STATE_STEP.STATE_STEP_END;
		}
	}

	public override void SetStateID()
	{
		this.stateID = FSM_STATE.FSM_STATE_ID_IDLE;
	}

	public override bool Transition(CFSMMsg FSMMsg, out FSM_STATE nNextStateID)
	{
		nNextStateID = FSM_STATE.FSM_STATE_ID_ATTACK;
		FSM_INPUT nInputID = FSMMsg.m_nInputID;
		// APPEAR is checked before the switch. Note that IDLE itself is not accepted while idling.
		if (nInputID == FSM_INPUT.FSM_INPUT_ID_APPEAR)
		{
			nNextStateID = FSM_STATE.FSM_STATE_ID_APPEAR;
			return true;
		}
		switch (nInputID)
		{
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
		case FSM_INPUT.FSM_INPUT_ID_FLY:
			nNextStateID = FSM_STATE.FSM_STATE_ID_FLY;
			return true;
		default:
			return false;
		}
	}
}
