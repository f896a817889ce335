/*
 * Base camp hit reaction: plays the HIT animation once and ends its step when the animation
 * finishes. OnEnd then queues an Idle input to return the camp to idling.
 */
using UnityEngine;

/// <summary>
/// 受擊狀態
/// </summary>
public class CState_BaseCamp_Hit : CState_BaseCamp_Base {
    public override void OnEnd() {
        CFSM.SendFSMMessage(ownerFSM.ownerObject, FSM_INPUT.FSM_INPUT_ID_IDLE, 0);
    }

    public override void OnEnter() {
        spineAnimationManager.CrossFadeAuto(StringList.HIT, false);
		// The handler clears itself first, so a later animation end on the shared manager does not
		// end this state again.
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
        stateID = FSM_STATE.FSM_STATE_ID_HIT;
    }

    /// <summary>
    /// HIT is not accepted while already hit, so a second hit during the reaction is dropped;
    /// attack, die, idle and other listed inputs switch away.
    /// </summary>
    public override bool Transition(CFSMMsg FSMMsg, out FSM_STATE nNextStateID) {
        nNextStateID = FSM_STATE.FSM_STATE_ID_ATTACK;

        switch (FSMMsg.m_nInputID) {
            case FSM_INPUT.FSM_INPUT_ID_ATTACK:
                nNextStateID = FSM_STATE.FSM_STATE_ID_ATTACK;
                return true;
            case FSM_INPUT.FSM_INPUT_ID_MOVE:
                nNextStateID = FSM_STATE.FSM_STATE_ID_MOVE;
                return true;
            case FSM_INPUT.FSM_INPUT_ID_DIE:
                nNextStateID = FSM_STATE.FSM_STATE_ID_DIE;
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
