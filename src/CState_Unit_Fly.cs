/*
 * Moves a unit sideways while a wind storm from the opposing camp exists, with its circle collider
 * switched off for the duration. OnEnter plays the hit clip and OnUpdate applies the storm's
 * moveDistance every frame. The state ends once no opposing storm remains. OnEnd then restores the
 * collider and sends a live unit on to attack, idle or move with super armor, or hides a dead
 * unit's model and sends it to die.
 */
using UnityEngine;
public class CState_Unit_Fly : CState_Unit_Base
{
	public CState_Unit_Fly() : base()
	{
	}

	public override void OnEnd()
	{
		// The collider is restored before the live/dead branch, so it comes back on both paths.
		if (this.ownerUnit.cachedCircleCollider2D)
		{
			this.ownerUnit.cachedCircleCollider2D.enabled = true;
		}
		if (this.ownerUnit.isLive)
		{
			if (this.ownerFSM.ownerObject.AvailableAttack())
			{
				// Special units that could attack are sent to idle with 0.6 instead of attacking;
				// other units attack at their attackSpeed.
				if (this.ownerUnit.unitItem.unitData.unitType != UnitData.UnitType.Special)
				{
					CFSM.SendFSMMessage(this.ownerFSM.ownerObject, FSM_INPUT.FSM_INPUT_ID_ATTACK, this.ownerUnit.unitObjData.attackSpeed, null);
				}
				else
				{
					CFSM.SendFSMMessage(this.ownerFSM.ownerObject, FSM_INPUT.FSM_INPUT_ID_IDLE, 0.6f, null);
				}
			}
			else
			{
				CFSM.SendFSMMessage(this.ownerFSM.ownerObject, FSM_INPUT.FSM_INPUT_ID_MOVE, 0f, null);
			}
			// Super armor is granted only to units that survived the flight.
			this.ownerUnit.StartSuperArmor(this.ownerUnit.unitObjData.superArmorTime);
		}
		else
		{
			this.ownerUnit.HideModel();
			CFSM.SendFSMMessage(this.ownerFSM.ownerObject, FSM_INPUT.FSM_INPUT_ID_DIE, 0f, null);
		}
	}

	public override void OnEnter()
	{
		this.m_stateTimer = 0f;
		this.m_stateTime = this.ownerUnit.currFSMMsg.m_stateTotalTime;
		if (this.ownerUnit.cachedCircleCollider2D)
		{
			this.ownerUnit.cachedCircleCollider2D.enabled = false;
		}
		if (this.ownerUnit.GetCurrentWeapon() != null && this.ownerUnit.GetCurrentWeapon().weaponType != WeaponObject.WeaponType.Throw)
		{
			this.ownerUnit.GetCurrentWeapon().HideBullets();
		}
		// The hit clip is restarted only when track 0 is empty or playing something else. A unit
		// entering from the hit state, which accepts FLY, keeps its running hit clip.
		if (this.modelAnimationManager.spineAnimationState.GetCurrent(0) == null || this.modelAnimationManager.spineAnimationState.GetCurrent(0).Animation.Name != "hit")
		{
			this.modelAnimationManager.CrossFadeAuto(StringList.HIT, false, 1f, 0);
			if (this.subModelAnimationManager)
			{
				this.subModelAnimationManager.CrossFadeAuto(StringList.HIT, false, 1f, 0);
			}
		}
		this.stateStepID = STATE_STEP.STATE_STEP_UPDATE;
	}

	public override void OnUpdate()
	{
		// Player units are pushed by the enemy storm and enemy units by the player storm; with no
		// such storm the state ends on this frame.
		if (this.ownerUnit.currentCamp == TObject.CampType.Player && ObjectManager.Instance.enemyWindStorm != null)
		{
			this.ownerUnit.Move(ObjectManager.Instance.enemyWindStorm.moveDistance);
		}
		else if (this.ownerUnit.currentCamp == TObject.CampType.Enemy && ObjectManager.Instance.playerWindStorm != null)
		{
			this.ownerUnit.Move(ObjectManager.Instance.playerWindStorm.moveDistance);
		}
		else
		{
			this.stateStepID = STATE_STEP.STATE_STEP_END;
		}
	}

	public override void SetStateID()
	{
		this.stateID = FSM_STATE.FSM_STATE_ID_FLY;
	}

	public override bool Transition(CFSMMsg FSMMsg, out FSM_STATE nNextStateID)
	{
		// The out value must be set on every path, but it only matters when true is returned.
		nNextStateID = FSM_STATE.FSM_STATE_ID_ATTACK;
		FSM_INPUT nInputID = FSMMsg.m_nInputID;
		// HIT and FLY are not accepted here, so a flying unit cannot be hit or flung again until
		// it leaves this state.
		switch (nInputID)
		{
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
		default:
			return false;
		}
	}
}
