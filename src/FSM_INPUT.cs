/// <summary>
/// Inputs sent to an object's state machine with CFSM.SendFSMMessage; the current state decides in
/// Transition which state, if any, each one leads to.
/// </summary>
public enum FSM_INPUT
{
	FSM_INPUT_ID_APPEAR,
	FSM_INPUT_ID_IDLE,
	FSM_INPUT_ID_MOVE,
	FSM_INPUT_ID_BACK_MOVE,
	FSM_INPUT_ID_ATTACK,
	FSM_INPUT_ID_SPECIAL_ATTACK,
	FSM_INPUT_ID_DEFENSE,
	FSM_INPUT_ID_HIT,
	FSM_INPUT_ID_FLY,
	FSM_INPUT_ID_CLIMB_TOWER,
	FSM_INPUT_ID_CHANGE_TEAM,
	FSM_INPUT_ID_DIE,
	FSM_INPUT_ID_HIDE,
}
