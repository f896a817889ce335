/// <summary>
/// Base die
/// </summary>
public class CState_BaseCamp_Die : CState_BaseCamp_Base {
    /// <summary>
    /// The owner's camp decides the stage result: a dying Player camp loses the stage, and any
    /// other camp's death wins it. The camp object is then deactivated.
    /// </summary>
    public override void OnEnd() {
        if (ownerBaseCamp.currentCamp == TObject.CampType.Player) {
            StageManager.Instance.Lose();
        }
        else {
            StageManager.Instance.Win();
        }
        ownerBaseCamp.SetActive(false);
    }

    public override void OnEnter() {
        ownerBaseCamp.DieEffect.Play();
        SoundManager.instance.PlaySound(SoundManager.SoundType.character, SoundManager.characterSoundName.camp_die.ToString(), false);
        spineAnimationManager.CrossFadeAuto(StringList.LOSE, false);
		// The end handler removes itself before requesting STATE_STEP_END, so a later animation
		// end on the shared manager won't request it again.
		spineAnimationManager.EndEventTrigger = ()=>
		{
            spineAnimationManager.EndEventTrigger = null;
				SetStateStep(STATE_STEP.STATE_STEP_END);
		};
		stateStepID = STATE_STEP.STATE_STEP_UPDATE;
    }

    public override void OnUpdate() {

    }

    public override void SetStateID() {
        stateID = FSM_STATE.FSM_STATE_ID_DIE;
    }

    /// <summary>
    /// DIE and HIT have no case here, so repeated death or hit messages are ignored, while inputs
    /// such as IDLE still leave the state.
    /// </summary>
    public override bool Transition(CFSMMsg FSMMsg, out FSM_STATE nNextStateID) {
        nNextStateID = FSM_STATE.FSM_STATE_ID_ATTACK;

        switch (FSMMsg.m_nInputID) {
            case FSM_INPUT.FSM_INPUT_ID_MOVE:
                nNextStateID = FSM_STATE.FSM_STATE_ID_MOVE;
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
        }
        return false;
    }
}
