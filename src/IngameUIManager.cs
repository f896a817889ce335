/*
 * Runs the battle screen's UI: it fits the UI camera to a fixed design aspect ratio, prepares and
 * resets the child widgets for a stage, and reacts to UI messages, the Escape key and the app
 * going to the background. Awake registers OnUIMessage and publishes the static Instance, and
 * OnDestroy undoes both. InitUI must run with the player's base camp before the widgets are used,
 * and ResetUI repeats the per-round part without the stage-specific setup. Pausing always goes
 * through StageManager.ChangeStageState first and then SetPause, which only updates the widgets
 * and overlays.
 */
using UnityEngine;

public class IngameUIManager : MonoBehaviour {

	public float ManualHeight;
	public float ManualWidth;
	public Camera uiCamera;
	public UIRoot uiRoot;

	public StatusUI         statusUI = null;
	public AttackButton     attackButton = null;
	public CreateMenu       createMenu = null;
	public HPGauge[]        hpGagueUI = null;
	public IngameScreenEffect   inGameScreenEffect;
	public TimeMission      timeMissionUI = null;
	public EFCTime          efcTimeUI = null;
	
	public TowerMissionUI   towerMissionUI;
	public StageTimer       stageTimer;
	public AlignTools       itemAlign;
	public ItemButton[]     itemButtons;
	public FriendButton     friendButton;
	public ResultScreen     resuleScreen;
	public PauseScreen 		pauseScreen;
	public GameObject pauseButton;
	
	/// <summary>
	/// Set in Awake and cleared in OnDestroy; a later instance's Awake replaces the earlier one.
	/// </summary>
	private static IngameUIManager s_instance = null;
	public static IngameUIManager Instance
	{
		get { return s_instance; }
	}

	void Awake() 
	{
		s_instance = this;
		UIMessageManager.AddReceiver(OnUIMessage);

		float barHeight = 0f;
		float barWidth = 0f;

		float newHeight = 1f;
		float newWidth = 1f;
		
		// The screen is narrower than the design ratio, so bars go above and below. For example, a
		// 1280x720 design on a 1024x768 screen gives newHeight 576/768 = 0.75 and barHeight 0.125.
		// Otherwise bars go at the sides: 2340x1080 gives newWidth 0.821 (rounded to three
		// decimals) and barWidth about 0.09.
		if ((float)Screen.width / (float)Screen.height < ManualWidth / ManualHeight) {
			newHeight = Mathf.RoundToInt (Screen.width * (ManualHeight / ManualWidth) / Screen.height * 1000) / 1000f;
			barHeight = (1 - newHeight) / 2f;

			newWidth = 1f;
			barWidth = 0f;
		}
		else {
			newWidth = Mathf.RoundToInt (Screen.height * (ManualWidth / ManualHeight) / Screen.width * 1000) / 1000f;
			barWidth = (1 - newWidth) / 2f;

			newHeight = 1f;
			barHeight = 0f;
		}


		// The rect is in fractions of the screen, centred by the bar offset on one axis.
		Util.SetScissorRect(uiCamera, new Rect (barWidth, barHeight, newWidth, newHeight));
		// On narrower screens this raises the reference height so the design width still fits:
		// 1024x768 gives 720 * 1280/960 = 960. Wider screens keep 720 through the Max.
		uiRoot.manualHeight = Mathf.FloorToInt (Mathf.Max (ManualHeight, ManualHeight * (ManualWidth / ((float)Screen.width * (ManualHeight / (float)Screen.height)))));
	}
	
	void OnDestroy()
	{
		UIMessageManager.RemoveReceiver(OnUIMessage);
		s_instance = null;
	}
	
	public void InitUI(BaseCampObject playerBaseCamp)
	{
		// hpGagueUI needs at least two entries: index 0 follows the player's base camp and index 1
		// the enemy's.
		createMenu.InitUI(playerBaseCamp);
		statusUI.InitUI(playerBaseCamp);
		attackButton.InitUI(playerBaseCamp);
		hpGagueUI[0].InitUI(playerBaseCamp);
		hpGagueUI[1].InitUI(ObjectManager.Instance.enemyBaseCamp);
		pauseButton.SetActive (!Synopsys.showSynopsys);
		
		switch(Stage.selectStageData.vConditionType) {
		case StageData.VConditionType.Capture:
			timeMissionUI.gameObject.SetActive(false);
            towerMissionUI.SetMaxTowerCount(Stage.selectStageData.towerCnt);
            towerMissionUI.SetTowerCaptureCount(0);
            // Stage IDs above 2000 show efcTimeUI, and all other IDs show stageTimer.
            efcTimeUI.gameObject.SetActive(Stage.selectStageData.stageID > 2000);
            stageTimer.gameObject.SetActive(Stage.selectStageData.stageID <= 2000);
			break;
			
		case StageData.VConditionType.Endure:
			timeMissionUI.gameObject.SetActive(true);
			towerMissionUI.gameObject.SetActive(false);
			timeMissionUI.SetTimeCount(Stage.selectStageData.vConditionValue);
            efcTimeUI.gameObject.SetActive(Stage.selectStageData.stageID > 2000);
            stageTimer.gameObject.SetActive(Stage.selectStageData.stageID <= 2000);
			break;
			
		default:
			timeMissionUI.gameObject.SetActive(false);
			towerMissionUI.gameObject.SetActive(false);
            efcTimeUI.gameObject.SetActive(Stage.selectStageData.stageID > 2000);
            stageTimer.gameObject.SetActive(Stage.selectStageData.stageID <= 2000);
			break;
		}
        // Both timers are initialised whichever one is active. efcTimeUI gets the ID modulo 2000,
        // so stage 2015 gives 15.
        efcTimeUI.Init(Stage.selectStageData.stageID % 2000);
		stageTimer.Init ();
		
		inGameScreenEffect.StopScreenEffect();
		inGameScreenEffect.HideResultText();
		resuleScreen.HideUI();
		pauseScreen.HideUI();
		
		// The list is cleared first so repeated calls don't add the same buttons twice.
		itemAlign.AlignItems.Clear();

		for(int i = 0 ; i < itemButtons.Length ; ++i)
		{
			// ShowButton runs before the activeSelf check, so alignment uses whatever visibility
			// ShowButton left. Buttons with equipSlotId 3 are never aligned.
			itemButtons[i].ShowButton();

			if(itemButtons[i].gameObject.activeSelf && itemButtons[i].equipSlotId != 3)
			{
				itemAlign.AlignItems.Add(itemButtons[i].GetComponent<AlignItem>());
			}
		}
		itemAlign.SetAllign();
		
		friendButton.ShowButton();
	}
	
	/// <summary>
	/// Repeats InitUI's overlay, popup and item-button steps for a new round. It also refreshes the
	/// status panel, but leaves the mission widgets and timers as they are.
	/// </summary>
	public void ResetUI()
	{
		inGameScreenEffect.StopScreenEffect();
		inGameScreenEffect.HideResultText();
		
		UpdateStatusUI();
		resuleScreen.HideUI();
		pauseScreen.HideUI();
		
		itemAlign.AlignItems.Clear();
		for(int i = 0 ; i < itemButtons.Length ; ++i)
		{
			itemButtons[i].ShowButton();

			if(itemButtons[i].gameObject.activeSelf && itemButtons[i].equipSlotId != 3)
			{
				itemAlign.AlignItems.Add(itemButtons[i].GetComponent<AlignItem>());
			}
		}
		itemAlign.SetAllign();
		
		friendButton.ShowButton();
	}
	
	public void UpdateStatusUI() {
		statusUI.UpdateBaseCampInfo();
	}
	
	/// <summary>
	/// Changes no game state; callers switch StageManager to Pause or Play before calling this.
	/// </summary>
	public void SetPause(bool pause) 
	{
		createMenu.SetPause(pause);
		statusUI.SetPause(pause);
		attackButton.SetPause(pause);

		if (pause) {
			pauseScreen.ShowUI();
			inGameScreenEffect.ShowBlackScreen();
		}
		else {
			pauseScreen.HideUI();
			inGameScreenEffect.HideBlackScreen();
		}
	}
	
	public void AttackFail() 
	{
		attackButton.AttackFail();
	}
	
	public void ScreenEffect(IngameScreenEffect.ScreenEffectType effectType) {
		inGameScreenEffect.PlayScreenEffect(effectType);
	}
	
	public void ShowResultScreen() {
		resuleScreen.SetUI();
	}

	/// <summary>
	/// The battle's UI messages: pause and resume, leaving the stage, the unit buttons, the item
	/// and summon buttons, and sending the result.
	/// </summary>
	void OnUIMessage(UIMessageID messageID, object[] param)
	{
		switch (messageID) {
			case UIMessageID.OnClickPause:
				// The pause button and resume both send it: it toggles play and pause.
				if (StageManager.Instance.currentState == StageManager.StageState.Play) {
					StageManager.Instance.ChangeStageState(StageManager.StageState.Pause);
					SetPause(true);
				}
				else if (StageManager.Instance.currentState == StageManager.StageState.Pause) {
					StageManager.Instance.ChangeStageState(StageManager.StageState.Play);
					SetPause(false);
				}
				break;
			case UIMessageID.OnClickExit:
				SceneManager.LoadLobbySceneToWorldMap();
				break;
			case UIMessageID.OnClickCreateButton:
				// param: the index of the unit slot.
				ObjectManager.Instance.playerBaseCamp.RespawnUnit((int)param[0]);
				break;
			case UIMessageID.OnClickSummon:
				ObjectManager.Instance.SummonUnit(ObjectManager.Instance.playerBaseCamp);
				break;
			case UIMessageID.OnClickItemUse:
			{
				// param: the equipped item; it hits the enemy's side, and is kept for the result.
				Item item = (Item)param[0];
				// The id is recorded before the switch, so item types with no case below still
				// count in the result's used-item list.
				StageManager.Instance.useItemId.Add(item.itemId);
				switch ((ItemObject.ItemType)item.itemId) {
					case ItemObject.ItemType.FireBall:
						SoundManager.instance.PlaySound(SoundManager.SoundType.ingame, SoundManager.ingameSoundName.item_fireball_1.ToString(), false);
						ObjectManager.Instance.ShowFireBall(TObject.CampType.Player);
						break;
					case ItemObject.ItemType.StopTime:
						SoundManager.instance.PlaySound(SoundManager.SoundType.ingame, SoundManager.ingameSoundName.item_stoptime.ToString(), false);
						StageManager.Instance.ChangeSubState(StageManager.StageSubState.PlayerBlizzard, item.itemData.value);
						break;
					case ItemObject.ItemType.Nuclear:
						SoundManager.instance.PlaySound(SoundManager.SoundType.ingame, SoundManager.ingameSoundName.item_nuclear_1.ToString(), false);
						ObjectManager.Instance.ShowNuclear();
						break;
					case ItemObject.ItemType.AttackAura:
						StageManager.Instance.ChangeSubState(StageManager.StageSubState.PlayerAttackAura, item.itemData.value);
						break;
					case ItemObject.ItemType.DefenseAura:
						StageManager.Instance.ChangeSubState(StageManager.StageSubState.PlayerDefenceAura, item.itemData.value);
						break;
					case ItemObject.ItemType.WindStorm:
						SoundManager.instance.PlaySound(SoundManager.SoundType.ingame, SoundManager.ingameSoundName.item_windstorm.ToString(), false);
						ObjectManager.Instance.ShowWindStorm(TObject.CampType.Enemy);
						break;
				}
				break;
			}
			case UIMessageID.SendResult:
				// The bonus NPC counts as a success when it is still alive at the win; the clear time
				// is the player's base camp's active time in milliseconds. The answer names the reward unit.
				User.GameEnd(StageManager.Instance.isWin, StageManager.Instance.captureCount, StageManager.Instance.useItemId.ToArray(),
					StageManager.Instance.isWin && ObjectManager.Instance.isNpcLive, (long)(ObjectManager.Instance.playerBaseCamp.activeTimer * 1000), resuleScreen.ShowRewardUnit);
				break;
		}
	}
	
	
	#region State Changer
	/// <summary>
	/// Escape is ignored while a level or the loading screen is loading; otherwise it plays the
	/// button sound and acts as "back".
	/// </summary>
	private void LateUpdate() {
		if(!SceneManager.Instance.isLoadLevel &&
			!SceneManager.Instance.loadingScreen.isShowLoadingScreen &&
			Input.GetKeyDown(KeyCode.Escape)) {
			
			SoundManager.instance.PlaySound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString(), false);
			GoBackState();
		}
	}

	/// <summary>
	/// Handles one back action, taking the first match in a fixed order: simple popups, the popup
	/// stack, the tutorial, the input popup, then the game itself.
	/// </summary>
	public void GoBackState() {

		//Is On Popup or not
		int sortOrder = 0;
		// If the top stack entry has no panel, sortOrder stays 0 and the checks below see no
		// stacked popup in front.
		if(EarthKeeperPopupUI.popupStack.Count > 0 && EarthKeeperPopupUI.popupStack[EarthKeeperPopupUI.popupStack.Count-1].popupPanel != null) {
			//EarthKeeperPopupUI 이 생성되어있을경우.
			sortOrder = EarthKeeperPopupUI.popupStack[EarthKeeperPopupUI.popupStack.Count-1].popupPanel.sortingOrder;
		}

		//Worth Check
		if(InfoPopup.Instance != null && sortOrder <= 500) {
			InfoPopup.Instance.OnClickClose();
		}
		else if(ConnectErrorPopup.Instance != null && sortOrder <= 500) {
			ConnectErrorPopup.Instance.OnClickCancelButton();
		}
		else if(NoticePopup.Instance != null && sortOrder <= 500) {
			NoticePopup.Instance.OnClickClose();
		}

		//Is on EKPupUp
		else if(EarthKeeperPopupUI.popupStack.Count > 0) {
			EarthKeeperPopupUI.HidePopup();
		}
		
		//TutorialScreen
		else if(TutorialScreen.isShow) {
			// Back moves the tutorial to its next step rather than closing it.
			TutorialScreen.Instance.OnCleckNextButton();
		}
				
		//InputPopup
		else if(InputPopup.Instance != null) {
			InputPopup.Instance.OnClickClose();
		}
		
		//In Game
		else if(!Synopsys.showSynopsys) {
			if(StageManager.Instance.currentState == StageManager.StageState.Pause) {
				StageManager.Instance.ChangeStageState(StageManager.StageState.Play);
				Instance.SetPause(false);
			}
			else if(StageManager.Instance.currentState == StageManager.StageState.Play) {
				StageManager.Instance.ChangeStageState(StageManager.StageState.Pause);
				Instance.SetPause(true);
			}
			else if(StageManager.Instance.currentState == StageManager.StageState.Result) {
				// On the result screen, and during the synopsis below, back asks for confirmation
				// and quits the application on "yes".
				EarthKeeperPopupUI.ShowYesNoPopup(LangPack.Get("ExitPopup"), delegate() {
					Application.Quit();
				}, null, uiCamera.transform);
			}
		}
		//Synopsys
		else {
			EarthKeeperPopupUI.ShowYesNoPopup(LangPack.Get("ExitPopup"), delegate() {
				Application.Quit();
			}, null, uiCamera.transform);
		}
	}
	#endregion
	
	
	#region Application Pause State
	/// <summary>
	/// Unity calls this when the app goes to or returns from the background.
	/// </summary>
	public void OnApplicationPause(bool paused) {

		//Game
		if(!Synopsys.showSynopsys && StageManager.Instance.currentState == StageManager.StageState.Play) {

			//Tutorial
			if(TutorialScreen.isShow) {
				// The tutorial is hidden on both backgrounding and return.
				TutorialScreen.Instance.HideScreen();
			}

			//Pause
			if(paused) {
				// Backgrounding pauses the battle; on return nothing resumes it, so the player
				// comes back to the pause screen.
				StageManager.Instance.ChangeStageState(StageManager.StageState.Pause);
				Instance.SetPause(true);
			}
			//Run
			else {
				//Ingame 일때 Resume 진입시 전투 재개가 아닌 일시정지 상태 진입으로 변경
			}
		}

		// Analytics is told about deactivation and activation in every state, not only during
		// battle.
		if (paused) {
			Toast.Analytics.GameAnalytics.traceDeactivation();
		} else {
			Toast.Analytics.GameAnalytics.traceActivation();
		}
	}
	
	public void OnApplicationQuit() {
		Toast.Analytics.GameAnalytics.traceDeactivation();
	}
	#endregion
}
