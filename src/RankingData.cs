/*
 * Wraps a friend's info so it can be bound as a list row.
 */
using UnityEngine;

public class RankingData : ListDataBase
{
	public User.FriendInfo friendInfo;

	public RankingData (User.FriendInfo friendInfo)
	{
		this.friendInfo = friendInfo;
	}
}
