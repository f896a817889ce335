/// <summary>
/// Units start hidden. The appear state and the fly state are both registered for later inputs.
/// </summary>
public class CFSM_Unit : CFSM
{
    public override void SetupState()
    {
        currStateID = FSM_STATE.FSM_STATE_ID_HIDE;
        AddState(new CState_Unit_Appear());

        //Idle
        AddState(new CState_Unit_Idle()); //idle

        //Attack
        AddState(new CState_Unit_Attack()); //normal attack
        AddState(new CState_Unit_SpecialAttack()); //special attack

        //Defense 
        AddState(new CState_Unit_Defense()); //Defense

        //Move Forward
        AddState(new CState_Unit_Walk()); //Running
        AddState(new CState_Unit_BackWalk()); //BackWalk

        //Hit
        AddState(new CState_Unit_Hit()); //Hit

        //Die
        AddState(new CState_Unit_Die()); //Die

        AddState(new CState_Unit_Hide()); //Hide
        AddState(new CState_Unit_Fly());
        // Resolved last, because every AddState has to run first for the HIDE lookup to find a
        // state.
        currState = GetState(currStateID);
    }
}
