/*
 * Shows one unit's status with its model, a captain mark and a level-up button. ShowUI draws when
 * first shown or when the unit changes, _ApplyData replaces the model and sets the button, and
 * HideUI destroys the model and may trim the unit prefab cache.
 */
using UnityEngine;
using Spine;

public class StatusPopup : LobbyUI
{
	private Unit m_unitItem;
	public SkeletonAnimation scout;
	public Transform modelParent;
	public SkeletonAnimation model;
	public StatusPanel statusPanel;
	public GameObject captionIcon;
	public UIButton levelBtn;
	public UISprite levelImg;

	private bool isCaptain = false;

	public bool IsShow { get; private set; }

	public override void ShowUI(object param)
	{
		Unit currentItem = null;
		
		isCaptain = false;
		if(param is Unit)
		{
			currentItem = (Unit)param;
			// Captain means the same unit as the first equip slot; this is computed on every call,
			// even when nothing is redrawn.
			isCaptain = currentItem == User.myInfo.equipSlot.unitSlots[0];
		}

		if ( !IsShow )
		{
			gameObject.SetActive(true);

			if(captionIcon != null)
			{
				captionIcon.SetActive(isCaptain);
			}

			statusPanel.ShowUI(param);
			m_unitItem = currentItem;
			_ApplyData();		
			IsShow = true;
		}
		else if(m_unitItem != currentItem)	//이미 표시된 상태에서 대상 아이템이 바뀌었다. 다시 그려주면 된다.
		{
			if(captionIcon != null)
			{
				captionIcon.SetActive(isCaptain);
			}

			statusPanel.ShowUI(param);
			m_unitItem = currentItem;
			_ApplyData();	
		}
	}

	public override void HideUI()
	{
		gameObject.SetActive(false);
		m_unitItem = null;
		IsShow = false;
		if (model != null)
		{
			DestroyImmediate(model.gameObject);
			model = null;
			if (ResourcesManager.CleanCachedOverNumberOf(AssetManager.AssetBundleType.Prefab_Unit, 10))
			{
				Resources.UnloadUnusedAssets();
				System.GC.Collect();
			}
		}
	}

	public override void Refresh()
	{
		// Recreates the model on every refresh, even for the same unit.
		_ApplyData();
		statusPanel.Refresh();
	}
	
	private void _ApplyData()
	{
		if (m_unitItem != null)
		{
			if (m_unitItem.unitData != null)
			{
				scout.state.SetAnimation(0, "animation", false);
				if (model != null)
				{
					DestroyImmediate(model.gameObject);
					model = null;
					if (ResourcesManager.CleanCachedOverNumberOf(AssetManager.AssetBundleType.Prefab_Unit, 10))
					{
						Resources.UnloadUnusedAssets();
						System.GC.Collect();
					}
				}
				model = ResourcesManager.CreateUnit(m_unitItem.unitData, 101, modelParent, false);
				if (model != null)
				{
					model.gameObject.layer = LayerMask.NameToLayer("UI");
					model.state.SetAnimation(0, "idle", true);
					Bone centerBone = model.skeleton.FindBone("center");
					if (centerBone != null)
					{
						model.transform.localPosition = new Vector3(-centerBone.X, -centerBone.Y, 0.0f);
					}					
				}

				if(levelBtn != null)
				{
					// Support units (SupportL, SupportM) never get the button. Others get it
					// unless at max level with grade 6: max level at grade 5 enables it with
					// btn_fusion, and below max level it shows btn_levelup.
					levelBtn.isEnabled = (m_unitItem.unitData.unitType != UnitData.UnitType.SupportL && m_unitItem.unitData.unitType != UnitData.UnitType.SupportM )
						&& ( !m_unitItem.isMaxLevel || (m_unitItem.GetGrade() != 6));
					levelImg.spriteName = m_unitItem.isMaxLevel ? "btn_fusion": "btn_levelup";
				}
			}
		}
	}

	public void OnClickLevelUPButton()
	{
		SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString(), false);
		// Opens the team screen with the current unit; m_unitItem is null after HideUI.
		UIMessageManager.SendUIMessage(UIMessageID.ShowMyTeamUI, m_unitItem);
	}
}
