/// <summary>
/// The step a CState is in; CState.Update runs the handler of the current step. STATE_ID_NONE is
/// what an object reports before any state has stepped.
/// </summary>
public enum STATE_STEP
{
	STATE_ID_NONE,
	STATE_STEP_ENTER,
	STATE_STEP_UPDATE,
	STATE_STEP_ENTER2,
	STATE_STEP_UPDATE2,
	STATE_STEP_END,
}
