/*
 * Drives a friend-finding panel with two grids: one for incoming friend requests and one for
 * search results or suggestions. ShowUI first asks OtherUserManager for random users and fills
 * both grids only in that callback. Refresh rebuilds the grids with UpdateList when the scroll
 * view is hidden, and calls UpdateData otherwise. The search grid shows found users while the
 * input label holds anything but the placeholder or an empty string; otherwise it shows random
 * users who are not yet friends. SearchUser checks the nickname length, runs the search, then asks
 * the lobby UI manager to refresh.
 */
using UnityEngine;
using System.Collections.Generic;

public class FriendFindUI : LobbyUI {
	public GameObject scrollView;

	public FriendGrid AcceptGrid;
	public FriendGrid SearchGrid;
	public UILabel acceptCountText;

	public UIInput searchText;

	public GameObject emptyLabel;

	public GameObject xBtn;

	public override void ShowUI(){
		OtherUserManager.GetRandomUser(()=>{
			gameObject.SetActive(true);
			scrollView.SetActive(true);

			// The placeholder text is also the marker that GetSearchList and SearchUser compare
			// against to tell that no search has been entered, so the two must stay the same
			// string.
			searchText.defaultText = LangPack.Get("InputNickName");
			searchText.label.text = LangPack.Get("InputNickName");
			searchText.value = string.Empty;

			AcceptGrid.UpdateList(GetAcceptList());
			SearchGrid.UpdateList(GetSearchList());

		});
	}

	public override void HideUI() {
		gameObject.SetActive( false );
	}

	public override void Refresh(){
		if(scrollView.activeSelf){
			AcceptGrid.UpdateData (GetAcceptList());
			SearchGrid.UpdateData (GetSearchList());
		}else{
			scrollView.SetActive(true);
			AcceptGrid.UpdateList(GetAcceptList());
			SearchGrid.UpdateList(GetSearchList());
		}
	}

	public virtual List<User.FriendInfo> GetAcceptList(){
		List<User.FriendInfo> tmpList = new List<User.FriendInfo>(User.myInfo.friendRequests.Values);
		
		if(tmpList != null){
			// Sorts ascending by lastUpdated and breaks ties by ascending level, so the oldest
			// requests come first.
			tmpList.Sort((User.FriendInfo x, User.FriendInfo y)=>{
				if(x.lastUpdated < y.lastUpdated){
					return -1;
				}else if(x.lastUpdated > y.lastUpdated){
					return 1;
				}else{
					if(x.level < y.level){
						return -1;
					}else if(x.level > y.level){
						return 1;
					}else{
						return 0;
					}
				}
			});
		}
		
		// Building the list also rewrites the count label, with the number wrapped in an NGUI
		// colour tag.
		acceptCountText.text = string.Format (LangPack.Get ("AcceptListCount"), string.Format("[fbeb3b]{0}[-]", tmpList.Count ));
		
		return tmpList;
	}

	public void OnClickXBtn()
	{
		searchText.defaultText = LangPack.Get("InputNickName");
		searchText.label.text = LangPack.Get("InputNickName");
		searchText.value = string.Empty;
		
		SearchGrid.UpdateData (GetSearchList ());
	}

	public virtual List<User.FriendInfo> GetSearchList(){
		List<User.FriendInfo> tmpList = null;

		if(searchText.label.text != LangPack.Get("InputNickName") && searchText.label.text != string.Empty){
			// Shows whatever the last search stored in findUsers; it is not filtered against
			// existing friends.
			tmpList = new List<User.FriendInfo>(OtherUserManager.findUsers.Values);
			xBtn.SetActive(true);
		}else{
			tmpList = new List<User.FriendInfo>();
			foreach(var x in OtherUserManager.randomUsers.Values){
				// Random suggestions that are already friends are dropped by id.
				if(!User.myInfo.friends.ContainsKey(x.id))
					tmpList.Add(x);
			}
			xBtn.SetActive(false);
		}

		emptyLabel.SetActive( tmpList.Count < 1);
		return tmpList;
	}

	public void SearchUser() {

		if(searchText.label.text != LangPack.Get("InputNickName") && searchText.label.text != string.Empty){

			// The accepted length is 2 to 12 characters inclusive; a one-letter name gets the
			// warning popup and no search is made.
			if(searchText.label.text.Length < 2 || searchText.label.text.Length > 12){
				InfoPopup.ShowWarningPopup( LangPack.Get("InvalidNickName"), true );
			}else{
				OtherUserManager.GetSearchUser(
					searchText.label.text,
					()=>{
						LobbyUIManager.Instance.Refresh();
					});
			}
		}
	}
}
