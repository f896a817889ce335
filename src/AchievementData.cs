/*
 * Holds one achievement's definition: its type, its name, descriptions per language, goal values
 * kept in CSecureVar wrappers, and the reward value and reward type arrays as they were passed in.
 * The constructor wraps each goal and targetValues reads one back.
 */
using SGuard;

public class AchievementData : ListDataBase
{
	public enum AchievementType
	{
		UnitMix = 0,
		StageClear,				// 스테이지 클리어
		StageWin,				// 스테이지 승리
		StageLose,				// 스테이지 패배
		UserLV,					// 유저 레벨
		GainGold,				// 돈 획득
		BuyItem,				// 아이템 구입
		TowerCaptuer,			// 타워 점령
		UnitRecu,				// 유닛 구출
		Collect,				// 컬렉션
		Star,				// ⭐️획득
		OutOfIndex,
	}

	public AchievementData(AchievementType achievementType, string name, string[] desc_default, int[] achievementGoals, int[] achievementRewardVals, TakeType[] rewardTypes)
	{
		this.achievementType = achievementType;
		this.name = name;
		m_desc = desc_default;
		
		// A null achievementGoals throws here. A goal string such as "10/20/30" gives three
		// wrappers.
		se_targetValues = new CSecureVar<int>[achievementGoals.Length];
		
		for (int i = 0; i < se_targetValues.Length; i++)
		{
			se_targetValues[i] = new CSecureVar<int>();
			se_targetValues[i].Set(achievementGoals[i]);
		}
		rewardValues = achievementRewardVals;
		this.rewardTypes = rewardTypes;
	}
	
	public AchievementType achievementType { get; set; }
	public string name { get; private set; }
	/// <summary>
	/// Indexes m_desc by the current language, so a language that was never loaded reads as null.
	/// </summary>
	public string descript { get { return m_desc[(int)LangPack.langType]; } }
	
	/// <summary>
	/// An index out of range returns 255 instead of throwing, e.g. index 3 on a three-goal entry.
	/// </summary>
	public int targetValues(int index) { if (index < 0 || index >= se_targetValues.Length) { return 255; } return se_targetValues[index].Get(); }
	public int[] rewardValues { get; set; }			// 각 도전과제를 수행했을 때 지급되는 보상수치
	public TakeType[] rewardTypes { get; set; }
	
	protected CSecureVar<int>[] se_targetValues;
	public string[] m_desc;
}
