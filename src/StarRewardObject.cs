using UnityEngine;

/// <summary>
/// List row of StarRewardGrid for one reward step of the Star achievement (StarAchievementData): the
/// stars it needs against the stars the user has won in the stages, and its reward, taken with the
/// accept button once the stars are reached and the steps before it are taken.
/// </summary>
public class StarRewardObject : ListObjectBase
{
	public UILabel targetLabel;
	public UILabel rewardLabel;
	public UIButton acceptButton;
	public GameObject completeIcon;

	private Achievement achievement { get { return User.myInfo.achievements [AchievementData.AchievementType.Star]; } }

	public override void setLoad ()
	{
		StarAchievementData reward = (StarAchievementData)data;
		int stars = User.myInfo.stage.GetStarScore ();
		targetLabel.text = string.Format ("{0}/{1}", Mathf.Min (stars, reward.targetValue), reward.targetValue);
		rewardLabel.text = string.Format (LangPack.Get (string.Format ("Take_{0}", reward.rewardType)), reward.rewardValue);

		// The achievement's grade is the number of steps taken; the popup's rows keep the grade they were
		// listed with, so it is read here anew.
		completeIcon.SetActive (reward.index < achievement.grade);
		acceptButton.gameObject.SetActive (reward.index == achievement.grade && stars >= reward.targetValue);
	}

	public void OnClickAcceptButton ()
	{
		SoundManager.instance.PlayUISound (SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString (), false);
		Achievement.AsseptReward (achievement, (HttpManager.HttpStatus httpStatus, JSONObject result) => {
			LobbyUIManager.Instance.Refresh ();
		});
	}
}
