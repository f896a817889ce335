/*
 * Tracks stage progress: the cleared stage id, the current stage id used for play, the world-map
 * stage id, per-stage scores, and the ids read from "gmSuccessStageIds". Init and Update read
 * server JSON. Both set currentStageId to the stage after the cleared one when StageTable has it,
 * otherwise to the cleared one, and never below 1. SelectWorldMapStage lets the world map point at
 * any known stage, while currentStageId follows only unlocked ones. The static selectStageData
 * holds the stage picked for play and is shared across all instances.
 */
using UnityEngine;
using System.Collections.Generic;

using SGuard;

public class Stage : Entity 
{
    #region Static Member

    /// <summary>
    /// Static, so one selection is shared by every Stage instance.
    /// </summary>
    static StageData m_selectStageData;

    #endregion

    #region Class Member

    protected CSecureVar<int> se_clearStageId = new CSecureVar<int>();
    protected CSecureVar<int> se_currentStageId = new CSecureVar<int>();

    protected CSecureVar<int> se_currentWorldStageId = new CSecureVar<int>();

    /// <summary>
    /// Index i holds the score of stage id i + 1.
    /// </summary>
    protected List<CSecureVar<int>> m_stageScores = new List<CSecureVar<int>>();

    /// <summary>
    /// -1 means unset. The first Init or Update copies clearStageId here; later calls leave it to
    /// outside code through the public setter.
    /// </summary>
    private int m_prevClearStageId = -1;

    private List<int> m_gmSuccessStageIds = new List<int>(); //성공 스테이지 리스트
    #endregion

    /// <summary>
    /// currentStageId starts at 1, so currentStageData resolves even before any data arrives.
    /// </summary>
    public Stage(JSONObject data = null) : base(null)
    {
        currentStageId = 1;
        if (data != null)
        {
            Init(data);
        }
    }

    public int clearStageId
    {
        get
        {
            return se_clearStageId.Get();
        }
        protected set
        {
            se_clearStageId.Set(value);
        }
    }
    public int currentStageId
    {
        get
        {
            return se_currentStageId.Get();
        }
        protected set
        {
            se_currentStageId.Set(value);
        }
    }

    public int currentWorldStageId
    {
        get
        {
            return se_currentWorldStageId.Get();
        }
        protected set
        {
            se_currentWorldStageId.Set(value);
        }
    }

    public List<CSecureVar<int>> stageScores
    {
        get
        {
            return m_stageScores;
        }
        protected set
        {
            m_stageScores = value;
        }
    }

    public int prevClearStageId
    {
        get { return m_prevClearStageId; }
        set { m_prevClearStageId = value; }
    }

    public List<int> gmSuccessStageIds
    {
        get { return m_gmSuccessStageIds; }
        set { m_gmSuccessStageIds = value; }
    }

    public int GetScore(int stageId)
    {
        // Stage ids are 1-based: stageId 3 reads index 2. Ids of 0 or less, or past the list,
        // return 0.
        stageId -= 1;
        if (stageId >= 0 && stageId < m_stageScores.Count)
            return m_stageScores[stageId].Get();
        else
            return 0;
    }

    public int GetStarScore()
    {
        // Sums every stage's score; an empty list gives 0.
        int score = 0;
        for (int i = 0; i < m_stageScores.Count; ++i)
        {
            score += m_stageScores[i].Get();
        }
        return score;
    }

    public bool isMaxRound
    {
        get
        {
            // EFC rounds are keyed as 2000 + round. The result is true when a round is recorded
            // (not -1) and the next round has no entry; for example, clearRound 4 checks key 2005.
            return (User.myInfo.clearRound != -1 && !StageTable.stageDataList.ContainsKey((User.myInfo.clearRound + 1) + 2000)) ? true : false;
        }
    }

    //현재 EFC 스테이지데이터
    public StageData currentEFCStageData
    {
        get
        {
            // clearRound + 2001 is the next round's key (clearRound 4 gives 2005). When that key
            // is missing, 2001 is used, and it must exist or the indexer throws
            // KeyNotFoundException.
            if (StageTable.stageDataList.ContainsKey(User.myInfo.clearRound + 2001))
            {
                return StageTable.stageDataList[User.myInfo.clearRound + 2001];
            }
            else
            {
                return StageTable.stageDataList[2001];
            }
        }
    }

#region Selecter

    //현재 월드맵 스테이지 데이터
    public StageData currentWorldMapStageData
    {
        get
        {
            // Falls back to stage 1, which must be in the table or the indexer throws.
            if (StageTable.stageDataList.ContainsKey(currentWorldStageId))
            {
                return StageTable.stageDataList[currentWorldStageId];
            }
            else
            {
                return StageTable.stageDataList[1];
            }
        }
    }

    //현재 스테이지 데이터
    public StageData currentStageData
    {
        get
        {
            if (StageTable.stageDataList.ContainsKey(currentStageId))
            {
                return StageTable.stageDataList[currentStageId];
            }
            else
            {
                return StageTable.stageDataList[1];
            }
        }
    }

	//stageid에 해당하는 stage가 lock상태인지 아닌지 return
	public static bool isLock(int stageId)
	{
		// Ids above 1000 are never locked. Other ids are open up to one past the cleared stage:
		// with clearStageId 5, stages 1–6 are open and 7 is locked. It reads User.myInfo.stage,
		// not the instance it may be called from.
		if (stageId > 1000)
		{
			return false;
		}
		else if (stageId <= User.myInfo.stage.clearStageId + 1)
		{
			return false;
		}
		else { return true; }
	}

	//select된 stage의 정보
    public static StageData selectStageData
    {
        get { return m_selectStageData; }
        private set { m_selectStageData = value; }
    }

    /// <summary>
    /// 월드맵 screen에 진입할 때 clearstageid + 1에 해당하는 데이터를 넣어주고
    /// 유저가 직접 스테이지를 선택해서 클릭을 하면 그에 해당하는 스테이지 데이터를 넣어줌
    /// </summary>
    /// <param name="selectStage">Select stage.</param>
    public static void SelectStage(StageData selectStage)
    {
        selectStageData = selectStage;
    }
#endregion

    public override void Init(JSONObject data)
    {
        // A missing key gives 0, and negative values are clamped to 0.
        clearStageId = Mathf.Max(data.GetInt("clearStageId", 0), 0);
        
        if(data.Get("gmSuccessStageIds") != null)
        {
            m_gmSuccessStageIds = data.GetIntList("gmSuccessStageIds");
        }
        if (data.Get("stageScores") != null)
        {
            // Replaces the whole score list, wrapping each value in a new CSecureVar.
            List<int> ssList = data.GetIntList("stageScores");
            stageScores.Clear();
            for (int i = 0; i < ssList.Count; ++i)
            {
                stageScores.Add(new CSecureVar<int>());
                stageScores[i].Set(ssList[i]);
            }
        }
        // Example: clearStageId 10 with stage 11 in the table gives 11; cleared last stage 20 with
        // no 21 gives 20; clearStageId 0 gives 1 either way because of the Max.
        if (StageTable.stageDataList.ContainsKey(clearStageId + 1))
        {
            currentStageId = Mathf.Max(1, (clearStageId + 1));
        }
        else
        {
            currentStageId = Mathf.Max(1, clearStageId);
        }
        currentWorldStageId = currentStageId;

        if (prevClearStageId == -1)
            prevClearStageId = clearStageId;
    }

    public override void Update(JSONObject data)
    {
        if (data.Get("clearStageId") != null)
        {
            clearStageId = Mathf.Max(data.GetInt("clearStageId"), 0);

            // currentStageId is recomputed only when the cleared id differs from prevClearStageId.
            // Otherwise the stage the player picked is kept. prevClearStageId is not updated here
            // once it has been set.
            if (prevClearStageId != clearStageId)
            {
                //scenario화면은 괜찮으나 월드맵화면에서 유저 노가다에 의한 currentStageId 조작이 원상복구되는 현상이 일어남 이를 해결하기 위함
                if (StageTable.stageDataList.ContainsKey(clearStageId + 1))//다음 stageId가 존재한다면
                {
                    currentStageId = Mathf.Max(1, (clearStageId + 1));
                }
                else
                {
                    currentStageId = Mathf.Max(1, clearStageId);
                }
            }
        }

        if (data.Get("stageScores") != null)
        {
            List<int> ssList = data.GetIntList("stageScores");
            stageScores.Clear();
            for (int i = 0; i < ssList.Count; ++i)
            {
                stageScores.Add(new CSecureVar<int>());
                stageScores[i].Set(ssList[i]);
            }
        }

        // Runs on every Update, so the world-map pointer snaps back to currentStageId even when
        // the JSON carries no clearStageId.
        currentWorldStageId = currentStageId; //마이페이지에서 변경된 정보가 월드맵 화면에 반영되게 함

        if (data.Get("gmSuccessStageIds") != null)
        {
            m_gmSuccessStageIds = data.GetIntList("gmSuccessStageIds");
        }

        if (prevClearStageId == -1)//최초에는 자동으로
            prevClearStageId = clearStageId;
    }

    /// <summary>
    /// Ids missing from StageTable are ignored. A locked id moves only the world-map pointer and
    /// leaves currentStageId as it was.
    /// </summary>
    public void SelectWorldMapStage(int stageId)
    {
        if (StageTable.stageDataList.ContainsKey(stageId))
        {
            if (!isLock(stageId))
                currentStageId = stageId; // 데이터 잠금 조심하도록
            
            currentWorldStageId = stageId; //데이터 잠금 조심
        }
    }

    public static void SelectStage(int id, JSON.CallbackJSON callback)
    {
    	//비어있다.
    }
}
