/// <summary>
/// Registers the base camp's idle, attack, hit and die states and makes the Idle entry current.
/// </summary>
public class CFSM_BaseCamp : CFSM {
    public override void SetupState() {
        currStateID = FSM_STATE.FSM_STATE_ID_IDLE;
        //Idle
        AddState(new CState_BaseCamp_Idle());
        //Attack
        AddState(new CState_BaseCamp_Attack());
        //Hit
        AddState(new CState_BaseCamp_Hit());
        //Die
        AddState(new CState_BaseCamp_Die());

        currState = GetState(currStateID);
    }
}
