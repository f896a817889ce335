using System.Collections.Generic;
using UnityEngine;

public class TacticUI : LobbyUI 
{
    public TacticsGrid tacticsGrid;

    public UILabel helpLabel;
    public UISprite helpBackPanel;

    public override void ShowUI()
    {
        gameObject.SetActive(true);

        List<TacticsObjectData> list = new List<TacticsObjectData>();
        // One entry per enum value from energyCharge up to, not including, OutOfIndex; new tactics must
        // sit inside that range.
        for (TacticsObjectData.TacticsType i = TacticsObjectData.TacticsType.energyCharge; i < TacticsObjectData.TacticsType.OutOfIndex; i++)
        {
            list.Add(new TacticsObjectData(i));
        }
        tacticsGrid.UpdateList(list, 0, false);

        helpLabel.text = LangPack.Get("Tactic_HelpMessage");
        // Backing width follows the rendered text plus eight font sizes of padding, so it must run
        // after the text is set.
        helpBackPanel.width = Mathf.RoundToInt(helpLabel.printedSize.x + helpLabel.fontSize * 8);
    }
    
    public override void HideUI()
    {
        gameObject.SetActive(false);
    }

    void OnEnable()
    {
        UIMessageManager.AddReceiver(OnUIMessage);
    }

    void OnDisable()
    {
        UIMessageManager.RemoveReceiver(OnUIMessage);
    }

    /// <summary>
    /// UpgradeTactics (param: the tactic's row, its price) raises the row's tactic one level; on
    /// success the row plays its level-up effect and the lobby redraws.
    /// </summary>
    void OnUIMessage(UIMessageID messageID, object[] param)
    {
        if (messageID == UIMessageID.UpgradeTactics)
        {
            TacticsObject tacticsObject = (TacticsObject)param[0];
            Tactic.TacticLevelUp(tacticsObject.tacticsData.tacticsType, (HttpManager.HttpStatus httpStatus, JSONObject result) =>
            {
                if (httpStatus == HttpManager.HttpStatus.Ok && result.GetBoolean("success"))
                {
                    tacticsObject.ShowLevelUpEffect();
                    LobbyUIManager.Instance.Refresh();
                }
            });
        }
    }

    public override void Refresh()
    {
        tacticsGrid.Refresh(-1);
    }
}
