using UnityEngine;

/// <summary>
/// The stage's end screen: win or lose, the stage's gold and exp rewards (0 on a loss) and, for
/// the numbered stages, the stars. The stars start from the stage's score before this play; when
/// the stage result sent to the server comes back with new stars, ResultStar counts them up.
/// </summary>
public class ResultScreen : MonoBehaviour
{
	public GameObject winObject;
	public GameObject loseObject;
	public UILabel rewardGoldLabel;
	public UILabel rewardExpLabel;
	public ResultStar resultStar;
	public AppearUnitIcon rewardUnitIcon;
	public UILabel rewardUnitLabel;
	public GameObject redrawButton;

	private bool m_isShowStar = false;

	public void SetUI()
	{
		gameObject.SetActive(true);

		bool isWin = StageManager.Instance.isWin;
		winObject.SetActive(isWin);
		loseObject.SetActive(!isWin);

		rewardGoldLabel.text = string.Format("{0}", isWin ? Stage.selectStageData.rewardMoney : 0);
		rewardExpLabel.text = string.Format("{0}", isWin ? Stage.selectStageData.rewardExp : 0);

		// Stars belong to the numbered stages; the others (above 1000) have no score.
		m_isShowStar = Stage.selectStageData.stageID <= 1000;
		resultStar.gameObject.SetActive(m_isShowStar);
		rewardUnitIcon.HideUI();
		rewardUnitLabel.gameObject.SetActive(false);
		redrawButton.SetActive(false);
		if (m_isShowStar)
		{
			resultStar.SetPrevScore(User.myInfo.stage.GetScore(Stage.selectStageData.stageID));
		}
	}

	public void HideUI()
	{
		m_isShowStar = false;
		gameObject.SetActive(false);
	}

	void Update()
	{
		// Calc completes at once while the star total is unchanged, so it is asked again each frame
		// until the result's new stars start the count.
		if (m_isShowStar && !resultStar.isCalc)
		{
			resultStar.Calc();
		}
	}

	/// <summary>
	/// The stage result's (or a redraw's) answer: its "rewardUnitId", the unit that the won stage
	/// gave, is shown with the redraw button; an answer without one changes nothing.
	/// </summary>
	public void ShowRewardUnit(HttpManager.HttpStatus httpStatus, JSONObject result)
	{
		if (httpStatus != HttpManager.HttpStatus.Ok || !result.GetBoolean("success") || result.GetInt("rewardUnitId", 0) == 0)
		{
			return;
		}
		Unit unit = new Unit(result.GetInt("rewardUnitId"));
		rewardUnitIcon.ShowUI(unit.unitID);
		rewardUnitLabel.gameObject.SetActive(true);
		rewardUnitLabel.text = unit.GetUnitName();
		redrawButton.SetActive(true);
	}

	/// <summary>
	/// The redraw button's click: the server trades the reward unit for another of the stage's, for
	/// stones; a refusal is shown as a warning.
	/// </summary>
	public void OnClickRedraw()
	{
		SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString(), false);
		User.RetryResult((HttpManager.HttpStatus httpStatus, JSONObject result) =>
		{
			if (httpStatus == HttpManager.HttpStatus.Ok && !result.GetBoolean("success"))
			{
				InfoPopup.ShowWarningPopup(LobbyUIManager.GetErrorMessage(result));
			}
			ShowRewardUnit(httpStatus, result);
		});
	}

	/// <summary>
	/// The exit button's click: leaves the stage as the pause screen's exit does.
	/// </summary>
	public void OnClickExit()
	{
		UIMessageManager.SendUIMessage(UIMessageID.OnClickExit);
		SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString(), false);
	}
}
