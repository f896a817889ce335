/*
 * Attendance popup that marks the current day by attaching a Spine selection effect to one of its
 * reward slots, and stores the ok and cancel callbacks.
 */
using UnityEngine;

public class AttendancePopup : EarthKeeperPopupUI
{
	public SkeletonAnimation selectObject;
	public AttendanceItem[] attendanceItems;

    public void SetPopupInfo(PopupType popupType, int attendanceCount, System.Action okAction, System.Action cancelAction)
    {
        m_popupType = popupType;
		MeshRenderer objectRenderer = selectObject.GetComponent<MeshRenderer>();
		if(objectRenderer != null)
		{
			// One above the panel so the Spine mesh draws over the popup widgets.
			objectRenderer.sortingOrder = popupPanel.sortingOrder+1;	
		}
		// Slots repeat weekly: count 1 and count 8 both pick slot 0, and count 14 picks slot 6.
		// The count must be at least 1, and there must be seven slots.
		selectObject.transform.parent = attendanceItems[(attendanceCount-1)%7].transform;
		selectObject.transform.localPosition = new Vector3(-5.0f, 8.0f, 0.0f);
		selectObject.state.ClearTracks ();
		selectObject.state.SetAnimation(0, "animation", false);
		SoundManager.instance.PlayUISound (SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_scout.ToString ());

        m_okAction = okAction;
        m_cancelAction = cancelAction;
    }
}
