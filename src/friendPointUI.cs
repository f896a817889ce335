using UnityEngine;

/// <summary>
/// 프렌드 포인트 정보표시 UI
/// </summary>
public class friendPointUI : LobbyUI {
	/***** class variables *****/
	private static friendPointUI s_instance;
	public static friendPointUI Instance {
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
		numberText.SetValue(User.myInfo.wealth.friendPoint);
	}

	override public void HideUI() {
	}

	override public void Refresh() {
		numberText.SetValue(User.myInfo.wealth.friendPoint);
	}
}
