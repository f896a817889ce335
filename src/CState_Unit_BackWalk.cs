/// <summary>
/// Walks a unit back toward its own base camp and hides it there. OnEnter reverses the move
/// direction and loops WALK at slowSpeed. OnUpdate calls Move each frame until the unit is more
/// than 10 units beyond its camp, and OnEnd then sends HIDE.
/// </summary>
public class CState_Unit_BackWalk : CState_Unit_Base
{
	public CState_Unit_BackWalk() : base()
	{
	}
	public override void OnEnd()
	{
		CFSM.SendFSMMessage(this.ownerFSM.ownerObject, FSM_INPUT.FSM_INPUT_ID_HIDE, 0f, null);
	}
	public override void OnEnter()
	{
		// Flips the current direction: Left becomes Right, and any other value becomes Left.
		if (this.ownerUnit.currentMoveDir == TObject.MoveDir.Left)
		{
			this.ownerUnit.SetMoveDir(TObject.MoveDir.Right);
		}
		else
		{
			this.ownerUnit.SetMoveDir(TObject.MoveDir.Left);
		}
		this.modelAnimationManager.CrossFadeAuto(StringList.WALK, true, this.ownerUnit.slowSpeed, 0);
		if (this.subModelAnimationManager)
		{
			this.subModelAnimationManager.CrossFadeAuto(StringList.WALK, true, this.ownerUnit.slowSpeed, 0);
		}
		this.stateStepID = STATE_STEP.STATE_STEP_UPDATE;
	}
	public override void OnUpdate()
	{
		// A player unit stops once it is more than 10 units left of the player camp; with the camp
		// at x 0, it stops when x falls below -10. An enemy unit mirrors this on the right side of
		// the enemy camp.
		if (this.ownerUnit.currentCamp == TObject.CampType.Player && this.ownerUnit.cachedTransform.position.x < ObjectManager.Instance.playerBaseCamp.cachedTransform.position.x - 10f)
		{
			this.stateStepID = STATE_STEP.STATE_STEP_END;
			return;
		}
		if (this.ownerUnit.currentCamp == TObject.CampType.Enemy && this.ownerUnit.cachedTransform.position.x > ObjectManager.Instance.enemyBaseCamp.cachedTransform.position.x + 10f)
		{
			this.stateStepID = STATE_STEP.STATE_STEP_END;
			return;
		}
		// Move runs only on frames where neither bound has been crossed.
		this.ownerUnit.Move();
	}
	public override void SetStateID()
	{
		this.stateID = FSM_STATE.FSM_STATE_ID_BACK_MOVE;
	}
	public override bool Transition(CFSMMsg FSMMsg, out FSM_STATE nNextStateID)
	{
		// Only six inputs are accepted: APPEAR, IDLE, HIT, DIE, CLIMB_TOWER and HIDE. All others
		// return false.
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
		default:
			if (nInputID != FSM_INPUT.FSM_INPUT_ID_HIT)
			{
				if (nInputID != FSM_INPUT.FSM_INPUT_ID_DIE)
				{
					if (nInputID != FSM_INPUT.FSM_INPUT_ID_CLIMB_TOWER)
					{
						if (nInputID != FSM_INPUT.FSM_INPUT_ID_HIDE)
						{
							return false;
						}
						nNextStateID = FSM_STATE.FSM_STATE_ID_HIDE;
						return true;
					}
					else
					{
						nNextStateID = FSM_STATE.FSM_STATE_ID_CLIMB;
					}
				}
				else
				{
					nNextStateID = FSM_STATE.FSM_STATE_ID_DIE;
				}
			}
			else
			{
				nNextStateID = FSM_STATE.FSM_STATE_ID_HIT;
			}
			return true;
		}
	}
	
}
