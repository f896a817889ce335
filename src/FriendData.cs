/*
 * Wraps one FriendInfo so the friend grid can hold it.
 */
using UnityEngine;

public class FriendData : ListDataBase
{
    public User.FriendInfo friendItem;
    public FriendData(User.FriendInfo friendItem)
    {
        this.friendItem = friendItem;
    }
}
