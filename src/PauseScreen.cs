/*
 * Pause overlay. ShowUI fills the stage title and description from the selected stage and shows
 * the panel, and the buttons send UI messages for resume and exit or open the in-game tutorial.
 */
using UnityEngine;
using System;


public class PauseScreen : MonoBehaviour {

    public UILabel stageNameLabel;
    public UILabel stageClearLabel;

    public void ShowUI()
    {
        gameObject.SetActive(true);

        // Title by stage id: the id itself up to 1100, and the WorldMapUI_Unit, _Exp and _Gold
        // texts for 1101-1199, 1200-1299 and 1300-1399. From 2000 upward the id modulo 2000 is
        // shown, so 2015 gives 15. Ids from 1400 to 1999 match no branch and keep the label's
        // previous text.
        if (Stage.selectStageData.stageID <= 1100)
        {
            stageNameLabel.text = Util.GetUTF16Encoding(string.Format(LangPack.Get("StageTitle_1"), Stage.selectStageData.stageID % 2000));
        }
        else if (Stage.selectStageData.stageID < 1200)
        {
            stageNameLabel.text = string.Format(LangPack.Get("StageTitle_1"), LangPack.Get("WorldMapUI_Unit")).ToUpper();
        }
        else if (Stage.selectStageData.stageID < 1300)
        {
            stageNameLabel.text = string.Format(LangPack.Get("StageTitle_1"), LangPack.Get("WorldMapUI_Exp")).ToUpper();
        }
        else if (Stage.selectStageData.stageID < 1400)
        {
            stageNameLabel.text = string.Format(LangPack.Get("StageTitle_1"), LangPack.Get("WorldMapUI_Gold")).ToUpper();
        }
        else if (Stage.selectStageData.stageID >= 2000)
        {
            stageNameLabel.text = string.Format(LangPack.Get("StageTitle_1_EFC"), Stage.selectStageData.stageID % 2000);
        }

        stageNameLabel.text = stageNameLabel.text.ToUpper();
        stageClearLabel.text = Util.GetUTF16Encoding(string.Format("{0}", Stage.selectStageData.descript));
    }

    public void HideUI()
    {
        gameObject.SetActive(false);
    }

    public void OnClickResume()
    {
        UIMessageManager.SendUIMessage(UIMessageID.OnClickPause);
        SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString(), false);
    }

    public void ONClickExit()
    {
        Synopsys.showSynopsys = false;
        UIMessageManager.SendUIMessage(UIMessageID.OnClickExit);
        SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString(), false);
    }

    public void OnClickHelp()
    {
        // Play resumes and the pause is lifted while the tutorial runs. When the tutorial closes,
        // the same pause message that Resume sends goes out.
        StageManager.Instance.ChangeStageState(StageManager.StageState.Play);
        IngameUIManager.Instance.SetPause(false);
        TutorialScreen.ShowTutorial(TutorialScreen.TutorialType.IngameTutorial, IngameUIManager.Instance.uiCamera.transform, true, delegate () {
            UIMessageManager.SendUIMessage(UIMessageID.OnClickPause);
        });
        SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString(), false);
    }
}
