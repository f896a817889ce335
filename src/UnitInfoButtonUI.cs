/*
 * Button that shows one unit's level, type icon and grade stars, and opens its status popups when
 * clicked. SetInventoryItem must be called first. A null unit hides the button in both ShowUI and
 * Refresh.
 */
using UnityEngine;

/// <summary>
/// 유닛정보 버튼 UI
/// </summary>
public class UnitInfoButtonUI : LobbyUI {
	/***** members *****/
	public UILabel levelText;
	public UISprite infoIcon;
	private Unit m_unitItem;
	public AlignTools starAlignTool;
	public Transform statusParent;

	public void SetInventoryItem(Unit unitItem) {
		m_unitItem = unitItem;
	}

	override public void ShowUI() {
		if(m_unitItem != null) {
			if(!gameObject.activeSelf)
				gameObject.SetActive(true);

			levelText.text = string.Format("{0}", m_unitItem.level);
			infoIcon.spriteName = m_unitItem.GetUnitTypeIconName();
			int grade = m_unitItem.GetGrade();

			// Grade 3 with five star items turns on items 0 to 2 and turns off 3 to 4. A grade
			// above the item count lights them all. SetAllign then lays out the visible stars.
			for(int i=0; i<grade && i<starAlignTool.AlignItems.Count; ++i) {
				starAlignTool.AlignItems[i].gameObject.SetActive(true);
			}
			for(int i=grade; i<starAlignTool.AlignItems.Count; ++i) {
				starAlignTool.AlignItems[i].gameObject.SetActive(false);
			}

			starAlignTool.SetAllign();
		}
		else {
			if(gameObject.activeSelf)
				gameObject.SetActive(false);
		}
	}

	override public void HideUI() {
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Refresh updates only the level; the icon and stars change only through ShowUI.
	/// </summary>
	override public void Refresh() {
		if(m_unitItem != null) {
			if(!gameObject.activeSelf)
				gameObject.SetActive(true);
			levelText.text = string.Format("{0}", m_unitItem.level);
		}
		else {
			if(gameObject.activeSelf)
				gameObject.SetActive(false);
		}
	}

	public void OnClickButton() {
		if(m_unitItem != null) {
			UIMessageManager.SendUIMessage(UIMessageID.ShowLobbyPopup, new object[] { (int)LobbyPopupUI.PopupType.UnitStatus, m_unitItem });
		}
		else {
			SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString());
		}
	}

	public void OnClickStatusButton() {
		// Both click handlers only play a UI sound when there is nothing to open. The status popup
		// also needs statusParent to be set.
		if(m_unitItem != null && statusParent) {
			SoundManager.instance.PlaySound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString());
			EarthKeeperPopupUI.ShowStatusPopup(m_unitItem, null, statusParent);
		}
		else {
			SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString());
		}
	}
}
