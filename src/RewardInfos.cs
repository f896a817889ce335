/*
 * Lobby panel that copies the EFC reward list into its fixed RewardInfo rows, both when shown and
 * on refresh. Rows beyond the reward count keep their earlier content, and rewards beyond the row
 * count are not shown.
 */
using UnityEngine;

public class RewardInfos : LobbyUI{
	public RewardInfo[] rewardInfos;

	public override void ShowUI ()
	{
		base.ShowUI ();
		if(EFC.rewards != null){
			for(int i = 0; i < rewardInfos.Length && i < EFC.rewards.Count; i++){
				rewardInfos[i].SetInfo(EFC.rewards[i].startRank, EFC.rewards[i].endRank, EFC.rewards[i].takeType, EFC.rewards[i].takeValue);
			}
		}
	}
	
	public override void Refresh ()
	{
		base.Refresh ();
		if(EFC.rewards != null){
			for(int i = 0; i < rewardInfos.Length && i < EFC.rewards.Count; i++){
				rewardInfos[i].SetInfo(EFC.rewards[i].startRank, EFC.rewards[i].endRank, EFC.rewards[i].takeType, EFC.rewards[i].takeValue);
			}
		}
	}

}
