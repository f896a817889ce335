/*
 * Holds progress on one achievement type (its id, grade, current value and two flags), each kept
 * in a CSecureVar and exposed through properties. Init fills every field from server JSON with
 * defaults, while Update overwrites only the keys present. Both recompute acceptReward by
 * comparing the grade with the number of rewards in the AchievementTable entry. The derived
 * properties look that entry up on every read and fall back to 0 when it is missing. AsseptReward
 * posts a claim for the current type and grade and routes the reply to logging, an achievement
 * refresh, a warning or connection popup, and the caller's callback.
 */
using UnityEngine;
using System.Collections.Generic;
using SGuard;

public class Achievement : Entity
{
    /// <summary>
    /// Each value lives in a CSecureVar and is reached only through that wrapper's Get and Set in
    /// the properties below; the enum id and the two flags are stored as ints.
    /// </summary>
    protected CSecureVar<int> se_achievementId = new CSecureVar<int>();
    protected CSecureVar<int> se_grade = new CSecureVar<int>();
    protected CSecureVar<int> se_currentValue = new CSecureVar<int>();
    protected CSecureVar<int> se_acceptReward = new CSecureVar<int>();
    protected CSecureVar<int> se_clear = new CSecureVar<int>();

    // Constructor
    public Achievement (JSONObject data = null) : base(null)
    {
        if(data != null)
            Init(data);
    }

    /// <summary>
    /// 업적 종류
    /// </summary>
    public AchievementData.AchievementType achievementId
    {
        get
        {
            return (AchievementData.AchievementType)se_achievementId.Get();
        }
        protected set
        {
            se_achievementId.Set((int)value);
        }
    }

    /// <summary>
    /// Looked up again on every read; null when the table has no entry for this type.
    /// </summary>
    public AchievementData achievementData
    {
        get
        {
            if (AchievementTable.itemDataList.ContainsKey(achievementId) == false)
                return null;

            return AchievementTable.itemDataList[achievementId];
        }
    }

    public int grade
    {
        get
        {
            return se_grade.Get();
        }
        protected set
        {
            se_grade.Set(value);
        }
    }

    public int currentValue
    {
        get
        {
            return se_currentValue.Get();
        }
        protected set
        {
            se_currentValue.Set(value);
        }
    }

    public int targetValue
    {
        get
        {
            if (achievementData == null)
                return 0;

            // targetValues is indexed by the current grade, so this is the goal of the grade now
            // being worked on, not the running sum that totalTargetValue gives.
            return achievementData.targetValues(grade);
        }
    }

    /// <summary>
    /// Throws if achievementData is null. Sums the targets of grades 0 to grade. The loop runs
    /// min(grade + 1, reward count) times, and zero times for a negative grade.
    /// </summary>
    public int totalTargetValue() {

        int total = 0;
        for(int i= 0 ; i < achievementData.rewardValues.Length; i++){
            if(grade < 0 || grade < i){
                break;
            }
            total += achievementData.targetValues(i);
        }
        return total;
    }

    public int rewardValue
    {
        get
        {
            // Any grade outside 0 to count-1 yields 0. With 5 rewards, a grade of 5 (every grade
            // claimed) gives 0 rather than the last reward.
            if (achievementData == null || achievementData.rewardValues.Length <= grade || grade < 0)
                return 0;

            return achievementData.rewardValues[grade];
        }
    }

    /// <summary>
    /// 보수 획득 여부
    /// </summary>
    public bool acceptReward
    {
        // Stored as 1 or 0; any other stored value reads as false.
        get { return se_acceptReward.Get() == 1; }
        protected set { se_acceptReward.Set(value ? 1 : 0); }
    }

    /// <summary>
    /// Unlike the other fields it has a public setter; in this class only Init, and Update on a
    /// grade change, reset it to false.
    /// </summary>
    public bool clear {

        get {
            return (se_clear.Get() == 1);
        }
        set{
            se_clear.Set(value == true ? 1 : 0);
        }
    }

    public override void Init(JSONObject data)
    {
        id = data.GetInt("id", -1);
        // A missing type falls back to UnitMix; Util.Parse turns the string into the enum value.
        achievementId = Util.Parse<AchievementData.AchievementType>(data.GetString("type", "UnitMix"));
        grade = data.GetInt("grade", 0);
        currentValue = data.GetInt("currentValue", 0);

        // Without a table entry five grades are assumed. acceptReward becomes true once the grade
        // has passed the last reward, e.g. 5 rewards and grade 5.
        int maxGrade = (achievementData != null ? achievementData.rewardValues.Length : 5);
        acceptReward = (grade >= maxGrade);
        clear = false;
    }

    public override void Update(JSONObject data)
    {
        // Kept so that clear is reset only when this update really changes the grade.
        var befGrade = grade;

        if (data.Get("id") != null)
            id = data.GetInt("id");

        if (data.Get("type") != null)
            achievementId = Util.Parse<AchievementData.AchievementType>(data.GetString("type"));

        if (data.Get("grade") != null)
            grade = data.GetInt("grade");

        if (data.Get("currentValue") != null)
            currentValue = data.GetInt("currentValue");

        // Recomputed on every Update, even when no grade key came in, because a new type can
        // change the table entry and so the reward count.
        int maxGrade = (achievementData != null ? achievementData.rewardValues.Length : 5);
        acceptReward = (grade >= maxGrade);

        if(befGrade != grade)
            clear = false;
    }

    /// <summary>
    /// 보수 획득
    /// </summary>
    /// <param name="achievement">Target achievement</param>
    /// <param name="callBack">Callback</param>
    public static void AsseptReward(Achievement achievement, JSON.CallbackJSON callBack = null)
    {
        List<Dictionary<string, object>> datas = new List<Dictionary<string, object>>();
        // Asks the server to send back the user's id, wealth, achievements and units along with
        // the reply.
        datas.Add(Util.CreateEntityReq("user", -1, new object[] { "id", "wealth", "userAchievements", "hasUnits" }));

        // Type and grade are read when the request is built; the log below reads them again when
        // the reply arrives.
        JSON.post(Config.URL_ACHIEVEMENT_ACCEPT, new Dictionary<string, object>() 
        { 
            { "type", achievement.achievementId.ToString() },
            { "grade", achievement.grade },
            { "entities", datas }
        },
        (HttpManager.HttpStatus httpStatus, JSONObject data)
        =>
        {
            if (httpStatus == HttpManager.HttpStatus.Ok)
            {
                bool success = data.GetBoolean("success");
                int status = data.GetInt("status");
                string errorMsg;
                List<JSONObject> arr;

                if (success)
                {
                    SendLog.LogType logType = SendLog.LogType.AchievementAccept;
                    Dictionary<string, string> param = new Dictionary<string, string>();
                    param.Add("achievementType", achievement.achievementId.ToString());
                    param.Add("achievementGrade", achievement.grade.ToString());
                    SendLog.Send(logType, param);
                
                    if (User.myInfo != null)
                    {
                        // Runs before the caller's callback, so the callback sees whatever this
                        // call has already changed.
                        User.myInfo.GetClearAchievements();
                    }

                    if (callBack != null)
                        callBack(httpStatus, data);
                }
                else
                {
                    // The message comes from an error object, or else from the first entry of an
                    // error list; with neither it stays empty and the warning popup still shows.
                    errorMsg = string.Empty;
                    if (data.GetJSONObject("error") != null)
                    {
                        errorMsg = data.GetJSONObject("error").GetString("message");
                    }
                    else if (data.GetJSONList("error") != null)
                    {
                        arr = data.GetJSONList("error");
                        if (arr.Count > 0)
                        {
                            errorMsg = arr[0].GetString("message");
                        }
                    }

                    InfoPopup.ShowWarningPopup(errorMsg, true);

                    if (callBack != null)
                        callBack(httpStatus, data);
                }
            }
            else
            {
                // A non-Ok HTTP status shows the connection popup with no buttons and never calls
                // callBack.
                ConnectErrorPopup.Show();
            }
        });
    }
}
