/*
 * Fills one reward row. It picks an icon by reward type, shows the amount (or, for units, the unit
 * name clipped to fit the label), and builds the rank text from LangPack's "Rank" format.
 */
using UnityEngine;
using System.Text;
public class RewardInfo : MonoBehaviour {
	public UILabel rankLabel;
	public UISprite rewardIcon;
	public UILabel rewardValue;

	public void SetInfo(int startRank, int endRank, TakeType rewardType, int rewardValue){
		switch(rewardType){
		case TakeType.gold:
			rewardIcon.spriteName = "message_icon_gold";
			this.rewardValue.text = string.Format ("{0}", rewardValue);
			break;
		case TakeType.stone:
			rewardIcon.spriteName = "message_icon_godstone";
			this.rewardValue.text = string.Format ("{0}", rewardValue);
			break;
		case TakeType.unit:
			rewardIcon.spriteName = "message_icon_character";
			// For units, rewardValue is an index into UnitTable.playerUnitDataList, not an amount.
			Util.ClampContentForNGUILabel(this.rewardValue, UnitTable.playerUnitDataList[rewardValue].name, "...");
			break;
		case TakeType.friendPoint:
			rewardIcon.spriteName = "message_icon_friendship";
			this.rewardValue.text = string.Format ("{0}", rewardValue);
			break;
		// Unknown types get a generic icon and leave the value label's existing text unchanged.
		default:
			rewardIcon.spriteName = "message_icon_admin";
			break;
		}
		
		StringBuilder sb = new StringBuilder ();
		sb.Append (string.Format (LangPack.Get ("Rank"), startRank));
		// Equal ranks show a single rank. Otherwise "~" follows, and an endRank of -1 leaves the
		// range open, so start 11 and end -1 give the formatted 11 followed by "~".
		if (startRank != endRank) {
			sb.Append ("~");
			if(endRank != -1){
				sb.Append (string.Format (LangPack.Get ("Rank"), endRank));
			}
		}
		rankLabel.text = sb.ToString ();
	}
}
