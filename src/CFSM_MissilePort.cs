/*
 * Registers the missile port's appear, idle, attack and hide states and makes the Hide entry
 * current, so it starts hidden.
 */
using UnityEngine;

public class CFSM_MissilePort : CFSM {
    public override void SetupState() {
        currStateID = FSM_STATE.FSM_STATE_ID_HIDE;

        AddState(new CState_MissilePort_Appear());
        AddState(new CState_MissilePort_Idle());
        AddState(new CState_MissilePort_Attack());
        AddState(new CState_MissilePort_Hide());

        currState = GetState(currStateID);
    }
}
