/*
 * Moves the icon to the position paired with the first listed stage missing from
 * StageTable.stageDataList, and hides the icon when every listed stage is present.
 */
using UnityEngine;

public class WorldMapMapIcon : MonoBehaviour 
{
	public int[] stageIds;
	public Vector3[] positions;

	public void Refresh()
	{
		bool bclose = true;
		for(int i=0; i<stageIds.Length; ++i)
		{
			if (!StageTable.stageDataList.ContainsKey (stageIds[i]))
			{
				bclose = false;
				transform.localPosition = positions[i];
				break;
			}
		}
		gameObject.SetActive(!bclose);
	}
}
