/// <summary>
/// Registers the tower's idle, attack, change and hide states and makes the Hide entry current, so
/// a tower starts hidden.
/// </summary>
public class CFSM_Tower : CFSM {
    public override void SetupState() {
        currStateID = FSM_STATE.FSM_STATE_ID_HIDE;

        //Idle
        AddState(new CState_Tower_Idle()); //idle

        //Attack
        AddState(new CState_Tower_Attack());

        //Change
        AddState(new CState_Tower_Change());

        AddState(new CState_Tower_Hide()); //Hide

        currState = GetState(currStateID);
    }
}
