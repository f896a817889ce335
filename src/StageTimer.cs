using UnityEngine;

/// <summary>
/// The stage's play time for stages up to 2000 (EFCTime shows it for the others): the player's base
/// camp's active time, counting up from 0.
/// </summary>
public class StageTimer : MonoBehaviour
{
	public TimerUI timerUI;

	public void Init()
	{
		timerUI.ResetText();
	}

	public void Update()
	{
		// As in EFCTime, the time keeps its last value while the base camp is missing or inactive.
		if (ObjectManager.Instance.playerBaseCamp != null && ObjectManager.Instance.playerBaseCamp.isActive)
		{
			timerUI.setTimerUI(ObjectManager.Instance.playerBaseCamp.activeTimer);
		}
	}
}
