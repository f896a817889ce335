/*
 * Drives the EFC ranking screen. ShowUI and Refresh fill in the player's own record, the
 * participant count and a ranking grid built by GetShowRankingItem, and Update rewrites the
 * remaining-time label every frame. The World and Friend tabs change m_filterType through
 * SetFilterType, which rebuilds the grid. The reset button leads through a popup to _RoundReset,
 * and the server's reply either refreshes the lobby or shows a warning. EFC and User.myInfo are
 * the static state that all of these read.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class RankingUI : LobbyUI
{
	public UILabel population;
	public UILabel remainTime;

	public UITexture photo;
	public UILabel nameLabel;

	public UILabel ranking;
	// Clear Round
	public UILabel clearRound;
	// Clear Time
	public UILabel clearTime;
	public UILabel maximumClearRound;
	// Maximum Clear Time
	public UILabel maximumClearTime;

	public RewardInfos rewardInfos;

	public RankingGrid rankingGrid;
	/// <summary>
	/// ShowUI sets this to World every time the screen opens; after that, only SetFilterType
	/// changes it.
	/// </summary>
	private RankingUI.FilterType m_filterType;
	public RankingUI.FilterType currentFilterType
	{
		get
		{
			return this.m_filterType;
		}
	}
	/// <summary>
	/// Index 0 is the World tab icon and index 1 is the Friend tab icon.
	/// </summary>
	public UISprite[] filterIcons;

	public UIButton resetBtn;
	public UISprite resetBtnImg;

	public void OnClickWorldRankingTap()
	{
		SoundManager.instance.PlayUISound( SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString() );
		this.SetFilterType(FilterType.World);
	}
	public void OnClickFriendRankingTap()
	{
		SoundManager.instance.PlayUISound( SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString() );
		this.SetFilterType(FilterType.Friend);
	}

	/// <summary>
	/// Starts the next round: its stage is selected and the ready screen shown, as after a round.
	/// </summary>
	public void OnClickStartBtn()
	{
		Stage.SelectStage(User.myInfo.stage.currentEFCStageData);
		LobbyUIManager.SetLobbyState(LobbyUIManager.LobbyState.Ready);
	}
	public void OnClickInfoBtn()
	{
		EarthKeeperPopupUI.ShowEFCInfoPopup(LobbyUIManager.Instance.uiCamera.transform);
	}
	public void OnClickRewardBtn()
	{
		EarthKeeperPopupUI.ShowEFCInfoRewardPopup(LobbyUIManager.Instance.uiCamera.transform);
	}

	public void OnClickResetBtn()
	{
		SoundManager.instance.PlayUISound( SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString() );

		// When EFC.resetCount is above zero, a reset costs 3 stones and goes through a price
		// popup; otherwise a plain yes/no popup is shown. Either way, _RoundReset runs only after
		// the player confirms.
		if (EFC.resetCount > 0)
		{
			// With fewer than 3 stones, no price popup is offered and only a warning appears.
			if (3 > User.myInfo.wealth.stone)
			{
				InfoPopup.ShowWarningPopup(LangPack.Get("Shortagestone"), true);
			}
			else
			{
				EarthKeeperPopupUI.ShowPricePopup(LangPack.Get("RoundResetPopup"), Wealth.WealthType.stone, 3f, 
				                                  delegate
				                                  {
					_RoundReset();
				}, null, transform);
			}
		}
		else
		{	
			EarthKeeperPopupUI.ShowYesNoPopup(LangPack.Get("RoundResetPopup"), 
			                                  delegate
			{
				_RoundReset();
			}, null, transform);
		}
	}
	private void _RoundReset()
	{
		// If the HTTP status is not Ok, the retry popup calls this method again, and its cancel
		// handler does nothing.
		EFC.EFCReset(delegate(HttpManager.HttpStatus httpStatus, JSONObject result)
		             {
			if (httpStatus == HttpManager.HttpStatus.Ok)
			{
				bool success = result.GetBoolean ("success");
				int status = result.GetInt ("status");
				if (success)
				{
					LobbyUIManager.Instance.Refresh();
				}
				else
				{
					// The server's error can be an object or a list, and for a list the first
					// entry's message is used. If neither is present, the warning is shown with an
					// empty message.
					string message = string.Empty;
					if (result.GetJSONObject("error") != null)
					{
						message = result.GetJSONObject("error").GetString ("message");
					}
					else if (result.GetJSONList("error") != null)
					{
						List<JSONObject> error = result.GetJSONList("error");
						if (error.Count > 0)
						{
							message = error[0].GetString ("message");
						}
					}
					
					InfoPopup.ShowWarningPopup(message, true);
				}
			}
			else
			{
				ConnectErrorPopup.ShowRetryPopup(delegate() {_RoundReset();}, delegate() {});
			}
		});
	}
	
	public override void ShowUI()
	{
		base.ShowUI();

		base.gameObject.SetActive(true);
		
		// This is set directly instead of through SetFilterType, which would skip the rebuild when
		// the filter is already World. The icons are set by hand below for the same reason.
		m_filterType = RankingUI.FilterType.World;
		this.population.text = string.Format(LangPack.Get("EFC_All_Participants"), EFC.population);
		this.filterIcons[0].spriteName = "btn_efc_world_on";
		this.filterIcons[1].spriteName = "btn_efc_friends_off";
		this.UpdateInfo();
		
		this.rankingGrid.UpdateList(this.GetShowRankingItem(), 0, false);
		this.UpdateEFCInfo();
		this.rewardInfos.ShowUI();
	}
	public override void HideUI()
	{
		base.gameObject.SetActive(false);
	}
	public void UpdateEFCInfo()
	{
		if (!EFC.isCalc)
		{
			// Uses the largest unit that is not zero. For example, 1 day 3 hours 20 minutes uses
			// remainTimeText1 with all three values, 3 hours 20 minutes uses remainTimeText2, and
			// anything under an hour shows minutes only.
			TimeSpan span = EFC.endTime - Timef.time;
			if (span.Days > 0)
			{
				this.remainTime.text = string.Format(LangPack.Get("remainTimeText1"), span.Days, span.Hours, span.Minutes);
			}
			else if (span.Hours > 0)
			{
				this.remainTime.text = string.Format(LangPack.Get("remainTimeText2"), span.Hours, span.Minutes);
			}
			else
			{
				this.remainTime.text = string.Format(LangPack.Get("remainTimeText3"), span.Minutes);
			}
		}
		else
		{
			this.remainTime.text = string.Format(LangPack.Get("remainTimeText4"));
		}
	}
	/// <summary>
	/// Runs every frame while the object is active, so the countdown stays current without any
	/// timer.
	/// </summary>
	public void Update()
	{
		this.UpdateEFCInfo();
	}
	public void UpdateInfo()
	{
		this.population.text = string.Format(LangPack.Get("EFC_All_Participants"), EFC.population);

		//클리어 라운드가 없으면 버튼을 막고, 패널을 깨끗하게 비우고
		//막라운드는 '-'을 찍은다

		ImageLoader.DisplayImage(this.photo, User.myInfo.GetImgURL((int)User.Image_Type.FacePhoto), 0.5f, true);
		Util.ClampContentForNGUILabel(this.nameLabel, User.myInfo.fullname, "...");
		
		// The sprite tells apart the reset that OnClickResetBtn charges 3 stones for.
		if (EFC.resetCount > 0)
		{
			this.resetBtnImg.spriteName = "btn_round_reset_more";
		}
		else
		{
			this.resetBtnImg.spriteName = "btn_round_reset";
		}
		
		// resetBtn is enabled only here, so with clearRound at zero the reset flow cannot start.
		if (User.myInfo.clearRound > 0)
		{
			clearRound.text = string.Format("{0}", User.myInfo.clearRound);
			clearTime.text = this.ConvertMillisecondsToTime(User.myInfo.clearTime);
			this.resetBtn.isEnabled = true;
		}
		else
		{
			clearRound.text = "-";
			clearTime.text = "-";
			this.resetBtn.isEnabled = false;
		}
		
		// The rank is shown only when maximumClearRound is above zero; the value of rank itself is
		// not checked.
		if (User.myInfo.maximumClearRound > 0)
		{
			ranking.text = string.Format("{0}", User.myInfo.rank);
			maximumClearRound.text = string.Format("[1ee81e]{0}[-]", User.myInfo.maximumClearRound);
			maximumClearTime.text = string.Format("[1ee81e]{0}[-]", this.ConvertMillisecondsToTime(User.myInfo.maximumClearTime));
		}
		else
		{
			ranking.text = "-";
			maximumClearRound.text = "-";
			maximumClearTime.text = "-";
		}
	}

	public string ConvertMillisecondsToTime(long milliseconds)
	{
		// Drops the fraction of a second: 3723500 ms gives 3723 s, which becomes hour 1, min 2,
		// second 3 and the text "01 : 02 : 03". Hours are not capped at 24.
		long totalSecond	= Mathf.FloorToInt(milliseconds / 1000f);
		int hour			= Mathf.FloorToInt(totalSecond / 60 / 60);
		int min 			= Mathf.FloorToInt((totalSecond - (hour * 60 * 60)) / 60);
		int second			= (int)(totalSecond - (hour * 60 * 60) - (min * 60));
		
		return string.Format("{0:d2} : {1:d2} : {2:d2}", hour, min, second);
	}
	
	public void SetFilterType(RankingUI.FilterType filterType)
	{
		// Picking the tab that is already active does nothing and does not rebuild the grid.
		if (this.m_filterType != filterType)
		{
			this.m_filterType = filterType;
			// m_filterType is assigned first because GetShowRankingItem reads it.
			this.rankingGrid.UpdateList(this.GetShowRankingItem(), 0, false);
			switch (this.m_filterType)
			{
			case RankingUI.FilterType.World:
				this.filterIcons[0].spriteName = "btn_efc_world_on";
				this.filterIcons[1].spriteName = "btn_efc_friends_off";
				break;
			case RankingUI.FilterType.Friend:
				this.filterIcons[0].spriteName = "btn_efc_world_off";
				this.filterIcons[1].spriteName = "btn_efc_friends_on";
				break;
			}
		}
	}
	
	public List<User.FriendInfo> GetShowRankingItem()
	{
		List<User.FriendInfo> list = new List<User.FriendInfo>();
		if (list != null)
		{
			// World copies every entry of EFC.ranking. Friend keeps only friends whose best round
			// is above zero and adds the player under the same rule. A null source leaves the list
			// empty.
			switch (this.m_filterType)
			{
			case RankingUI.FilterType.World:
				if (EFC.ranking != null)
				{
					foreach (User.FriendInfo current in EFC.ranking.Values)
					{
						list.Add(current);
					}
				}
				break;
			case RankingUI.FilterType.Friend:
				if (User.myInfo != null && User.myInfo.friends != null)
				{
					foreach (User.FriendInfo current in User.myInfo.friends.Values)
					{
						if (current.maximumClearRound > 0)
						{
							list.Add(current);
						}
					}
					if (User.myInfo.maximumClearRound > 0)
					{
						list.Add(User.myInfo);
					}
				}
				break;
			}
		}
		// Sorts ascending by server rank. List.Sort is not stable, so entries with equal rank can
		// come out in any order.
		list.Sort(delegate(User.FriendInfo x, User.FriendInfo y)
		          {
			if (x.rank < y.rank)
			{
				return -1;
			}
			if (x.rank > y.rank)
			{
				return 1;
			}
			return 0;
		});
		// Gives dense positions within the shown list, with ties sharing a number: ranks 4, 4, 9
		// become localRanking 1, 1, 2. The value is written into the shared FriendInfo objects, so
		// the most recently built list sets it.
		int localRank = 1;
		for (int i = 0; i < list.Count; i++)
		{
			if (i > 0 && list[i - 1].rank != list[i].rank)
			{
				localRank++;
			}
			list[i].localRanking = localRank;
		}
		return list;
	}
	/// <summary>
	/// Keeps the current filter, unlike ShowUI, which resets it to World.
	/// </summary>
	public override void Refresh()
	{
		this.rankingGrid.UpdateList(this.GetShowRankingItem(), 0, false);
		this.UpdateInfo();
		this.rewardInfos.Refresh();
	}
	public enum FilterType
	{
		World,
		Friend
	}
}
