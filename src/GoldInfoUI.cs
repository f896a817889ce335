using UnityEngine;

/// <summary>
/// 골드 정보표시 UI
/// </summary>
public class GoldInfoUI : LobbyUI {
	/***** class variables *****/
	private static GoldInfoUI s_instance;
	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so this is null while no GoldInfoUI is alive.
	/// </summary>
	public static GoldInfoUI Instance {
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
	/// In the Ready state the label shows GetCalcGold() instead of the raw wealth.gold balance.
	/// </summary>
	override public void ShowUI() {
		if(LobbyUIManager.Instance.currentState != LobbyUIManager.LobbyState.Ready) {
			numberText.SetValue(User.myInfo.wealth.gold);
		}
		else {
			numberText.SetValue(User.myInfo.GetCalcGold());
		}
		numberText.Play();
	}

	override public void HideUI() {
	}

	/// <summary>
	/// Its shop button: the shop of gold.
	/// </summary>
	public void OnClickShop() {
		EarthKeeperPopupUI.ShowProductPopup(LobbyUIManager.Instance.uiCamera.transform, ProductData.ProductType.GameMoney);
	}

	override public void Refresh() {
		if(LobbyUIManager.Instance.currentState != LobbyUIManager.LobbyState.Ready) {
			numberText.SetValue(User.myInfo.wealth.gold);
		}
		else {
			numberText.SetValue(User.myInfo.GetCalcGold());
		}
		numberText.Play();
	}
}
