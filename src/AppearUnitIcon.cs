using UnityEngine;

/// <summary>
/// Shows one unit's thumbnail. ShowUI takes the unit id, a boxed int; an id with no unit in the
/// table (such as a 5000 + grade reward of a slot event) shows no picture.
/// </summary>
public class AppearUnitIcon : LobbyUI
{
	public UITexture unitTexture;

	public override void ShowUI(object param)
	{
		gameObject.SetActive(true);

		UnitData unitData = UnitTable.GetUnitData((int)param);
		if (unitData != null)
		{
			unitTexture.gameObject.SetActive(true);
			unitTexture.mainTexture = ResourcesManager.LoadAsset<Texture>(AssetManager.AssetBundleType.Texture_Character, string.Format("Character/thumbnail/{0}_{1}", unitData.model, unitData.skin));
		}
		else
		{
			unitTexture.gameObject.SetActive(false);
		}
	}

	public override void HideUI()
	{
		gameObject.SetActive(false);
	}
}
