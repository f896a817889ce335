using UnityEngine;

/// <summary>
/// The row of unit summon buttons: button i summons the unit of the player base camp's respawn
/// info i; a button with no respawn info hides itself.
/// </summary>
public class CreateMenu : MonoBehaviour
{
	public UnitCreateButton[] createButtons;

	public void InitUI(BaseCampObject playerBaseCamp)
	{
		RespawnInfo[] respawnInfos = playerBaseCamp.respawnInfos;

		for (int i = 0; i < createButtons.Length; ++i)
		{
			RespawnInfo respawnInfo = (respawnInfos != null && i < respawnInfos.Length) ? respawnInfos[i] : null;
			createButtons[i].SetRespawnInfo(i, playerBaseCamp, respawnInfo);
		}
	}

	public void SetPause(bool pause)
	{
		for (int i = 0; i < createButtons.Length; ++i)
		{
			createButtons[i].SetPause(pause);
		}
	}
}
