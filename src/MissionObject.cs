/*
 * Renders one mission row and lets the player claim its reward. setLoad builds the description
 * from localisation keys named after the mission type and the reward type, and reads current
 * progress from the player's records. It then picks one of three states: reward taken, cleared and
 * claimable, or in progress with a bar. The accept button sends the mission to the server. On
 * success it shows a reward popup worded for the reward type and checks for newly cleared
 * achievements. In every case it then refreshes the lobby.
 */
using UnityEngine;
using System.Collections.Generic;

public class MissionObject : ListObjectBase
{
	public UISprite missionIcon;

	public UIButton acceptButton;
	public GameObject completeIcon;

	public UISlider progress;
	public UILabel progressText;
	public UILabel messageLabel;

	private Mission mission{ get { return (Mission)data; } }

	public override void setLoad ()
	{
		System.Text.StringBuilder messageText = new System.Text.StringBuilder ();

		// Keys are built from enum names; for example, type playCount looks up Mission_playCount
		// and formats it with target. The reward line is appended straight after with no
		// separator.
		messageText.Append (string.Format (LangPack.Get (string.Format ("Mission_{0}", mission.type.ToString ())), mission.target));
		messageText.Append (string.Format (LangPack.Get (string.Format ("Take_{0}", mission.takeType.ToString ())), mission.takeValue));
		messageLabel.text = messageText.ToString ();

		int maxCount = mission.target;
		int nowCount = 0;
		string missionSprite = string.Empty;
		// A term of 0 reads the all-time record, and any other term reads today's record. Types
		// not listed leave nowCount at 0 and the sprite empty.
		switch (mission.type) {
		case Mission.MissionType.playCount:
			nowCount = User.myInfo.userRecord.playCount ((mission.term == 0) ? Record.RecordType.Total : Record.RecordType.ToDay);
			missionSprite = "mission_icon_stage";
			break;
		case Mission.MissionType.winCount:
			nowCount = User.myInfo.userRecord.winCount ((mission.term == 0) ? Record.RecordType.Total : Record.RecordType.ToDay);
			missionSprite = "mission_icon_stage";
			break;
		case Mission.MissionType.loseCount:
			nowCount = User.myInfo.userRecord.loseCount ((mission.term == 0) ? Record.RecordType.Total : Record.RecordType.ToDay);
			missionSprite = "mission_icon_stage";
			break;
		case Mission.MissionType.efcPlayCount:
			nowCount = User.myInfo.userRecord.efcPlayCount ((mission.term == 0) ? Record.RecordType.Total : Record.RecordType.ToDay);
			missionSprite = "mission_icon_efc";
			break;
		case Mission.MissionType.efcWinCount:
			nowCount = User.myInfo.userRecord.efcWinCount ((mission.term == 0) ? Record.RecordType.Total : Record.RecordType.ToDay);
			missionSprite = "mission_icon_efc";
			break;
		case Mission.MissionType.efcLoseCount:
			nowCount = User.myInfo.userRecord.efcLoseCount ((mission.term == 0) ? Record.RecordType.Total : Record.RecordType.ToDay);
			missionSprite = "mission_icon_efc";
			break;
		case Mission.MissionType.captureCount:
			nowCount = User.myInfo.userRecord.captureCount ((mission.term == 0) ? Record.RecordType.Total : Record.RecordType.ToDay);
			missionSprite = "mission_icon_tower";
			break;
		case Mission.MissionType.buyItemCount:
			// buyItemCount and obtainGold set no sprite, so the icon name stays empty.
			nowCount = User.myInfo.userRecord.buyItemCount ((mission.term == 0) ? Record.RecordType.Total : Record.RecordType.ToDay);
			break;
		case Mission.MissionType.reinfoceCount:
			nowCount = User.myInfo.userRecord.reinforceCount ((mission.term == 0) ? Record.RecordType.Total : Record.RecordType.ToDay);
			missionSprite = "mission_icon_fusion";
			break;
		case Mission.MissionType.obtainGold:
			nowCount = User.myInfo.userRecord.obtainGold ((mission.term == 0) ? Record.RecordType.Total : Record.RecordType.ToDay);
			break;
		case Mission.MissionType.drawCount:
			nowCount = User.myInfo.userRecord.drawCount ((mission.term == 0) ? Record.RecordType.Total : Record.RecordType.ToDay);
			missionSprite = "mission_icon_recruit";
			break;
		case Mission.MissionType.efcRoundClear:
			// Round-clear missions compare against the best round reached rather than a counter
			// from the record.
			nowCount = User.myInfo.maximumClearRound;
			missionSprite = "mission_icon_efc";
			break;
		}

		missionIcon.spriteName = missionSprite;
		// A count above zero is wrapped in NGUI colour tags. For example, 3 of 10 shows a coloured
		// 3/10, while 0 shows a plain 0/10.
		progressText.text = string.Format (nowCount > 0 ? "[03f302ff]{0}[-]/{1}" : "{0}/{1}", nowCount, maxCount);

		completeIcon.SetActive (mission.acceptReward);
		// acceptReward is checked before clear, so a mission whose reward was taken shows the
		// complete icon and no button.
		if (mission.acceptReward) {
			progress.gameObject.SetActive (false);
			acceptButton.gameObject.SetActive (false);
		} else if (mission.clear) {
			progress.gameObject.SetActive (false);
			acceptButton.gameObject.SetActive (true);
		} else {
			// Float division gives the bar fill; for example, 3 of 10 gives 0.3.
			progress.value = ((float)nowCount / (float)maxCount);
			progress.gameObject.SetActive (true);
			acceptButton.gameObject.SetActive (false);
		}
	}

	public void OnClickAcceptButton () {
		SoundManager.instance.PlayUISound (SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString(), false);
		
		Mission.AsseptReward (mission, (HttpManager.HttpStatus httpStatus, JSONObject result) => {
			bool success = result.GetBoolean ("success");
			int status = result.GetInt ("status");
			if(success) {
				string desc = string.Empty;
				switch (mission.takeType) {
				case TakeType.friendPoint:
					desc = string.Format(LangPack.Get ("PopupDesc_MissionFriendShip"), mission.takeValue);
					break;
				case TakeType.gold:
					desc = string.Format(LangPack.Get ("PopupDesc_MissionGold"), mission.takeValue);
					break;
				case TakeType.item:
					// takeValue is used here as the key into the item table, and below as a unit
					// id. Both cases share the PopupDesc_MissionUnit text.
					desc = string.Format(LangPack.Get ("PopupDesc_MissionUnit"), ItemTable.itemDataList [mission.takeValue].name);
					break;
				case TakeType.star:
					desc = string.Format(LangPack.Get ("PopupDesc_MissionStar"), mission.takeValue);
					break;
				case TakeType.stone:
					desc = string.Format(LangPack.Get ("PopupDesc_MissionGodStone"), mission.takeValue);
					break;
				case TakeType.unit:
					desc = string.Format(LangPack.Get ("PopupDesc_MissionUnit"), UnitTable.GetUnitData(mission.takeValue).name);
					break;
				}

				// Reward types not handled above leave desc empty, but the popup is still shown.
				InfoPopup.ShowMessagePopup(LangPack.Get ("PopupTitle_MissionReward"), desc, false, false);

				List<Achievement> clearAchievementList = User.myInfo.GetClearAchievements();
				if(clearAchievementList.Count > 0) {
					EffectPopup.ShowPopup("achievement", LangPack.Get("AchievementClear"));
				}

				SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.slotmachine_lever.ToString(), false);
			};

			// Runs on failure too, so the lobby is redrawn either way.
			LobbyUIManager.Instance.Refresh ();
		});
	}
}
