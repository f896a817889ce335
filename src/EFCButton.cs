/*
 * Shows a locked or unlocked icon for a feature that opens once the cleared stage reaches 25. It
 * also shows an opening popup the first time a check sees the threshold crossed. ShowUI and
 * RefreshUI run the same steps. The static userClearStage carries the last clear stage seen
 * between checks and across instances.
 */
using UnityEngine;

public class EFCButton : MonoBehaviour
{
	/// <summary>
	/// This starts at 25, so the first check after load never shows the popup. Each check then
	/// stores the user's clear stage here. For example, if one check stored 24 and the next sees
	/// 25, the popup appears once and 25 is stored.
	/// </summary>
	public static int userClearStage = 25;
	public GameObject lockIcon;
	public GameObject nomalIcon;
	public void ShowUI()
	{
		if (User.myInfo != null &&
		    User.myInfo.stage.clearStageId >= 25)
		{
			lockIcon.SetActive(false);
			nomalIcon.SetActive(true);

			if (userClearStage < 25)
			{
				InfoPopup.ShowMessagePopup(LangPack.Get("EFC_OPEN_TITLE"), LangPack.Get("EFC_OPEN"));
			}
		}
		else
		{
			lockIcon.SetActive(true);
			nomalIcon.SetActive(false);
		}
		if (User.myInfo != null)
			userClearStage = User.myInfo.stage.clearStageId;
	}

	public void RefreshUI()
	{
		if (User.myInfo != null && 
		    User.myInfo.stage.clearStageId >= 25)
		{
			lockIcon.SetActive(false);
			nomalIcon.SetActive(true);
			
			if (userClearStage < 25)
			{
				InfoPopup.ShowMessagePopup(LangPack.Get("EFC_OPEN_TITLE"), LangPack.Get("EFC_OPEN"));
			}
		}
		else
		{
			lockIcon.SetActive(true);
			nomalIcon.SetActive(false);
		}
		if (User.myInfo != null)
			userClearStage = User.myInfo.stage.clearStageId;
	}
	
	public void OnClickBtn()
	{
		// With no user info this takes the locked branch, which plays the button sound and shows
		// the lock popup instead of sending StartEFC.
		if (User.myInfo != null && User.myInfo.stage.clearStageId >= 25)
		{
			UIMessageManager.SendUIMessage(UIMessageID.StartEFC);
		}
		else
		{
			SoundManager.instance.PlaySound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString());
			InfoPopup.ShowMessagePopup(LangPack.Get("EFC_LOCK_TITLE"), LangPack.Get("EFC_LOCK"));
		}

	}
}
