/*
 * List cell for one upgradeable tactic, plus its data object. setLoad reads the user's level for
 * the tactic type and takes that tactic's price table from the base commander data. From these it
 * finds the next price and a level cap, then shows either a buy button or a max-level mark. An
 * upgrade goes through a gold check and a price popup; confirming the popup sends an
 * UpgradeTactics UI message with this cell and the price. A Spine level-up effect plays once on
 * request and is hidden when it ends or when the cell is disabled.
 */
using UnityEngine;

public class TacticsObject : ListObjectBase
{
    
    public UISprite tacticsIcon;
    public UISprite levelIcon;
    public UISprite tacticsTitle;
    public UILabel levelLabel;
    public UILabel descLabel;
    public UISprite priceIcon;
    public UILabel priceLabel;
    public AlignTools priceAlignTools;
    public UIButton priceButton;
    public UISprite maxLvIcon;

    /// <summary>
    /// Display values that every setLoad rebuilds from the tactic type.
    /// </summary>
    public string tacticsIconName = string.Empty;
    public string tacticsTitleName = string.Empty;
    public string tacticsDesc = string.Empty;
    public int currentLevel;
    /// <summary>
    /// 99 is only the starting value; setLoad replaces it with the table length and the user-level
    /// cap.
    /// </summary>
    public int maxLevel = 99;
    public int price;

    public SkeletonAnimation levelUpEffect;
    /// <summary>
    /// True while the level-up animation is playing; it keeps setLoad from hiding the effect
    /// mid-play.
    /// </summary>
    bool showLevelUpEffect = false;

    public TacticsObjectData tacticsData
    {
        get
        {
            return (TacticsObjectData)data;
        }
    }

    public override void setLoad()
    {
        tacticsIconName = string.Empty;
        tacticsTitleName = string.Empty;
        tacticsDesc = string.Empty;
        // Price arrays are indexed by currentLevel - 1, so with a table of 10 and level 3 the
        // price is entry 2.
        currentLevel = User.myInfo.tactic.GetTacticLevel(tacticsData.tacticsType);
        maxLevel = 99;
        price = 0;
        
        switch (tacticsData.tacticsType)
        {
            case TacticsObjectData.TacticsType.energyCharge:
                tacticsIconName = "tactics_growth";
                tacticsTitleName = "text_growth";
                tacticsDesc = string.Format(Util.GetUTF16Encoding(LangPack.Get("TacticHelp1")));
                // Each tactic's level ceiling is the length of its price table. Once the level
                // reaches that length, price stays 0.
                maxLevel = CommanderTable.baseCommanderData.TaticEnergyChargePrice.Length;
                if (CommanderTable.baseCommanderData.TaticEnergyChargePrice.Length > currentLevel)
                    price = CommanderTable.baseCommanderData.TaticEnergyChargePrice[currentLevel - 1];
                break;
            case TacticsObjectData.TacticsType.maxEnergy:
                tacticsIconName = "tactics_max";
                tacticsTitleName = "text_max";
                tacticsDesc = string.Format(Util.GetUTF16Encoding(LangPack.Get("TacticHelp2")));
                maxLevel = CommanderTable.baseCommanderData.TaticMaxEnergyPrice.Length;
                if (CommanderTable.baseCommanderData.TaticMaxEnergyPrice.Length > currentLevel)
                    price = CommanderTable.baseCommanderData.TaticMaxEnergyPrice[currentLevel - 1];
                
                break;
            case TacticsObjectData.TacticsType.hitPoint:
                tacticsIconName = "tactics_camphp";
                tacticsTitleName = "text_camphp";
                tacticsDesc = string.Format(Util.GetUTF16Encoding(LangPack.Get("TacticHelp3")));
                maxLevel = CommanderTable.baseCommanderData.TaticHitPointPrice.Length;
                if (CommanderTable.baseCommanderData.TaticHitPointPrice.Length > currentLevel)
                    price = CommanderTable.baseCommanderData.TaticHitPointPrice[currentLevel - 1];
                break;
            case TacticsObjectData.TacticsType.attack:
                tacticsIconName = "tactics_campattack";
                tacticsTitleName = "text_campattack";
                tacticsDesc = string.Format(Util.GetUTF16Encoding(LangPack.Get("TacticHelp4")));
                maxLevel = CommanderTable.baseCommanderData.TaticAttackPrice.Length;
                if (CommanderTable.baseCommanderData.TaticAttackPrice.Length > currentLevel)
                    price = CommanderTable.baseCommanderData.TaticAttackPrice[currentLevel - 1];
                break;
            case TacticsObjectData.TacticsType.leadership:
                tacticsIconName = "tactics_leadership";
                tacticsTitleName = "text_leadership";
                tacticsDesc = string.Format(Util.GetUTF16Encoding(LangPack.Get("TacticHelp5")));
                maxLevel = CommanderTable.baseCommanderData.TaticLeaderShipPrice.Length;
                if (CommanderTable.baseCommanderData.TaticLeaderShipPrice.Length > currentLevel)
                    price = CommanderTable.baseCommanderData.TaticLeaderShipPrice[currentLevel - 1];
                break;
            case TacticsObjectData.TacticsType.gatherGold:
                tacticsIconName = "tactics_goldup";
                tacticsTitleName = "text_goldup";
                tacticsDesc = string.Format(Util.GetUTF16Encoding(LangPack.Get("TacticHelp6")));
                maxLevel = CommanderTable.baseCommanderData.TaticGatherGoldPrice.Length;
                if (CommanderTable.baseCommanderData.TaticGatherGoldPrice.Length > currentLevel)
                    price = CommanderTable.baseCommanderData.TaticGatherGoldPrice[currentLevel - 1];
                break;
            case TacticsObjectData.TacticsType.gatherExp:
                tacticsIconName = "tactics_expup";
                tacticsTitleName = "text_expup";
                tacticsDesc = string.Format(Util.GetUTF16Encoding(LangPack.Get("TacticHelp7")));
                maxLevel = CommanderTable.baseCommanderData.TaticGatherExpPrice.Length;
                if (CommanderTable.baseCommanderData.TaticGatherExpPrice.Length > currentLevel)
                    price = CommanderTable.baseCommanderData.TaticGatherExpPrice[currentLevel - 1];
                break;
        }

        // The user's level caps the tactic at floor((level - 1) / 2) + 1, so user level 8 allows 4
        // and level 1 allows 1, never more than the table length.
        maxLevel = Mathf.Min(Mathf.FloorToInt((User.myInfo.level - 1) / 2f) + 1, maxLevel);

        // Buying is offered only between level 1 and the cap. Otherwise the max mark is shown, and
        // this also covers a level of 0.
        if (currentLevel < maxLevel && currentLevel > 0)
        {
            priceIcon.gameObject.SetActive(true);
            priceLabel.gameObject.SetActive(true);
            priceButton.isEnabled = true;
            maxLvIcon.gameObject.SetActive(false);

        }
        else
        {
            priceIcon.gameObject.SetActive(false);
            priceLabel.gameObject.SetActive(false);
            priceButton.isEnabled = false;
            maxLvIcon.gameObject.SetActive(true);
        }

        tacticsIcon.spriteName = tacticsIconName;
        tacticsIcon.MakePixelPerfect();
        tacticsTitle.spriteName = tacticsTitleName;
        tacticsTitle.MakePixelPerfect();
        levelLabel.text = string.Format("{0}/{1}", currentLevel, maxLevel);
        descLabel.text = tacticsDesc;

        // A zero price leaves the label text as it was. At the table length, price stays 0 and the
        // price widgets are already hidden.
        if (price != 0)
        {
            priceLabel.text = string.Format("{0}", price);
            priceAlignTools.SetAllign();
        }

        // A reload during the level-up animation leaves the effect running.
        if (!showLevelUpEffect)
        {
            HideLevelUpEffect();
        }
        
    }

    public void ShowLevelUpEffect()
    {
        // Calling again mid-play restarts the animation from the start.
        if (showLevelUpEffect)
            levelUpEffect.state.ClearTracks();
        levelUpEffect.gameObject.SetActive(true);
        levelUpEffect.state.SetAnimation(0, "animation", false);
        // Unsubscribed in AnimationEndEvent, so the handler fires for this one run.
        levelUpEffect.state.End += AnimationEndEvent;
        showLevelUpEffect = true;
    }

    public void AnimationEndEvent(Spine.AnimationState state, int trackIndex)
    {
        levelUpEffect.state.End -= AnimationEndEvent;
        HideLevelUpEffect();
    }

    public void HideLevelUpEffect()
    {
        levelUpEffect.gameObject.SetActive(false);
        showLevelUpEffect = false;
    }

    /// <summary>
    /// Disabling the cell drops any running effect and clears the flag.
    /// </summary>
    void OnDisable()
    {
        HideLevelUpEffect();
    }

    public void OnClickUpgradeButton()
    {
        SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString());
        // The gold check uses the price from the last setLoad.
        if (price > User.myInfo.wealth.gold)
        {
            InfoPopup.ShowWarningPopup(LangPack.Get("Shortagegold"));
        }
        else
        {
            EarthKeeperPopupUI.ShowPricePopup(LangPack.Get("TacticsUpgrade"), Wealth.WealthType.gold, price, () =>
            {
                // price is read from the field when the popup confirms, because the lambda
                // captures this rather than the value.
                UIMessageManager.SendUIMessage(UIMessageID.UpgradeTactics, new object[] { this, price });
            } , null,LobbyUIManager.Instance.uiCamera.transform);
        }
    }
}

/// <summary>
/// Data item that carries only which tactic a TacticsObject cell shows; the type is fixed at
/// construction.
/// </summary>
public class TacticsObjectData : ListDataBase
{
    public enum TacticsType
    {
        /// <summary>
        /// setLoad has no case for OutOfIndex, so that type leaves the names empty and the price at
        /// 0.
        /// </summary>
        energyCharge, maxEnergy, hitPoint, attack, leadership, gatherGold, gatherExp, OutOfIndex
    }

    public TacticsObjectData(TacticsType tacticsType)
    {
        
            this.tacticsType = tacticsType;
    }

    public TacticsType tacticsType { get; private set; }
}
