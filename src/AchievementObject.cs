using UnityEngine;

/// <summary>
/// List row of AchievementGrid for one achievement (AchievementData): its name and text, the user's
/// progress toward its current grade, that grade's reward, and the accept button once it is cleared.
/// </summary>
public class AchievementObject : ListObjectBase
{
	public UILabel nameLabel;
	public UILabel descLabel;
	public UISlider progress;
	public UILabel progressText;
	public UILabel rewardLabel;
	public UIButton acceptButton;
	public GameObject completeIcon;

	private Achievement achievement { get { return User.myInfo.achievements [((AchievementData)data).achievementType]; } }

	public override void setLoad ()
	{
		AchievementData achievementData = (AchievementData)data;
		nameLabel.text = achievementData.name;
		descLabel.text = achievementData.descript;

		progressText.text = string.Format ("{0}/{1}", achievement.currentValue, achievement.targetValue);
		progress.value = Mathf.Clamp01 ((float)achievement.currentValue / achievement.targetValue);
		rewardLabel.text = achievement.acceptReward ? string.Empty : string.Format (LangPack.Get (string.Format ("Take_{0}", achievementData.rewardTypes [achievement.grade])), achievement.rewardValue);

		completeIcon.SetActive (achievement.acceptReward);
		acceptButton.gameObject.SetActive (achievement.clear && !achievement.acceptReward);
	}

	public void OnClickAcceptButton ()
	{
		SoundManager.instance.PlayUISound (SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString (), false);
		Achievement.AsseptReward (achievement, (HttpManager.HttpStatus httpStatus, JSONObject result) => {
			LobbyUIManager.Instance.Refresh ();
		});
	}
}
