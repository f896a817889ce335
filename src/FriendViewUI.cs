/*
 * Shows the player's friends in a grid and writes the friend count into a label. The list is
 * sorted by lastUpdated ascending, with ties broken by level. ShowUI activates the panel and
 * rebuilds the grid with UpdateList. Refresh calls UpdateData while the scroll view is active;
 * otherwise it re-activates the scroll view and rebuilds the grid.
 */
using UnityEngine;
using System.Collections.Generic;

public class FriendViewUI : LobbyUI {
	public GameObject scrollView;

	public FriendGrid friendGrid;
	public UILabel friendCountText;

	public override void ShowUI(){
		gameObject.SetActive(true);
		scrollView.SetActive(true);
		
		friendGrid.UpdateList(GetFriendList());
	}

	public override void HideUI() {
		gameObject.SetActive( false );
	}

	public override void Refresh(){
		if(scrollView.activeSelf){
			friendGrid.UpdateData (GetFriendList());
		}else{
			scrollView.SetActive(true);
			friendGrid.UpdateList(GetFriendList());
		}
	}

	public virtual List<User.FriendInfo> GetFriendList(){
		List<User.FriendInfo> tmpList = new List<User.FriendInfo>(User.myInfo.friends.Values);

		if(tmpList != null){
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

		// The count label is updated as a side effect of building the list, with the number
		// wrapped in an NGUI colour tag.
		friendCountText.text = string.Format (LangPack.Get ("FriendCount"), string.Format("[00fd11]{0}[-]", tmpList.Count ));

		return tmpList;
	}
}
