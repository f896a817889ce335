/*
 * Turns a FriendInfo list into grid rows. UpdateList either rebuilds and passes them to setData,
 * or reselects and reloads when refresh is true; UpdateData rebuilds and hands them to the base
 * UpdateData instead. Both show the scroll object only beyond five friends.
 */
using System.Collections.Generic;
using UnityEngine;

public class FriendGrid : ListGridBase
{
    private List<ListDataBase> friendItems;

    public GameObject scrollObj;

    public void UpdateList(List<User.FriendInfo> friendItemList, int index = -1, bool refresh = false)
    {
        if (friendItems == null)
        {
            friendItems = new List<ListDataBase>();
        }

        // No index normalisation happens here; -1 passes straight to setData.
        if (refresh == false)
        {
            if (friendItemList != null)
            {
                friendItems.Clear();
                for (int i = 0; i < friendItemList.Count; ++i)
                {
                    friendItems.Add(new FriendData(friendItemList[i]));
                }
            }
            else
            {
                friendItems.Clear();
            }
            setData(friendItems, index);
            
        }
        else
        {
            // With refresh set, friendItemList is ignored, and the row count below comes from the
            // previous list.
            Refresh(index);
        }

        if (scrollObj != null)
        {
            // Six or more friends show the scroll object; five or fewer hide it.
            scrollObj.SetActive(friendItems.Count > 5);
        }
    }

    public void Refresh(int index = -1)
    {
        if (index != -1)
        {
            SetSelectedIndex(index);
        }
        setAllItemImgLoad();
    }

    /// <summary>
    /// Rebuilds rows like UpdateList but passes them to the base UpdateData rather than setData,
    /// with no refresh branch.
    /// </summary>
    public void UpdateData(List<User.FriendInfo> friendItemList, int index = -1)
    {
        if (friendItems == null)
        {
            friendItems = new List<ListDataBase>();
        }

        if (friendItemList != null)
        {
            friendItems.Clear();
            for (int i = 0; i < friendItemList.Count; ++i)
            {
                friendItems.Add(new FriendData(friendItemList[i]));
            }
        }
        else
        {
            friendItems.Clear();
        }
        if (scrollObj != null)
        {
            scrollObj.SetActive(friendItems.Count > 5);
        }
        base.UpdateData(friendItems,index);
    }
}
