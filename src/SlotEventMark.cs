/*
 * Shows an event marker panel: it activates the object, shows the icon for the target id in the
 * first parameter, shows a grade badge only for high ids, shows the rate from the second parameter
 * and shows a countdown from the third. UpdateEventTime can be called again by itself to refresh
 * the countdown.
 */
using UnityEngine;

public class SlotEventMark : LobbyUI
{
	public AppearUnitIcon unitIcon;
	public GameObject gradeObject;
	public UILabel gradeText;
	public UILabel rateText;
	public UILabel timeLabel;

	public SlotEventMark()
	{
	}

	public override void ShowUI()
	{
		base.ShowUI();
		base.gameObject.SetActive(true);
	}

	public override void ShowUI(object param1, object param2, object param3)
	{
		base.ShowUI(param1, param2, param3);

		base.gameObject.SetActive(true);

		int targetId = (int)param1;

		// Target ids of 5000 and above show the grade badge.
		if (targetId < 5000)
		{
			if (unitIcon != null)
				unitIcon.ShowUI((object)targetId);

			if (gradeObject != null)
				gradeObject.SetActive(false);
		}
		else
		{
			if (unitIcon != null)
				unitIcon.ShowUI((object)targetId);

			if (gradeObject != null)
			{
				gradeObject.SetActive(true);
				// The grade is the last three digits of the id, so 5003 shows 3.
				gradeText.text = string.Format("{0}", targetId % 1000);
			}
		}

		if (rateText != null)
			rateText.text = string.Format("{0}", (int)param2);

		UpdateEventTime((long)param3);
	}

	public void UpdateEventTime(long remainTime)
	{
		if (timeLabel != null)
		{
			// remainTime is in milliseconds. For example, 3,725,000 gives 1 hour, then 125,000
			// left gives 2 minutes, then 5 seconds, so the label shows "01 :02 :05".
			int hours = (int)(remainTime / 1000 / 60 / 60);
			int mintues = (int)(((remainTime - (hours * 60L * 60L * 1000L)) / 1000) / 60);
			int seconds = (int)(((remainTime - (hours * 60L * 60L * 1000L) - (mintues * 60L * 1000L)) / 1000));

			timeLabel.text = string.Format("{0:d2} : {1:d2} : {2:d2}", hours, mintues, seconds);
		}
	}

	public override void HideUI()
	{
		base.HideUI();
		base.gameObject.SetActive(false);
	}
}
