using UnityEngine;

/// <summary>
/// 우측에 위치해 있는 유닛 정보 버튼들 및 버튼 그룹의 기능을 가지는 UI
/// </summary>
public class SpaceShipUnitButtons : LobbyUI {
	/***** class variables *****/
	private static SpaceShipUnitButtons s_instance;
	public static SpaceShipUnitButtons Instance {
		get { return s_instance; }
	}

	/***** members *****/
	public UnitInfoButtonUI[] unitStatusButtons;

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
	/// Button i shows equip slot i, so unitSlots must hold at least as many entries as there are
	/// buttons. A null slot hides its button.
	/// </summary>
	override public void ShowUI() {
		for(int i=0; i<unitStatusButtons.Length; ++i) {
			Unit item = User.myInfo.equipSlot.unitSlots[i];
			unitStatusButtons[i].SetInventoryItem(item);
			unitStatusButtons[i].ShowUI();
		}
	}

	override public void HideUI() {
		for(int i=0; i<unitStatusButtons.Length; ++i) {
			unitStatusButtons[i].HideUI();
		}
	}

	override public void Refresh() {
		ShowUI();
	}
}
