/*
 * Builds a PVPInfo and a matching StageData from values typed into the inspector, so a
 * player-versus-enemy match can be set up by hand. GetPVPInfo walks the 15 unit entries for each
 * side and inserts three item slots before unit 5 and three more before unit 10. Both sides come
 * out as 21 slots in the same order. GetStageData reads the same startXPos, endXPos, towerCount
 * and commandCenterHP, so the two results describe the same field.
 */
using UnityEngine;
using System.Collections.Generic;

public class DebugPVPSetter : MonoBehaviour 
{
	[System.Serializable]
	public class DebugUnitInfos
	{
		public int unitId;
		public int unitLv;
		public int reinforce;
	}
	
	[System.Serializable]
	public class DebugItemInfos
	{
		public int itemId;
	}
	
	/// <summary>
	/// GetPVPInfo reads indexes 0 to 14 of both unit arrays directly, so each array needs 15 filled
	/// entries.
	/// </summary>
	public DebugUnitInfos[] playerUnitInfos = new DebugUnitInfos[15];
	/// <summary>
	/// Entries 0 to 2 feed the item group inserted when i is 5, and entries 3 to 5 feed the group
	/// inserted when i is 10.
	/// </summary>
	public DebugItemInfos[] playerItemInfos = new DebugItemInfos[6];
	
	public DebugUnitInfos[] enemyUnitInfos = new DebugUnitInfos[15];
	public DebugItemInfos[] enemyItemInfos = new DebugItemInfos[6];
	
	public float startXPos;
	public float endXPos = 30f;
	public int commandCenterHP = 15000;

	public int towerCount = 1;
	
	public PVPInfo GetPVPInfo()
	{
		List<PVPInfo.PVPSlotInfos> playerSlotInfoList = new List<PVPInfo.PVPSlotInfos>();
		List<PVPInfo.PVPSlotInfos> enemySlotInfoList = new List<PVPInfo.PVPSlotInfos>();
		
		for (int i=0 ; i<15 ; i++)
		{
			// The resulting order is units 0-4, items 0-2, units 5-9, items 3-5, units 10-14, for
			// a total of 15 + 6 = 21 slots per side.
			if (i == 5)
			{
				for (int j=0 ; j<3 ; j++)
				{
					PVPInfo.PVPSlotInfos slotInfoPlayer = new PVPInfo.PVPSlotInfos();
					PVPInfo.PVPSlotInfos slotInfoEnemy = new PVPInfo.PVPSlotInfos();
					if (playerItemInfos[j].itemId > 0)
					{
						// An id above 4000 builds a Unit from the id alone. An id from 1 to 4000
						// builds an Item from the id modulo 2000, so 2105 becomes 105 and 105
						// stays 105. An id of zero or less leaves the slot empty.
						if (playerItemInfos[j].itemId > 4000)
						{	
							slotInfoPlayer.equipEntity = new Unit(playerItemInfos[j].itemId);
						}
						else
						{
							slotInfoPlayer.equipEntity = new Item(-1, playerItemInfos[j].itemId%2000, 1);
						}
					}
					else
					{
						slotInfoPlayer.equipEntity = null;
					}
					
					if (enemyItemInfos[j].itemId > 0)
					{
						if (enemyItemInfos[j].itemId > 4000)
						{	
							slotInfoEnemy.equipEntity = new Unit(enemyItemInfos[j].itemId);
						}
						else
						{
							slotInfoEnemy.equipEntity = new Item(-1, enemyItemInfos[j].itemId%2000, 1);
						}
					}
					else
					{
						slotInfoEnemy.equipEntity = null;
					}
					
					// slotType 1 separates these item entries from the unit slots, which are set
					// to 0 further down.
					slotInfoPlayer.slotType = 1;
					slotInfoEnemy.slotType = 1;
					playerSlotInfoList.Add(slotInfoPlayer);
					enemySlotInfoList.Add(slotInfoEnemy);
				}
			}
			else if (i == 10)
			{
				for (int j=3 ; j<6 ; j++)
				{
					PVPInfo.PVPSlotInfos slotInfoPlayer = new PVPInfo.PVPSlotInfos();
					PVPInfo.PVPSlotInfos slotInfoEnemy = new PVPInfo.PVPSlotInfos();
					if (playerItemInfos[j].itemId > 0)
					{
						if (playerItemInfos[j].itemId > 4000)
						{	
							slotInfoPlayer.equipEntity = new Unit(playerItemInfos[j].itemId);
						}
						else
						{
							slotInfoPlayer.equipEntity = new Item(-1, playerItemInfos[j].itemId%2000, 1);
						}
					}
					else
					{
						slotInfoPlayer.equipEntity = null;
					}
					
					if (enemyItemInfos[j].itemId > 0)
					{
						if (enemyItemInfos[j].itemId > 4000)
						{	
							slotInfoEnemy.equipEntity = new Unit(enemyItemInfos[j].itemId);
						}
						else
						{
							slotInfoEnemy.equipEntity = new Item(-1, enemyItemInfos[j].itemId%2000, 1);
						}
					}
					else
					{
						slotInfoEnemy.equipEntity = null;
					}
					
					playerSlotInfoList.Add(slotInfoPlayer);
					enemySlotInfoList.Add(slotInfoEnemy);
				}
			}
			
			// This runs for every i, including 5 and 10, so each unit slot lands right after any
			// item group inserted on the same pass.
			PVPInfo.PVPSlotInfos slotInfoPlayerFinal = new PVPInfo.PVPSlotInfos();
			PVPInfo.PVPSlotInfos slotInfoEnemyFinal = new PVPInfo.PVPSlotInfos();
			
			// A unit id that UnitTable does not know leaves the slot null. The level is raised to
			// at least 1, so an inspector value of 0 becomes level 1.
			if (UnitTable.GetUnitData(playerUnitInfos[i].unitId) != null)
			{
				slotInfoPlayerFinal.equipEntity = new Unit(-1, playerUnitInfos[i].unitId, Mathf.Max(playerUnitInfos[i].unitLv, 1), playerUnitInfos[i].reinforce, 0);
			}
			else
			{
				slotInfoPlayerFinal.equipEntity = null;
			}
			slotInfoPlayerFinal.slotType = 0;

			if (UnitTable.GetUnitData(enemyUnitInfos[i].unitId) != null)
			{
				slotInfoEnemyFinal.equipEntity = new Unit(-1, enemyUnitInfos[i].unitId, Mathf.Max(enemyUnitInfos[i].unitLv, 1), enemyUnitInfos[i].reinforce, 0);
			}
			else
			{
				slotInfoEnemyFinal.equipEntity = null;
			}
			slotInfoEnemyFinal.slotType = 0;
			
			playerSlotInfoList.Add(slotInfoPlayerFinal);
			enemySlotInfoList.Add(slotInfoEnemyFinal);
		}

		
		// Both arrays keep the same 21-slot order, so index k on one side lines up with index k on
		// the other.
		return new PVPInfo(playerSlotInfoList.ToArray(), enemySlotInfoList.ToArray(), startXPos, endXPos, towerCount, commandCenterHP);
	}
	
	public StageData GetStageData()
	{
		// All four tower names are the same string, "PVP".
		string[] towerNames = new string[4];
		for (int i=0 ; i<towerNames.Length ; i++)
		{
			towerNames[i] = "PVP";
		}
		// Passes the same field bounds, tower count and command center HP that GetPVPInfo uses;
		// apart from the Util.Rand call, every other argument is fixed.
		return new StageData(5000, Util.Rand(0, 12), 0, 0, "PVP", towerNames, SoundManager.bgmSoundName.ingame_boss, StageData.VConditionType.Nomal, 0, startXPos, endXPos, towerCount, 2000, 20000,null, -1, 0, 1, 1, 0, commandCenterHP, null, null, null, null, null, null, null, null, null, null, null, null, null, 500);
	}
}
