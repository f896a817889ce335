/*
 * Lists the user's messages that still have time remaining and lets the user accept them all at
 * once. Both ShowUI overloads do the same work once per show, Refresh rebuilds the same filtered
 * list through UpdateData whether shown or not, and OnClickAllAccept sends the request and
 * refreshes the lobby when the answer arrives.
 */
using UnityEngine;
using System.Collections.Generic;

public class MessagePopup : LobbyUI
{
	public MessageGrid messageGrid;
	public GameObject scrollItem;
	public GameObject emptyMessageIcon;
	public UIButton allAcceptBtn;
	/// <summary>
	/// Rows that fit without scrolling; scrollItem is visible only when the list is longer than
	/// this.
	/// </summary>
	public int lineCount = 4;

	public bool IsShow { get; private set; }

	public override void ShowUI(object param, object param2)
	{
		if (!IsShow)
		{
			gameObject.SetActive(true);

			// Only messages whose RemainMessageTime() is above zero are listed; expired ones stay
			// in User.myInfo.messages but are not shown.
			List<Message> showArray = new List<Message>();
			foreach(Message message in User.myInfo.messages.Values)
			{
				if(message.RemainMessageTime() > 0)
				{
					showArray.Add(message);
				}
			}

			messageGrid.UpdateList(showArray, 0, false);

			if(emptyMessageIcon)
			{
				emptyMessageIcon.SetActive(showArray.Count == 0);
			}

			if(allAcceptBtn)
			{
				allAcceptBtn.isEnabled = (showArray.Count > 0);
			}

			if(scrollItem)
			{
				// Scale is used to hide it: with lineCount 4, four messages give scale zero and
				// five give one.
				scrollItem.transform.localScale = showArray.Count > lineCount ? Vector3.one : Vector3.zero;
			}


			IsShow = true;
		}
	}

	public override void ShowUI(object param)
	{
		if (!IsShow)
		{
			gameObject.SetActive(true);

			List<Message> showArray = new List<Message>();
			foreach(Message message in User.myInfo.messages.Values)
			{
				if(message.RemainMessageTime() > 0)
				{
					showArray.Add(message);
				}
			}

			messageGrid.UpdateList(showArray, 0, false);

			if(emptyMessageIcon)
			{
				emptyMessageIcon.SetActive(showArray.Count == 0);
			}

			if(allAcceptBtn)
			{
				allAcceptBtn.isEnabled = (showArray.Count > 0);
			}

			if(scrollItem)
			{
				scrollItem.transform.localScale = showArray.Count > lineCount ? Vector3.one : Vector3.zero;
			}

			IsShow = true;
		}
	}

	public override void HideUI()
	{
		gameObject.SetActive(false);
		IsShow = false;
	}

	public override void Refresh()
	{
		// Built as a ListDataBase list because UpdateData takes that element type; the filter is
		// the same as in ShowUI.
		List<ListDataBase> showArray = new List<ListDataBase>();
		foreach (Message message in User.myInfo.messages.Values)
		{
			if (message.RemainMessageTime() > 0)
			{
				showArray.Add(message);
			}
		}

		if(emptyMessageIcon)
		{
			emptyMessageIcon.SetActive(showArray.Count == 0);
		}
		
		if(allAcceptBtn)
		{
			allAcceptBtn.isEnabled = (showArray.Count > 0);
		}
		
		if(scrollItem)
		{
			scrollItem.transform.localScale = showArray.Count > lineCount ? Vector3.one : Vector3.zero;
		}

		messageGrid.UpdateData(showArray, -1);
	}

	private static JSON.CallbackJSON aml;
	public void OnClickAllAccept()
	{
		SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString(), false);

		// The callback runs when the response arrives. On success it re-checks missions and
		// achievements and shows an achievement notice if any cleared; the lobby is refreshed on
		// success and failure alike.
		Message.AsseptAllMessage(new JSON.CallbackJSON((HttpManager.HttpStatus httpStatus, JSONObject result) =>
		{
			
			bool success = result.GetBoolean("success");
			int status = result.GetInt("status");
			
			if(success)
			{
				//퀘스트 완료
				User.myInfo.GetClearMissions();
				
				//업적 완료
				List<Achievement> clearAchievementList = User.myInfo.GetClearAchievements();
				if(clearAchievementList.Count > 0)
				{
					EffectPopup.ShowPopup("achievement", LangPack.Get("AchievementClear"));
				}

				SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.slotmachine_lever.ToString(), false);
			}
			
			LobbyUIManager.Instance.Refresh();
			
		}));
	}
}
