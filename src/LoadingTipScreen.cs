/*
 * Shows the loading screen with a random localized tip, a random player unit in UnitInfoUI, a
 * playing load icon and a banner. HideUI undoes each of these.
 */
using UnityEngine;
using System.Collections.Generic;

public class LoadingTipScreen : MonoBehaviour
{
    public UILabel tipLabel;
    public UnitInfoUI unitInfoUI;
    public AutoAlpaAnimte loadIcon;

    public int LoadingTipCount = 18;

    public void ShowUI()
    {
        gameObject.SetActive(true);
        int randomIndex = -1;

        // 툴 Tip
        if (LoadingTipCount > 0)
        {
            // The tip key is "LoadingTip" plus an index from Util.Rand between 0 and
            // LoadingTipCount. When the count is zero or less, the label keeps its previous text.
            randomIndex = Util.Rand(0, LoadingTipCount);
            tipLabel.text = LangPack.Get(string.Format("LoadingTip{0}", randomIndex));
        }

        var unitList = new List<UnitData>(UnitTable.playerUnitDataList.Values);
        randomIndex = Util.Rand(0, unitList.Count - 1);

        loadIcon.Play();

        unitInfoUI.ShowUI(unitList[randomIndex], 650, false);

        SA_Singleton<Manager4Game>.Instance.ShowBanner(TextAnchor.UpperRight, 0);
    }

    /// <summary>
    /// Only the unit model is toggled; the rest of the screen is left as it is.
    /// </summary>
    public void HideModel()
    {
        unitInfoUI.modelParent.gameObject.SetActive(false);
    }

    public void ShowModel()
    {
        unitInfoUI.modelParent.gameObject.SetActive(true);
    }

    public void HideUI()
    {
        gameObject.SetActive(false);
        loadIcon.Stop();
        unitInfoUI.HideUI();

        SA_Singleton<Manager4Game>.Instance.HideBanner();
    }
}
