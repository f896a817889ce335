/*
 * Lobby panel for the player's level, experience gauge, name and photo, with buttons for the
 * mission list, achievements, coupon input and a rewarded video. ShowUI and Refresh fill the same
 * fields from User.myInfo. When it is null they fall back to level 0 and a hidden photo. Only
 * ShowUI closes the experience panel that ToggleExpValue opens.
 */
using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// 플레이어 정보표시 UI
/// </summary>
public class PlayerInfoUI : LobbyUI {
	/***** members *****/
	public UILabel userLevelLabel;
	public ChangeSliderAnimate userExpGauge;
	public UITexture userPhoto;
	public UISprite expPanel;
	public UILabel expLabel;
	public UILabel nameLabel;
	public GameObject missionButton;
	public UILabel missionTermLabel;
	public UILabel missionDescLabel;

	/***** functions *****/
	override public void ShowUI() {
		if(User.myInfo != null) {
			userLevelLabel.text = string.Format("{0}", User.myInfo.level);
			userExpGauge.SetValue(User.myInfo.GetCurrentExpPercent());
			userPhoto.gameObject.SetActive(true);
			nameLabel.text = User.myInfo.fullname;
			ImageLoader.DisplayImage(userPhoto, User.myInfo.GetImgURL((int)User.Image_Type.FacePhoto), 0.5f);
		}
		else {
			userLevelLabel.text = "0";
			userExpGauge.SetValue(0.0f);
			userPhoto.gameObject.SetActive(false);
		}
		HideExpValue();
	}

	public void ToggleExpValue() {
		if(expPanel.gameObject.activeSelf) {
			HideExpValue();
		}
		else {
			ShowExpValue();
		}
	}

	public void ShowExpValue() {
		if(User.myInfo) {
			SoundManager.instance.PlaySound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_scout.ToString());
			expPanel.gameObject.SetActive(true);
			if(User.myInfo.level < 99) {
				// GetDemandingExp(level - 1) is taken as the amount reached on entering this
				// level, so the label shows progress within the level. With thresholds 100 and 250
				// and exp 160 it reads 60 / 150.
				float demandExp = User.myInfo.GetDemandingExp(User.myInfo.level - 1);
				expLabel.text = string.Format("EXP : [00ff36]{0}[-] / {1}", User.myInfo.exp - demandExp, User.myInfo.GetDemandingExp(User.myInfo.level) - demandExp);
			}
			else {
				// Level 99 and above show MAX instead of a ratio.
				expLabel.text = string.Format("[00ff36]MAX[-]");
			}
			// The width follows the new text: printed width plus four font sizes. So 120 pixels of
			// text at size 20 gives a width of 200.
			expPanel.width = Mathf.RoundToInt(expLabel.printedSize.x + (expLabel.fontSize*4));
		}
	}

	public void HideExpValue() {
		expPanel.gameObject.SetActive(false);
	}

	override public void HideUI() {
		HideExpValue();
	}

	public void OnClickMission() {
		EarthKeeperPopupUI.ShowMissionListPopup(LobbyUIManager.Instance.uiCamera.transform);
	}

	public void OnClickAchievement() {
		LobbyUIManager.SetLobbyState(LobbyUIManager.LobbyState.Achievement);
	}

	public void OnClickCoupon() {
		InputPopup.ShowInputPopup(InputPopup.InputType.Coupon, null);
	}

	/// <summary>
	/// Shows a rewarded video; its reward is asked for only when the video was watched to the end.
	/// </summary>
	public void OnClickAD() {
		// Only a Finished result asks the server for the reward, so skipped or failed views do
		// nothing. The lobby refreshes on any server reply without checking its status.
		Advertisement.Show("rewardedVideo", new ShowOptions { resultCallback = (ShowResult result) => {
			if(result == ShowResult.Finished) {
				User.RequestADReward("rewardedVideo", (HttpManager.HttpStatus httpStatus, JSONObject json) => {
					LobbyUIManager.Instance.Refresh();
				});
			}
		}});
	}

	override public void Refresh() {
		if(User.myInfo != null) {
			userLevelLabel.text = string.Format("{0}", User.myInfo.level);
			userExpGauge.SetValue(User.myInfo.GetCurrentExpPercent());
			userPhoto.gameObject.SetActive(true);
			nameLabel.text = User.myInfo.fullname;
			ImageLoader.DisplayImage(userPhoto, User.myInfo.GetImgURL((int)User.Image_Type.FacePhoto), 0.5f);
		}
		else {
			userLevelLabel.text = "0";
			userExpGauge.SetValue(0.0f);
			userPhoto.gameObject.SetActive(false);
		}
	}
}
