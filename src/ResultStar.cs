/*
 * Animates stars being awarded on a result screen and counts a star-score label up toward an
 * achievement target. SetPrevScore shows the stars already earned and stores the previous total
 * from User.myInfo.stage. Calc then reads the new total and starts the animation, and Update
 * lights one more star every third of a second, plays a sound, and refreshes the label 0.3 seconds
 * later. Callers can poll isCalc and isComplete to track progress. SetPrevScore must run before
 * Calc, because Calc measures the gain against the total stored there.
 */
using UnityEngine;

public class ResultStar : MonoBehaviour {
	public SkeletonAnimation[] stars;
	private bool m_isCalc = false;
	public bool isCalc { get { return m_isCalc; } }
	private bool m_isComplete = false;
	public bool isComplete { get { return m_isComplete; } }

	private int prevScore = 0;
	private int prevTotalScore = 0;
	private int currentTotalScore = 0;

	public UILabel scoreLabel;

	private float calcTimer = 0.0f;
	private float labelUpdateTimer = 0.0f;

	private int endStep = 0;
	private int currentStep = 0;
	private bool updateLabel = false;

	public void SetPrevScore(int score){
		prevScore = score;
		prevTotalScore = User.myInfo.stage.GetStarScore();
		
		scoreLabel.text = string.Format (LangPack.Get ("StarScoreText"), Mathf.Min(prevTotalScore, User.myInfo.achievements [AchievementData.AchievementType.Star].targetValue), User.myInfo.achievements [AchievementData.AchievementType.Star].targetValue);

		for (int i = 0; i < prevScore; i++) {
			stars[i].state.SetAnimation(0, "default_star", false);
		}
		for (int i = prevScore; i < stars.Length; i++) {
			stars[i].state.SetAnimation(0, "default", false);
		}
	}

	public void Calc(){
		if (!m_isCalc) {
			m_isComplete = false;
			currentTotalScore = User.myInfo.stage.GetStarScore();
			// With no gain the result is complete at once; m_isCalc stays false, so a later Calc
			// reads the total again.
			if(prevTotalScore == currentTotalScore){
				m_isComplete = true;
				return;
			}
			
			// endStep is the index just past the last new star. With prevScore 1 and totals going
			// from 10 to 12, endStep is 3, so stars 1 and 2 light up.
			endStep = currentTotalScore - prevTotalScore + prevScore;
			// Starting one below prevScore makes the first Update frame, where computeVal equals
			// prevScore, count as a new star.
			currentStep = prevScore - 1;
			calcTimer = 0.0f;
			m_isCalc = true;
		}
	}

	// Update is called once per frame
	void Update () {
		if(m_isCalc && !m_isComplete){
			calcTimer += Time.deltaTime * 3.0f;
			
			// calcTimer grows three units per second, so computeVal moves up one star index every
			// third of a second, starting at prevScore.
			int computeVal = Mathf.FloorToInt(calcTimer) + prevScore;
			
			// Once computeVal reaches endStep, the label shows the final count capped at the
			// target and the animation stops.
			if(endStep <= computeVal){
				scoreLabel.text = string.Format (LangPack.Get ("StarScoreText"), Mathf.Min(prevTotalScore + (currentStep + 1 - prevScore), User.myInfo.achievements [AchievementData.AchievementType.Star].targetValue), User.myInfo.achievements [AchievementData.AchievementType.Star].targetValue);
				m_isComplete = true;
			}
			else if(currentStep != computeVal){
				currentStep = computeVal;
				
				stars[currentStep].state.SetAnimation(0, "star", false);
				SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.get_star.ToString(), false);
				labelUpdateTimer = 0.0f;
				updateLabel = true;
			}
			else if(updateLabel){
				labelUpdateTimer += Time.deltaTime;
				
				if(labelUpdateTimer > 0.3f){
					scoreLabel.text = string.Format (LangPack.Get ("StarScoreText"), Mathf.Min(prevTotalScore + (currentStep + 1 - prevScore), User.myInfo.achievements [AchievementData.AchievementType.Star].targetValue), User.myInfo.achievements [AchievementData.AchievementType.Star].targetValue);
					labelUpdateTimer = 0.0f;
					updateLabel = false;
				}
			}
		}
	}
}
