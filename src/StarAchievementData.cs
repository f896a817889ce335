/*
 * Reward entry for a star target: index, reward type and amount, target value and grade, all set
 * by the constructor. Only targetValue is wrapped in a CSecureVar and has a public setter; the
 * other properties have private setters.
 */
using SGuard;

/// <summary>
/// 별에 따른 보상 정보들 리스트
/// </summary>
public class StarAchievementData : ListDataBase
{
    protected CSecureVar<int> se_targetValue = new CSecureVar<int>();

    public StarAchievementData(int index, int rewardValue, TakeType rewardType, int targetValue, int grade)
    {
        this.index = index;
        this.rewardValue = rewardValue;
        this.rewardType = rewardType;
        this.targetValue = targetValue;
        this.grade = grade;
    }

    public int rewardValue { get; private set; }
    public TakeType rewardType { get; private set; }
    public int targetValue
    {
        get
        {
            return se_targetValue.Get();
        }
        set
        {
            se_targetValue.Set(value);
        }
    }
    public int grade { get; private set; }
    public int index { get; private set; }
}
