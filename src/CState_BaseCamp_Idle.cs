/*
 * Base camp idle state: loops the IDLE animation and waits for inputs; among the base camp states
 * it is the only one that accepts HIT.
 */
using UnityEngine;

/// <summary>
/// 閒置狀態
/// </summary>
public class CState_BaseCamp_Idle : CState_BaseCamp_Base {
    public override void OnEnd() {

    }

    /// <summary>
    /// The animation loops and no end handler is set, so nothing here requests the end step and the
    /// state stays until an input moves it.
    /// </summary>
    public override void OnEnter() {
        spineAnimationManager.CrossFadeAuto(StringList.IDLE, true);
        stateStepID = STATE_STEP.STATE_STEP_UPDATE;
    }

    public override void OnUpdate() {
        
    }

    public override void SetStateID() {
        stateID = FSM_STATE.FSM_STATE_ID_IDLE;
    }

    public override bool Transition(CFSMMsg FSMMsg, out FSM_STATE nNextStateID) {
        // The ATTACK default is only returned with false, when the input has no case, and CFSM
        // ignores it then.
        nNextStateID = FSM_STATE.FSM_STATE_ID_ATTACK;

        switch (FSMMsg.m_nInputID) {
            case FSM_INPUT.FSM_INPUT_ID_HIT:
                nNextStateID = FSM_STATE.FSM_STATE_ID_HIT;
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
        }
        return false;
    }
}
