/*
 * Top bar that shows, hides and refreshes its child resource panels together and turns the back,
 * summon and shop-mark objects on or off.
 */
using UnityEngine;

/// <summary>
/// 4개의 상단리소스 및 뒤로가기 버튼을 갖는 LobbyUI
/// </summary>
public class TopMenuUI : LobbyUI {
	/***** constants *****/
	public enum TopMenu {
		PlayResource,
		Gold,
		Cash,
		FriendPoint,
		BackButton
	}

	/***** members *****/
	public LobbyUI[] childUI;
	public GameObject backButtonObj;
	public GameObject summonButton;
	public GameObject shopMark;
	public bool isShow = false;

	/***** functions *****/
	public void ShowUI(bool isShowPlayResource, bool isShowBackButton, bool isShowSummonButton, bool isShowShopMark = false) {
		for(int i=0; i<childUI.Length; ++i)
		{
			if(isShowPlayResource || i != (int)TopMenu.PlayResource) {
				childUI[i].ShowUI();
			}
			else {
				childUI[i].HideUI();
			}
		}

		isShow = true;
		shopMark.SetActive(isShowShopMark);
		backButtonObj.SetActive(isShowBackButton);
		summonButton.SetActive(isShowSummonButton);
	}

	/// <summary>
	/// This overload leaves the back, summon and shop-mark objects as they were. HideUI turns off
	/// only the back button.
	/// </summary>
	override public void ShowUI() {
		for(int i=0; i<childUI.Length; ++i)
		{
			childUI[i].ShowUI();
		}
		isShow = true;
	}

	override public void HideUI() {
		for(int i=0; i<childUI.Length; ++i)
		{
			childUI[i].HideUI();
		}
		backButtonObj.SetActive(false);
		isShow = false;
	}

	override public void Refresh() {
		for(int i=0; i<childUI.Length; ++i)
		{
			childUI[i].Refresh();
		}
	}
}
