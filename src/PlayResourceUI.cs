/*
 * Shows the star count as filled or empty star icons. The label holds a refill countdown, 00 : 00
 * when every icon is filled, or the number of stars beyond the icon count. While stars are below
 * the icon count, Update checks every frame: it ticks the countdown and calls Refresh once the
 * star count changes.
 */
using UnityEngine;

/// <summary>
/// 플레이 가능한 스테이지 정보 표시 UI
/// </summary>
public class PlayResourceUI : LobbyUI {
	/***** class variables *****/
	private static PlayResourceUI s_instance;
	public static PlayResourceUI Instance {
		get { return s_instance; }
	}

	/***** members *****/
	public UILabel resourceLabel;
	public UISprite[] StarIcons;
	private int currentStar;

	/***** functions *****/

	/// <summary>
	/// 최초 1회 호출.
	/// </summary>
	void Awake() {
		s_instance = this;
	}

	void OnDestroy() {
		s_instance = null;
	}

	override public void ShowUI() {
		gameObject.SetActive(true);

		currentStar = User.myInfo.wealth.star;
		for(int i=0; i<StarIcons.Length; ++i) {
			if(i < currentStar) {
				StarIcons[i].spriteName = "frame_top_star_front";
			}
			else {
				StarIcons[i].spriteName = "frame_top_star_back";
			}
		}

		// Below the icon count the label is left to Update's countdown. With 5 icons and 7 stars
		// it reads + 2.
		if(currentStar == StarIcons.Length) {
			resourceLabel.text = string.Format("{0:d2} : {1:d2}", 0, 0);
		}
		else if(currentStar > StarIcons.Length) {
			resourceLabel.text = string.Format("+ {0}", currentStar - StarIcons.Length);
		}
	}

	override public void HideUI() {
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Its shop button: the shop of stars.
	/// </summary>
	public void OnClickShop() {
		EarthKeeperPopupUI.ShowProductPopup(LobbyUIManager.Instance.uiCamera.transform, ProductData.ProductType.Star);
	}

	override public void Refresh() {
		currentStar = User.myInfo.wealth.star;
		for(int i=0; i<StarIcons.Length; ++i) {
			if(i < currentStar) {
				StarIcons[i].spriteName = "frame_top_star_front";
			}
			else {
				StarIcons[i].spriteName = "frame_top_star_back";
			}
		}

		if(currentStar == StarIcons.Length) {
			resourceLabel.text = string.Format("{0:d2} : {1:d2}", 0, 0);
		}
		else if(currentStar > StarIcons.Length) {
			resourceLabel.text = string.Format("+ {0}", currentStar - StarIcons.Length);
		}
	}

	public void Update() {
		if(User.myInfo != null && currentStar < StarIcons.Length) {
			if(User.myInfo.wealth.RemainTime() > 0) {

				// RemainTime is in milliseconds: 125000 gives minute 2 and second (125000 -
				// 120000) / 1000 = 5, shown as 02 : 05.
				int minute = (int)(User.myInfo.wealth.RemainTime() / 1000 / 60);
				int second = (int)((User.myInfo.wealth.RemainTime() - minute * 60L * 1000L) / 1000);
				resourceLabel.text = string.Format("{0:d2} : {1:d2}", minute, second);
			}
			// Comparing against the cached currentStar is how a refill gets noticed. HideUI
			// deactivates the object, which stops these per-frame checks.
			if(currentStar != User.myInfo.wealth.star) {
				Refresh();
			}
		}
	}
}
