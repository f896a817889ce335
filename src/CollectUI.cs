/*
 * Shows the collection screen, which has a unit scroll window and a page grid filled from
 * CollectTable starting at page 0. The new icon follows the user's collection-completion check on
 * both show and refresh. ShowStatusPopup opens the status popup for a max-level copy of the
 * selected unit, or plays the fail sound when no unit is selected.
 */
using UnityEngine;
using System;

public class CollectUI : UI_Singleton<CollectUI> {

    public CollectUnitScrollWindow collectUnitScrollWindow;
    public CollectionPageGrid collectionPageGrid;
    public GameObject newIcon;

    #region Play
    public override void ShowUI(params System.Object[] param)
    {
        base.ShowUI(param);
        
        newIcon.SetActive(User.myInfo.isCompleteCollect());
        collectUnitScrollWindow.ShowUI();
        collectionPageGrid.UpdateList(CollectTable.itemDataList, 0, false);
    }

    public override void HideUI()
    {
        // The child window is hidden before the base hide runs.
        collectUnitScrollWindow.HideUI();
        base.HideUI();
    }

    public override void Refresh()
    {
        base.Refresh();
        
        newIcon.SetActive(User.myInfo.isCompleteCollect());
        collectUnitScrollWindow.Refresh();
        collectionPageGrid.Refresh(-1);
    }

    public void ShowStatusPopup()
    {
        if (collectUnitScrollWindow.mainSelectUnit != null)
        {
            SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString(), false);
            // A new Unit is built from the selected unit's id, so raising it to max level leaves
            // the selected unit unchanged.
            Unit tmpUnit = new Unit(collectUnitScrollWindow.mainSelectUnit.unitID);
            tmpUnit.SetMaxLevel();
            EarthKeeperPopupUI.ShowStatusPopup(tmpUnit,null, this.transform);
        }
        else
        {
            SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_fail.ToString(), false);
        }
    } 
    #endregion
}
