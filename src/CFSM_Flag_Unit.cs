/// <summary>
/// Flag units start hidden and reuse the normal unit's hit, die, hide and fly states.
/// </summary>
public class CFSM_Flag_Unit : CFSM
{
    public override void SetupState()
    {
        currStateID = FSM_STATE.FSM_STATE_ID_HIDE;
        //Idle
        AddState(new CState_flag_Unit_Idle()); //idle

        //Walk
        AddState(new CState_flag_Unit_Walk()); //Running

        //Climb
		AddState(new CState_flag_Unit_Climb()); //Climb

        //Hit
        AddState(new CState_Unit_Hit()); //Hit

        //Die
        AddState(new CState_Unit_Die()); //Die

        AddState(new CState_Unit_Hide()); //Hide
        AddState(new CState_Unit_Fly()); //Fly
        // Looked up after registration, so the HIDE start state must be one of the states added
        // above.
        currState = GetState(currStateID);
    }
}
