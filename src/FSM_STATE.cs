/// <summary>
/// Ids of the states a CFSM registers; each CState names its own in SetStateID, and Transition maps
/// an input to one of these.
/// </summary>
public enum FSM_STATE
{
	FSM_STATE_ID_NONE,
	FSM_STATE_ID_APPEAR,
	FSM_STATE_ID_IDLE,
	FSM_STATE_ID_MOVE,
	FSM_STATE_ID_BACK_MOVE,
	FSM_STATE_ID_ATTACK,
	FSM_STATE_ID_SPECIAL_ATTACK,
	FSM_STATE_ID_DEFENSE,
	FSM_STATE_ID_HIT,
	FSM_STATE_ID_FLY,
	FSM_STATE_ID_CLIMB,
	FSM_STATE_ID_CHANGE,
	FSM_STATE_ID_DIE,
	FSM_STATE_ID_HIDE,
}
