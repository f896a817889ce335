/*
 * Renders one message row in a scrolling list and lets the player claim the reward attached to it.
 * setLoad reads the bound Message and shows its text. It also shows a days-and-hours countdown
 * built from the remaining milliseconds, and an icon chosen by reward type. The accept button
 * sends the message id to the server, then refreshes the lobby UI whatever the outcome.
 * MessageObjectData is a separate holder for a message id, its text, and read and accept flags.
 */
using UnityEngine;
using System.Collections.Generic;

public class MessageObject : ListObjectBase
{
	public UISprite readIcon;
	public UIButton acceptButton;
	public UILabel messageLabel;
	public UILabel remainTimeLabel;

	/// <summary>
	/// Casts the list base's data to Message, so the row must be bound with a Message.
	/// </summary>
	private Message messageData { get { return (Message)data; } }

	public override void setLoad ()
	{
		messageLabel.text = Util.GetUTF8Encoding(messageData.text);

		// RemainMessageTime is treated as milliseconds. For example, 100,800,000 ms gives
		// remainDay 1, and the leftover 14,400,000 ms gives remainHours 4.
		int remainDay = (int)(messageData.RemainMessageTime () / 1000 / 60 / 60 / 24);
		int remainHours = (int)((messageData.RemainMessageTime () - remainDay * 60L * 60L * 24L * 1000L) / 1000 / 60 / 60);

		System.Text.StringBuilder remainTimeText = new System.Text.StringBuilder ();
		// The day part is added only when at least one full day remains, so under 24 hours shows
		// just the hours.
		if (remainDay > 0) {
			remainTimeText.Append (string.Format( LangPack.Get ("DTImeText"), remainDay) + " ");
		}
		remainTimeText.Append (string.Format (LangPack.Get ("MessageRemainText"), remainHours));
		remainTimeLabel.text = remainTimeText.ToString();
		switch (messageData.rewardType) {
		case TakeType.gold:
			readIcon.spriteName = "message_icon_gold";
			break;
		case TakeType.stone:
			readIcon.spriteName = "message_icon_godstone";
			break;
		case TakeType.unit:
			readIcon.spriteName = "message_icon_character";
			break;
		case TakeType.friendPoint:
			readIcon.spriteName = "message_icon_friendship";
			break;
		// Any reward type not listed above falls back to the admin icon.
		default:
			readIcon.spriteName = "message_icon_admin";
			break;
		}
	}

	public void OnClickAcceptButton () {
		SoundManager.instance.PlayUISound (SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString(), false);
		
		Message.AsseptMessage (messageData.id, (HttpManager.HttpStatus httpStatus, JSONObject result) => {
			bool success = result.GetBoolean ("success");
			int status = result.GetInt ("status");
			if(success) {
				User.myInfo.GetClearMissions();
				
				List<Achievement> clearAchievementList = User.myInfo.GetClearAchievements();
				if(clearAchievementList.Count > 0) {
					EffectPopup.ShowPopup("achievement", LangPack.Get("AchievementClear"));
				}
				
				SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.slotmachine_lever.ToString(), false);
			};
			
			// Runs whether or not the claim succeeded, so the lobby is redrawn either way.
			LobbyUIManager.Instance.Refresh ();
		});
	}
}

public class MessageObjectData : ListDataBase
{
	public int messageId{ private set; get;}
	public string messageString{ private set; get;}
	public bool isRead{ set; get;}
	public bool isAccept{ set; get;}

	public MessageObjectData(int messageId, string messageString, bool isRead, bool isAccept){
		this.messageId = messageId;
		this.messageString = messageString;
		this.isRead = isRead;
		this.isAccept = isAccept;
	}
}
