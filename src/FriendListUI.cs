/*
 * Holds the friend tabs and switches between the friend list panel and the find-friend panel.
 * _SetTapState sets the sprite names so the chosen tab shows its "_on" sprite, then shows one
 * child panel and hides the other. Refresh repeats the same sprite choice but only refreshes the
 * child for the current tab. ShowUI always opens on the Friend tab. The Facebook tab keeps its
 * plain sprite in both states.
 */
using UnityEngine;
using Facebook;

public class FriendListUI : LobbyUI {
	public FriendViewUI friendViewUI;
	public FriendFindUI findFriendUI;

	public UISprite friendTap;
	public UISprite fbFriendTap;
	public UISprite findFriendTap;
	
	public string FriendSelectorTitle = string.Empty;
	public string FriendSelectorMessage = "Derp";
	public string FriendSelectorFilters = "[\"app_non_users\"]";
	public string FriendSelectorData = "{}";
	public string FriendSelectorExcludeIds = string.Empty;
	public string FriendSelectorMax = string.Empty;

	enum TapState
	{
		Friend,
		FindFriend
	}

	TapState mTapState;

	public override void ShowUI() {
		gameObject.SetActive(true);



		// The call is forced because mTapState may already be Friend, either from an earlier
		// showing or as the enum's default, and the child panels would otherwise not be shown.
		_SetTapState(TapState.Friend, true);
	}

	void _SetTapState(TapState tapState, bool force = false){
		// Without force, selecting the tab that is already current does nothing, so its panel is
		// not rebuilt.
		if( force || mTapState != tapState ){
			mTapState = tapState;

			switch(mTapState){
			case TapState.Friend:
				friendTap.spriteName = "friend_game_friend_on";
				fbFriendTap.spriteName = "friend_facebook_friend";
				findFriendTap.spriteName = "friend_find";
				friendViewUI.ShowUI();
				findFriendUI.HideUI();
				break;
			case TapState.FindFriend:
				friendTap.spriteName = "friend_game_friend";
				fbFriendTap.spriteName = "friend_facebook_friend";
				findFriendTap.spriteName = "friend_find_on";
				friendViewUI.HideUI();
				findFriendUI.ShowUI();
				break;
			}
		}
	}
	
	public override void HideUI() {
		gameObject.SetActive(false);
		// Hiding the container also hides both children, so neither child stays active on its own.
		findFriendUI.HideUI();
		friendViewUI.HideUI();

	}

	public override void Refresh(){
		// Refresh never shows or hides panels; it relies on the current tab's panel already being
		// visible from _SetTapState.
		switch(mTapState){
		case TapState.Friend:
			friendTap.spriteName = "friend_game_friend_on";
			fbFriendTap.spriteName = "friend_facebook_friend";
			findFriendTap.spriteName = "friend_find";
			friendViewUI.Refresh ();
			break;
		case TapState.FindFriend:
			friendTap.spriteName = "friend_game_friend";
			fbFriendTap.spriteName = "friend_facebook_friend";
			findFriendTap.spriteName = "friend_find_on";
			findFriendUI.Refresh ();
			break;
		}
	}

	public void OnClickFriendTap()
	{
		SoundManager.instance.PlaySound( SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString() );
		_SetTapState(TapState.Friend);
	}

	public void OnClickFindTap()
	{
		SoundManager.instance.PlaySound( SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString() );
		_SetTapState(TapState.FindFriend);
	}

	public void OnClickInviteBtn()
	{
		SoundManager.instance.PlaySound ( SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_fail.ToString() );
	}

	void CallAppRequestAsFriendSelector()
	{
	}
}
