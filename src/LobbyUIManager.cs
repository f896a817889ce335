using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Root of the Lobby scene: holds the lobby screens, shows the ones of the current LobbyState and
/// hides the others, and receives the lobby's UI messages. The state is static, so it can be set
/// before the Lobby scene is loaded (SceneManager.LoadLobbySceneTo...); the scene's manager shows
/// it when it starts, None meaning the title (Login). Before a screen is shown, the user data it
/// shows is fetched with User.myInfo.UpdateDetailInfo.
/// </summary>
public class LobbyUIManager : MonoBehaviour
{
	public enum LobbyState
	{
		None,
		Login,
		Main,
		MyTeam,
		Recruit,
		Collect,
		CollectGroup,
		Tatic,
		Friends,
		Achievement,
		EFC,
		Map,
		Ready,
		GameStart,
		Option,
	}

	private static LobbyUIManager s_instance;
	private static LobbyState s_currentState = LobbyState.None;
	// Whether this login's main screen has opened its popups (ShowMainPopups); the title clears it.
	private static bool s_mainPopupsShown;

	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so it is null outside the Lobby scene.
	/// </summary>
	public static LobbyUIManager Instance
	{
		get { return s_instance; }
	}

	public Camera uiCamera;
	public TitleUI titleUI;
	public TopMenuUI topMenuUI;
	public PlayerInfoUI playerInfoUI;
	public SpaceShipUnitButtons spaceShipUnitButtons;
	public MyTeam myTeam;
	public TacticUI tacticUI;
	public FriendListUI friendListUI;
	public AchievementUI achievementUI;
	public RankingUI rankingUI;
	public EFCButton efcButton;
	public SelectWindow itemSelectWindow;
	public SelectWindow friendSelectWindow;
	public LobbyPopupUI lobbyPopupUI;

	public LobbyState currentState
	{
		get { return s_currentState; }
	}

	void Awake()
	{
		s_instance = this;
		UIMessageManager.AddReceiver(OnUIMessage);
	}

	void Start()
	{
		SetLobbyState(s_currentState == LobbyState.None ? LobbyState.Login : s_currentState);
	}

	void OnDestroy()
	{
		UIMessageManager.RemoveReceiver(OnUIMessage);
		s_instance = null;
	}

	public static void SetLobbyState(LobbyState lobbyState)
	{
		s_currentState = lobbyState;

		if (s_instance != null)
		{
			s_instance.ChangeState(lobbyState);
		}
	}

	/// <summary>
	/// The lobby menu's friends button.
	/// </summary>
	public void OnClickFriends()
	{
		SetLobbyState(LobbyState.Friends);
	}

	void ChangeState(LobbyState lobbyState)
	{
		if (User.myInfo == null)
		{
			ShowState(lobbyState);
			return;
		}

		// The screens are shown when the fetch ends, also after a failed one (with the data held
		// so far), unless another state was set or the scene was left meanwhile.
		User.myInfo.UpdateDetailInfo(lobbyState, (bool success) =>
		{
			if (s_currentState == lobbyState && s_instance == this)
			{
				ShowState(lobbyState);
			}
		});
	}

	void ShowState(LobbyState lobbyState)
	{
		// A lobby popup belongs to the screen it was opened on.
		if (lobbyPopupUI.IsActive)
		{
			lobbyPopupUI.HidePopup();
		}

		if (lobbyState == LobbyState.None || lobbyState == LobbyState.Login)
		{
			ShowScreen(topMenuUI, false);
		}
		else
		{
			topMenuUI.gameObject.SetActive(true);
			topMenuUI.ShowUI(true, lobbyState != LobbyState.Main, lobbyState == LobbyState.Main);
		}

		ShowScreen(titleUI, lobbyState == LobbyState.Login);
		ShowScreen(playerInfoUI, lobbyState == LobbyState.Main);
		efcButton.gameObject.SetActive(lobbyState == LobbyState.Main);
		ShowScreen(spaceShipUnitButtons, lobbyState == LobbyState.Main);
		ShowScreen(myTeam, lobbyState == LobbyState.MyTeam);
		ShowScreen(tacticUI, lobbyState == LobbyState.Tatic);
		ShowScreen(friendListUI, lobbyState == LobbyState.Friends);
		ShowScreen(achievementUI, lobbyState == LobbyState.Achievement);
		ShowScreen(rankingUI, lobbyState == LobbyState.EFC);
		ShowScreen(itemSelectWindow, lobbyState == LobbyState.Ready || lobbyState == LobbyState.GameStart);
		ShowScreen(friendSelectWindow, lobbyState == LobbyState.Ready || lobbyState == LobbyState.GameStart);

		// These two are loaded under this object on first use and destroyed when hidden.
		if (lobbyState == LobbyState.Recruit)
		{
			RecruitUI.instance.ShowUI();
		}
		else if (RecruitUI.HasInstance)
		{
			RecruitUI.instance.HideUI();
		}

		if (lobbyState == LobbyState.Collect || lobbyState == LobbyState.CollectGroup)
		{
			CollectUI.instance.ShowUI();
		}
		else if (CollectUI.HasInstance)
		{
			CollectUI.instance.HideUI();
		}

		// The world map is added over the lobby for the Map state and removed when another is shown.
		if (lobbyState != LobbyState.Map && WorldMapScript.Instance != null)
		{
			Destroy(WorldMapScript.Instance.gameObject);
		}

		switch (lobbyState)
		{
			case LobbyState.Login:
				s_mainPopupsShown = false;
				break;
			case LobbyState.Main:
				efcButton.ShowUI();
				// The store is connected once ProductTable is loaded, which it builds its products from.
				BillingManager.LoadStore(null);
				if (!s_mainPopupsShown)
				{
					s_mainPopupsShown = true;
					ShowMainPopups();
				}
				// The CRM offer, if any, at most once in its showDelayTerm (hours).
				CRM.CRMData crmData = User.myInfo.crm.GetCRMData();
				if (crmData != null && Timef.time >= PlayerPrefsManager.GetShowTimeForCRM().AddHours(User.myInfo.crm.showDelayTerm))
				{
					NoticePopup.ShowPopup(crmData.productId, LangPack.langType == LangPack.LangType.KOR ? crmData.imgUrl : crmData.imgUrlEng, crmData);
				}
				break;
			case LobbyState.Map:
				// Called while the Lobby scene may still be loading: the world map is added on top
				// of it.
				SceneManager.LoadWorldMapAdditive();
				break;
			case LobbyState.Option:
				lobbyPopupUI.ShowPopup(LobbyPopupUI.PopupType.SettingPopup);
				break;
			case LobbyState.GameStart:
				// A user who has not seen the story sees it before the first battle; its battle is stage 1001.
				if (!PlayerPrefsManager.IsSeenSynopsys())
				{
					PlayerPrefsManager.SetSeenSynopsys();
					Synopsys.StartSynopsys();
					break;
				}
				User.GameStart((HttpManager.HttpStatus httpStatus, JSONObject result) =>
				{
					if (httpStatus == HttpManager.HttpStatus.Ok)
					{
						if (result.GetBoolean("success"))
						{
							SceneManager.LoadIngameScene();
						}
						else
						{
							InfoPopup.ShowWarningPopup(GetErrorMessage(result));
							SetLobbyState(LobbyState.Ready);
						}
					}
					else
					{
						ConnectErrorPopup.ShowRetryPopup(() =>
						{
							SetLobbyState(LobbyState.GameStart);
						}, () =>
						{
							SetLobbyState(LobbyState.Ready);
						});
					}
				});
				break;
		}
	}

	/// <summary>
	/// The popups that the main screen opens once a login, from what the server sent: for each running
	/// event its notice (NoticePopup, unless the player chose not to see it again today) and the unit it
	/// features (FullScreenPopup), the notice board (MainNoticePopup) while there are notices, and the
	/// attendance when this login was the day's first.
	/// </summary>
	void ShowMainPopups()
	{
		foreach (EventData eventData in User.myInfo.events.Values)
		{
			if (!eventData.isOnEvent())
			{
				continue;
			}
			NoticePopup.ShowPopup(eventData.id, string.Format("{0}/notice/event?id={1}", Config.BASE_URL, eventData.id));
			UnitData unitData = eventData.datas.Count > 0 ? UnitTable.GetUnitData(eventData.datas[0]) : null;
			if (unitData != null)
			{
				FullScreenPopup.ShowUnitInfoPopup(string.Format("title_{0}", eventData.type), "btn_ok", LangPack.Get(string.Format("Event_{0}", eventData.type)), unitData, null, uiCamera.transform);
			}
		}

		if (User.myInfo.noticeCount > 0)
		{
			EarthKeeperPopupUI.ShowMainNoticePopup(uiCamera.transform);
		}

		if (User.myInfo.attendance > 0)
		{
			EarthKeeperPopupUI.ShowAttendancePopup(User.myInfo.attendance, null, null, uiCamera.transform);
		}
	}

	/// <summary>
	/// Shows a screen (activating it first), or hides one that is shown and deactivates it.
	/// </summary>
	static void ShowScreen(LobbyUI screen, bool isShow)
	{
		if (isShow)
		{
			screen.gameObject.SetActive(true);
			screen.ShowUI();
		}
		else if (screen.gameObject.activeSelf)
		{
			screen.HideUI();
			screen.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Redraws what is shown from User.myInfo: the top menu, the screens of the current state, the
	/// open lobby popup and the open popups.
	/// </summary>
	public void Refresh()
	{
		if (topMenuUI.isShow)
		{
			topMenuUI.Refresh();
		}

		RefreshScreen(playerInfoUI);
		if (efcButton.gameObject.activeSelf)
		{
			efcButton.RefreshUI();
		}
		RefreshScreen(spaceShipUnitButtons);
		RefreshScreen(myTeam);
		RefreshScreen(tacticUI);
		RefreshScreen(friendListUI);
		RefreshScreen(achievementUI);
		RefreshScreen(rankingUI);
		RefreshScreen(itemSelectWindow);
		RefreshScreen(friendSelectWindow);

		if (RecruitUI.HasInstance)
		{
			RecruitUI.instance.Refresh();
		}

		if (CollectUI.HasInstance)
		{
			CollectUI.instance.Refresh();
		}

		if (lobbyPopupUI.CurrentPopupType != LobbyPopupUI.PopupType.OutOfIndex)
		{
			lobbyPopupUI.Refresh();
		}

		EarthKeeperPopupUI.RefreshAll();
	}

	static void RefreshScreen(LobbyUI screen)
	{
		if (screen.gameObject.activeSelf)
		{
			screen.Refresh();
		}
	}

	/// <summary>
	/// The lobby's UI messages whose work has no screen of its own that would be alive to receive
	/// them.
	/// </summary>
	void OnUIMessage(UIMessageID messageID, object[] param)
	{
		switch (messageID)
		{
			case UIMessageID.ShowLobbyPopup:
				// param: the popup type as an int, then what the popup shows (none from a UIButtonMessageSender).
				lobbyPopupUI.ShowPopup((LobbyPopupUI.PopupType)(int)param[0], param.Length > 1 ? param[1] : null);
				break;
			case UIMessageID.HideLobbyPopup:
				lobbyPopupUI.HidePopup();
				break;
			case UIMessageID.ShowMyTeamUI:
				// param: the unit to level up, if any.
				myTeam.levelUpUnit = param.Length > 0 ? param[0] as Unit : null;
				SetLobbyState(LobbyState.MyTeam);
				break;
			case UIMessageID.StartEFC:
				SetLobbyState(LobbyState.EFC);
				break;
			case UIMessageID.ShowFriendInfoPopup:
				EarthKeeperPopupUI.ShowFriendInfoPopup(uiCamera.transform, (User.FriendInfo)param[0]);
				break;
			case UIMessageID.SendFriendShip:
				Message.SendFP((User.FriendInfo)param[0], (HttpManager.HttpStatus httpStatus, JSONObject result) =>
				{
					Refresh();
				});
				break;
			case UIMessageID.BuySlot:
				EquipSlot.BuySlot();
				break;
			case UIMessageID.BuyChip:
			{
				// param: the recruit product id, drawn as the chip; the answer's "unitIds" are the
				// units drawn, which the recruit popup spins to.
				int productID = (int)param[0];
				Unit.DrawUnit(productID, false, (HttpManager.HttpStatus httpStatus, JSONObject result) =>
				{
					if (result.GetBoolean("success"))
					{
						Refresh();
						lobbyPopupUI.ShowPopup(LobbyPopupUI.PopupType.RecruitPopup, productID, result.GetIntList("unitIds").ToArray());
					}
					else
					{
						InfoPopup.ShowWarningPopup(GetErrorMessage(result));
					}
				});
				break;
			}
			case UIMessageID.ClearItem:
				// param: the item or summon to take off the game-ready slots.
				if (param[0] is Item)
				{
					User.myInfo.equipSlot.EquipItem(User.myInfo.equipSlot.GetItemEquipSlotIndex((Item)param[0]), null);
				}
				else
				{
					User.myInfo.equipSlot.EquipSummon(null);
				}
				Refresh();
				break;
		}
	}

	/// <summary>
	/// The text for a refused request: the language pack's "ErrorMessage{status}" if it has one,
	/// otherwise the server's error message (an object, or the first of a list), otherwise empty.
	/// </summary>
	public static string GetErrorMessage(JSONObject result)
	{
		int status = result.GetInt("status");
		if (LangPack.ContainsKey(string.Format("ErrorMessage{0}", status)))
		{
			return LangPack.Get(string.Format("ErrorMessage{0}", status));
		}

		if (result.GetJSONObject("error") != null)
		{
			return result.GetJSONObject("error").GetString("message");
		}

		List<JSONObject> errorList = result.GetJSONList("error");
		if (errorList != null && errorList.Count > 0)
		{
			return errorList[0].GetString("message");
		}

		return string.Empty;
	}
}
