/*
 * Builds a world-map friend panel for one stage. CreateFriendTable instantiates the prefab and
 * records the stage id, or returns null if the prefab fails to load. Callers then add friends with
 * AddFriend and call SetAlign to sort them and fill the photo slots. Touching the panel opens a
 * popup with the same list.
 */
using UnityEngine;
using System.Collections.Generic;

public class WorldMapFriendsTable : MonoBehaviour 
{
	#region MEMBER
	public int currentStageId
	{
		get;
		private set;
	}
	List<User.FriendInfo> m_friendList = new List<User.FriendInfo>();
	public FBPhoto[] fbPhotos;
	public AlignTools friendItems;
	#endregion
	#region PUBLIC_METHOD
	public static WorldMapFriendsTable CreateFriendTable(int stageId)
	{
		GameObject prefab = ResourcesManager.LoadAsset<GameObject>(AssetManager.AssetBundleType.None, "WorldMap/FriendsTable");
		
		WorldMapFriendsTable friendsTable = null;
		if(prefab)
		{
			GameObject obj = Instantiate(prefab) as GameObject;
			friendsTable = obj.GetComponent<WorldMapFriendsTable>();
			friendsTable.currentStageId = stageId;
		}
		
		return friendsTable;
	}

	public void AddFriend(User.FriendInfo friend)
	{
		m_friendList.Add(friend);
	}

	public void SetAlign()
	{
		// Sorts by ascending level. List.Sort is unstable, so friends of equal level may change
		// order.
		m_friendList.Sort(delegate(User.FriendInfo x, User.FriendInfo y)
		                           {
			int ret = 0;
			
			if (x.level < y.level) ret = -1;
			else if (x.level > y.level) ret = 1;
			return ret;
		});
		// Slot i pairs fbPhotos[i] with AlignItems[i]. Slots past the friend count are hidden, and
		// friends past the slot count get no slot.
		for(int i=0; i<fbPhotos.Length; ++i)
		{
			if(i < m_friendList.Count)
			{
				friendItems.AlignItems[i].gameObject.SetActive(true);
				fbPhotos[i].SetUserInfo(m_friendList[i]);
			}
			else
			{
				friendItems.AlignItems[i].gameObject.SetActive(false);
			}
		}
		friendItems.SetAllign();
	}
	#endregion
	#region CALLBACK
	public void TouchEnd()
	{
		SoundManager.instance.PlaySound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString(), false);
		EarthKeeperPopupUI.ShowFriendListPopup(LobbyUIManager.Instance.uiCamera.transform, m_friendList);
	}
	#endregion
}
