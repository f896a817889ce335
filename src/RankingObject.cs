/*
 * Renders one ranking row for a friend: a medal or rank number, an alternating background, the
 * name clipped to fit, level, photo, best round and best clear time. The info button forwards the
 * friend's info as a UI message to open a popup.
 */
using UnityEngine;

public class RankingObject : ListObjectBase
{
	public UILabel rank;
	public UISprite medal;
	public UITexture photo;
	public UILabel name;
	public UILabel lv;

	public UIButton viewButton;

	public UILabel clearRound;
	public UILabel clearTime;

	public UISprite bg;
	private bool isBlackBG = true;

	private RankingData rankingData { get { return (RankingData)data; } }

	public override void setLoad ()
	{
		if (rankingData.friendInfo != null) {
			// Local rankings below 4 get a medal: 1 is gold, 2 is silver, and any other is bronze.
			// Higher ranks show the number instead.
			if (rankingData.friendInfo.localRanking < 4) {
				medal.gameObject.SetActive (true);
				rank.gameObject.SetActive (false);

				medal.spriteName = (rankingData.friendInfo.localRanking == 1) ? "1_gold" : (rankingData.friendInfo.localRanking == 2) ? "2_silver" : "3_bronze";
			} else {
				medal.gameObject.SetActive (false);
				rank.gameObject.SetActive (true);

				rank.text = string.Format ("{0}", rankingData.friendInfo.localRanking);
			}

			bool isBlack = (index % 2 == 0);
			// isBlackBG remembers the sprite set last time, so the background is reassigned only
			// when the row's index parity differs. Even indexes are black and odd ones are blue.
			if(isBlackBG != isBlack) {
				bg.spriteName = isBlack ? "efc_frame_black" : "efc_frame_blue";
				isBlackBG = isBlack;
			}

			Util.ClampContentForNGUILabel(name, rankingData.friendInfo.fullname, "...");
			
			// lv may be unassigned, in which case the level is skipped.
			if(lv != null) {
				lv.text = string.Format ("{0}", rankingData.friendInfo.level);
			}
			
			ImageLoader.DisplayImage(photo, rankingData.friendInfo.GetImgURL((int)User.Image_Type.FacePhoto), 0.5f);
			
			clearRound.text = string.Format ("{1} {0}", rankingData.friendInfo.maximumClearRound, LangPack.Get ("Player_ClearRound").ToUpper ());
			clearTime.text = string.Format ("[1ee81e]{0}[-]", ConvertMillisecondsToTime(rankingData.friendInfo.maximumClearTime));
		}
	}

	/// <summary>
	/// Takes milliseconds; e.g. 3,725,000 ms gives 3725 s, shown as 01 : 02 : 05.
	/// </summary>
	public string ConvertMillisecondsToTime(long milliseconds) {
		// Hours are not wrapped at 24, so 90,000,000 ms gives 25 : 00 : 00.
		long remainTime = (long)Mathf.FloorToInt(milliseconds / 1000f);
		int remain_hours = Mathf.FloorToInt((float)(remainTime / 60 / 60));
		int remain_minutes = Mathf.FloorToInt((float)((remainTime - remain_hours * 60 * 60) / 60));
		int remain_seconds = (int)(remainTime - remain_hours * 60 * 60 - remain_minutes * 60);
		return string.Format ("{0:d2} : {1:d2} : {2:d2}", remain_hours, remain_minutes, remain_seconds);
	}

	public void OnClickInfoBtn() {
		if (rankingData != null) {
			UIMessageManager.SendUIMessage (UIMessageID.ShowFriendInfoPopup, rankingData.friendInfo);
		}
	}
}
