/*
 * Shows the round number once in Init. Then, each frame while the player base camp exists and is
 * active, it pushes that camp's activeTimer into the TimerUI.
 */
using UnityEngine;
using System;

public class EFCTime : MonoBehaviour
{
	public UILabel roundLabel;
	public TimerUI timerUI;
	public void Init(int round)
	{
		// Format argument 1 comes first, so the label reads as the upper-cased translated text,
		// then " : ", then the round number.
		this.roundLabel.text = string.Format("{1} : {0}" ,round , LangPack.Get("Player_ClearRound").ToUpper());
	}
	
	public void Update()
	{
		if (ObjectManager.Instance.playerBaseCamp != null && ObjectManager.Instance.playerBaseCamp.isActive)
		{
			timerUI.setTimerUI(ObjectManager.Instance.playerBaseCamp.activeTimer);
		}
	}
}
