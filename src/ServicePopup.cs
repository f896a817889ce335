/*
 * Popup whose OK button is enabled only while both checkboxes are ticked. Its two text panels are
 * placed one step above the popup panel.
 */
using UnityEngine;

public class ServicePopup : EarthKeeperPopupUI{
	public UIPanel textPanel;
	public UIPanel textPanel2;
	public UIButton okBtn;

	private bool accept1 = false;
	private bool accept2 = false;

	public float textSpeed = 10.0f;

	public override void SetPopupInfo(PopupType popupType, string titleText = "", string descText = "", string iconSpriteName = "", string IconText = "", System.Action okAction = null, System.Action cancelAction = null){
		base.SetPopupInfo (popupType, titleText, descText, iconSpriteName, IconText, okAction, cancelAction);

		// Both text panels get one depth and one sorting order above the popup panel, so their
		// text draws on top of it.
		textPanel.depth = popupPanel.depth + 1;
		textPanel.sortingOrder = popupPanel.sortingOrder + 1;
		textPanel2.depth = popupPanel.depth + 1;
		textPanel2.sortingOrder = popupPanel.sortingOrder + 1;
	}

	/// <summary>
	/// Each handler stores its own flag and recomputes the button from both, so unticking either
	/// one disables OK again.
	/// </summary>
	public void OnChangeCheckBox1(bool check){
		accept1 = check;
		okBtn.isEnabled = accept1 && accept2;
	}

	public void OnChangeCheckBox2(bool check){
		accept2 = check;
		okBtn.isEnabled = accept1 && accept2;
	}
}
