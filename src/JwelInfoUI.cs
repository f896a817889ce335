using UnityEngine;

/// <summary>
/// 보석 정보표시 UI
/// </summary>
public class JwelInfoUI : LobbyUI {
	/***** class variables *****/
	private static JwelInfoUI s_instance;
	public static JwelInfoUI Instance {
		get { return s_instance; }
	}

	/***** members *****/
	public ChangeNumberAnimate numberText;
	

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

	/// <summary>
	/// No null check on User.myInfo, so this needs a loaded user before it is shown.
	/// </summary>
	override public void ShowUI() {
		numberText.SetValue(User.myInfo.wealth.stone);
	}

	override public void HideUI() {
	}

	/// <summary>
	/// Its shop button: the shop of stones.
	/// </summary>
	public void OnClickShop() {
		EarthKeeperPopupUI.ShowProductPopup(LobbyUIManager.Instance.uiCamera.transform, ProductData.ProductType.Cash);
	}

	override public void Refresh() {
		numberText.SetValue(User.myInfo.wealth.stone);
	}
}
