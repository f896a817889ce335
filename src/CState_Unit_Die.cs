/// <summary>
/// Plays the death sound and shows a tombstone effect at the unit's position, then sends HIDE at
/// once from OnEnter. OnUpdate does nothing.
/// </summary>
public class CState_Unit_Die : CState_Unit_Base
{
	public CState_Unit_Die() : base()
	{
	}
	public override void OnEnd()
	{
		CFSM.SendFSMMessage(this.ownerFSM.ownerObject, FSM_INPUT.FSM_INPUT_ID_HIDE, 0f, null);
	}
	public override void OnEnter()
	{
		SoundManager.instance.PlaySound(SoundManager.SoundType.character, SoundManager.characterSoundName.die.ToString(), false);
		EffectObjectPool.Instance.ShowObject(EffectType.TombStoneEffect, this.ownerUnit.cachedTransform.position, this.ownerUnit, true, null);
		CFSM.SendFSMMessage(this.ownerFSM.ownerObject, FSM_INPUT.FSM_INPUT_ID_HIDE, 0f, null);
		this.stateStepID = STATE_STEP.STATE_STEP_UPDATE;
	}
	/// <summary>
	/// Has the (state, trackIndex) shape of a Spine AnimationState callback. When called, it only
	/// marks the state finished.
	/// </summary>
	public void AnimationEndEvent(Spine.AnimationState state, int trackIndex)
	{
		this.stateStepID = STATE_STEP.STATE_STEP_END;
	}
	public override void OnUpdate()
	{
	}
	public override void SetStateID()
	{
		this.stateID = FSM_STATE.FSM_STATE_ID_DIE;
	}
	public override bool Transition(CFSMMsg FSMMsg, out FSM_STATE nNextStateID)
	{
		// Only APPEAR, IDLE, DIE and HIDE are accepted, so hits and moves are ignored while dying.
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
		case FSM_INPUT.FSM_INPUT_ID_DIE:
			nNextStateID = FSM_STATE.FSM_STATE_ID_DIE;
			return true;
		case FSM_INPUT.FSM_INPUT_ID_HIDE:
			nNextStateID = FSM_STATE.FSM_STATE_ID_HIDE;
			return true;
		}
		return false;
	}
	
}
