/*
 * Runs one base camp's automatic unit spawning from a StageData schedule. SetStageData turns each
 * stage pattern into an AppearPattern. Each pattern's unit count is split across the stage's unit
 * pool by ratio, and each unit then gets a rising appear time within the pattern's length. On the
 * first frame Update finds the BaseCampObject on the same GameObject active and alive and the
 * stage in Play, it rewinds all timers, and on every such frame it runs the pattern check before
 * the boss check. Patterns play in order and the last one repeats, while semi-boss and boss
 * entries spawn against a single clock that keeps running across patterns.
 */
using UnityEngine;

public class AutoRespawnControler : MonoBehaviour 
{
	private StageData m_stageData;
	/// <summary>
	/// One built pattern per entry of the stage's appear-time table, rebuilt each time SetStageData
	/// is called.
	/// </summary>
	private AppearPattern[] m_patternInfo;

	/// <summary>
	/// Pattern being played; it stops at the last index, and that pattern is then replayed.
	/// </summary>
	private int m_currentPatternIndex;

	/// <summary>
	/// Seconds since start across all patterns; only the semi-boss and boss checks read it.
	/// </summary>
	private float m_patternTotalTimer;
	/// <summary>
	/// Seconds into the current pattern; when a pattern ends, its length is subtracted rather than
	/// the timer being zeroed.
	/// </summary>
	private float m_currentPatternTimer;

	/// <summary>
	/// One flag per semi-boss entry, set once the entry is spawned or skipped; the array becomes
	/// null once every entry is done, which turns the semi-boss check off.
	/// </summary>
	bool[] m_isShowSemiBoss;
	int m_semiBossIndex;

	/// <summary>
	/// Same role as the semi-boss flags, for boss entries.
	/// </summary>
	bool[] m_isShowBoss;
	int m_bossIndex;

	private BaseCampObject m_ownerBaseCampObject;

	/// <summary>
	/// False until the first playable frame, and cleared whenever the camp is inactive or dead, so
	/// the next playable frame starts the schedule over.
	/// </summary>
	private bool m_isStart;
	/// <summary>
	/// True while a warning pattern's screen effect is up.
	/// </summary>
	private bool m_isWarning;
	/// <summary>
	/// Set when a stage sub-state was active as the warning began, so the snow effect can be
	/// brought back when the warning ends.
	/// </summary>
	private bool m_isOtherScreeneffect = false;

    /// <summary>
    /// Multiplier on the time both timers gain each frame; no shown code changes it from 1.
    /// </summary>
    private float m_fixedSpeed = 1.0f;
	/// <summary>
	/// One pattern's spawn list; appearUnitInfoIndex is the cursor to the next unit to spawn and is
	/// rewound to 0 whenever the pattern is entered.
	/// </summary>
	public class AppearPattern
	{
        public bool isWarning;
		public AppearUnitInfo[] appearUnitInfos;
		public float patternTotalTime;
		public int appearUnitInfoIndex;
	}

	/// <summary>
	/// Working entry while a pattern is built: unitCount starts as this unit's share and is counted
	/// down as slots are filled.
	/// </summary>
	public struct AppearUnitPoolInfo
	{
		public int unitId;
		public int unitLv;
		public int appearUnitRatio;
		public int unitCount;
	}

    /// <summary>
    /// One scheduled spawn; its three values live in SGuard.CSecureVar fields and are read and
    /// written only through the properties.
    /// </summary>
    public class AppearUnitInfo
    {
        private SGuard.CSecureVar<int> se_unitId = new SGuard.CSecureVar<int>();
        private SGuard.CSecureVar<int> se_unitLv = new SGuard.CSecureVar<int>();
        private SGuard.CSecureVar<float> se_appearTime = new SGuard.CSecureVar<float>();

        public AppearUnitInfo(int unitid, int unitLv, float appearTime)
        {
            this.unitId = unitid;
            this.unitLv = unitLv;
            this.appearTime = appearTime;
        }
        public int unitId
        { get { return se_unitId.Get(); } set { se_unitId.Set(value); } }
        public int unitLv
        { get { return se_unitLv.Get(); } set { se_unitLv.Set(value); } }
        public float appearTime
        { get { return se_appearTime.Get(); } set { se_appearTime.Set(value); } }
    }

	/// <summary>
	/// Update does nothing while no stage data is set, and the pattern list is built here rather
	/// than at start, so this must be called before spawning can begin.
	/// </summary>
	public void SetStageData(StageData stageData)
	{
		m_stageData = stageData;
		_CreatePatternInfo();
	}

	private void _CreatePatternInfo()
	{
		m_patternInfo = new AppearPattern[m_stageData.se_appearUnitTime.Length];		
		for (int i = 0; i < m_patternInfo.Length; i++)
		{
			m_patternInfo[i] = _CreateAppearPattern(i);
		}
	}

	private AppearPattern _CreateAppearPattern(int patternIndex)
	{
		AppearPattern appearPattern = new AppearPattern();
        appearPattern.isWarning = m_stageData.GetWarning(patternIndex);
		appearPattern.patternTotalTime = m_stageData.GetAppearUnitTime(patternIndex);
		appearPattern.appearUnitInfoIndex = 0;

		AppearUnitPoolInfo[] appearUnitPoolInfos = new AppearUnitPoolInfo[m_stageData.se_appearUnit.Length];
		int totalCount = m_stageData.GetAppearUnitCount(patternIndex);
		int allOutCount = totalCount;
		// Spreads the pattern evenly, e.g. 20 seconds over 10 units gives one slot every 2
		// seconds.
		float IntervalTime = appearPattern.patternTotalTime / allOutCount;

		float totalRatio = 0f;
		for (int i = 0; i < appearUnitPoolInfos.Length; i++)
		{
			appearUnitPoolInfos[i].unitId = m_stageData.GetAppearUnit(i);
			appearUnitPoolInfos[i].unitLv = m_stageData.GetAppearUnitLv(i);
			appearUnitPoolInfos[i].appearUnitRatio = m_stageData.GetAppearUnitRatio(i);
			totalRatio += appearUnitPoolInfos[i].appearUnitRatio;
		}

		// Each unit but the last gets its ratio's rounded share, and the last takes whatever
		// remains, e.g. 10 units with ratios 1, 1, 1 gives 3, 3 and 4. If rounding already handed
		// out more than totalCount, the last share is zero or negative and that unit gets no slot.
		for (int i = 0; i < appearUnitPoolInfos.Length; i ++)
		{
			int count = 0;
			if (i == appearUnitPoolInfos.Length - 1)
			{
				count = allOutCount;
			}
			else
			{				
				count = Mathf.RoundToInt(totalCount * (appearUnitPoolInfos[i].appearUnitRatio / totalRatio));
			}
			appearUnitPoolInfos[i].unitCount = count;
			allOutCount -= count;
		}

		// Slots are filled unit by unit: all of the first unit's share, then the next unit with
		// any share left; the loop stops when no unit has a share left.
		appearPattern.appearUnitInfos = new AppearUnitInfo[totalCount];
		int startIndex = 0;
		for (int i = 0; i < appearPattern.appearUnitInfos.Length; i ++)
		{
			if (startIndex >= appearUnitPoolInfos.Length)
				break;

			if (appearUnitPoolInfos[startIndex].unitCount > 0)
			{
                appearPattern.appearUnitInfos[i] = new AppearUnitInfo(-1, 0, 0);
                appearPattern.appearUnitInfos[i].unitId = appearUnitPoolInfos[startIndex].unitId;
                appearPattern.appearUnitInfos[i].unitLv = appearUnitPoolInfos[startIndex].unitLv;
                // startIndex is below the pool length here, so this integer division gives 0; the
                // real time is set after the shuffle.
                appearPattern.appearUnitInfos[i].appearTime = startIndex / appearUnitPoolInfos.Length;
				appearUnitPoolInfos[startIndex].unitCount -= 1;
			}
			else
			{
				// Skip used-up units until one with a share left is found.
				while (startIndex < appearUnitPoolInfos.Length && appearUnitPoolInfos[startIndex].unitCount <= 0)
					startIndex++;
				if (startIndex >= appearUnitPoolInfos.Length)
					break;
                appearPattern.appearUnitInfos[i] = new AppearUnitInfo(-1, 0, 0);
                appearPattern.appearUnitInfos[i].unitId = appearUnitPoolInfos[startIndex].unitId;
                appearPattern.appearUnitInfos[i].unitLv = appearUnitPoolInfos[startIndex].unitLv;
                appearPattern.appearUnitInfos[i].appearTime = startIndex / appearUnitPoolInfos.Length;
                appearUnitPoolInfos[startIndex].unitCount -= 1;
			}
		}

		// Times are given after Util.Shuffle by slot position, so the time order does not depend
		// on which unit sits in which slot.
		appearPattern.appearUnitInfos = Util.Shuffle<AppearUnitInfo>(appearPattern.appearUnitInfos);

		float beforeTime = 0f;
        // Every spawnInterVal-th slot is pinned to its even time i*IntervalTime. The slots between
        // land 0.4 to 1.4 intervals after the previous time, capped at their own even time. Each
        // time is thus above the previous one, so the list rises in time, which the spawn check
        // relies on because it only looks at the next slot. E.g. 10 units over 20 s gives
        // spawnInterVal 2, slot 2 at 4 s and slot 3 between 4.8 and 6 s. With 3 or fewer units,
        // every slot is pinned.
        int spawnInterVal = Mathf.RoundToInt(appearPattern.appearUnitInfos.Length / 5.0f);
		for(int i = 0; i < appearPattern.appearUnitInfos.Length; i ++)
		{
            if (spawnInterVal == 0 || i % spawnInterVal == 0)
            {
                appearPattern.appearUnitInfos[i].appearTime = i * IntervalTime;
            }
            else
            {
                appearPattern.appearUnitInfos[i].appearTime = Mathf.Min(beforeTime + IntervalTime * Util.RandFloat(0.4f, 1.4f), i * IntervalTime);
            }
			beforeTime = appearPattern.appearUnitInfos[i].appearTime;
		}

		return appearPattern;
	}

	// Use this for initialization
	void Start () 
	{
		// The spawner must sit on the same GameObject as its BaseCampObject, which is passed as
		// the owner of every spawned unit.
		m_ownerBaseCampObject = GetComponent<BaseCampObject>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		// While the camp is inactive or dead nothing spawns, and clearing m_isStart makes the
		// schedule restart from the beginning when it comes back.
		if (m_ownerBaseCampObject.isActive == false || m_ownerBaseCampObject.isLive == false)
		{
			if (m_isStart == true)
			{
				m_isStart = false;
			}
			return;
		}

		if (StageManager.Instance.currentState != StageManager.StageState.Play)
			return;

		if (m_stageData == null)
			return;

		// First playable frame: rewind both clocks, the pattern cursor, the boss flags and the
		// warning state.
		if (m_isStart == false)
		{
			m_patternTotalTimer = 0;
			m_currentPatternTimer = 0;
			m_currentPatternIndex = 0;

			// Without a semi-boss list on the stage, the flag array keeps whatever it held before.
			if (m_stageData.se_semiBoss != null)
			{
				m_isShowSemiBoss = new bool[m_stageData.se_semiBoss.Length];
				for (int i = 0; i < m_isShowSemiBoss.Length; i++)
				{
					m_isShowSemiBoss[i] = false;
				}
			}
			m_semiBossIndex = 0;

			if (m_stageData.se_boss != null)
			{
				m_isShowBoss = new bool[m_stageData.se_boss.Length];
				for (int i = 0; i < m_isShowBoss.Length; i++)
				{
					m_isShowBoss[i] = false;
				}
			}
			m_bossIndex = 0;

			m_isOtherScreeneffect = false;

			if (m_patternInfo.Length > m_currentPatternIndex)
			{
				m_patternInfo[m_currentPatternIndex].appearUnitInfoIndex = 0;
			}

			m_isWarning = false;
			m_isStart = true;
		}

		// The pattern check runs before the boss check, and the boss check is where the total
		// clock advances.
		_UpdateCheckPattern();
		_UpdateCheckBossPattern();
	}

	private void _UpdateCheckPattern()
	{
		if (m_patternInfo.Length > m_currentPatternIndex)
		{
			// At most one unit spawns per frame, so units due in the same frame come out on
			// consecutive frames.
			m_currentPatternTimer += Time.deltaTime * m_fixedSpeed ;
			if (m_patternInfo[m_currentPatternIndex].appearUnitInfos.Length > m_patternInfo[m_currentPatternIndex].appearUnitInfoIndex)
			{
                if (m_patternInfo[m_currentPatternIndex].appearUnitInfos[m_patternInfo[m_currentPatternIndex].appearUnitInfoIndex].appearTime < m_currentPatternTimer &&
                    m_patternInfo[m_currentPatternIndex].appearUnitInfos[m_patternInfo[m_currentPatternIndex].appearUnitInfoIndex].unitId != -1)
				{
					ObjectManager.Instance.RespawnUnit(m_ownerBaseCampObject, m_patternInfo[m_currentPatternIndex].appearUnitInfos[m_patternInfo[m_currentPatternIndex].appearUnitInfoIndex].unitId
                                                    , m_patternInfo[m_currentPatternIndex].appearUnitInfos[m_patternInfo[m_currentPatternIndex].appearUnitInfoIndex].unitLv , false);

					m_patternInfo[m_currentPatternIndex].appearUnitInfoIndex++;
				}
			}
			else
			{
				// A pattern ends as soon as its last unit is out, not when its time is up.
				// Subtracting its full length can leave the timer negative, e.g. a 10 s pattern
				// whose last unit left at 8.1 s starts the next at -1.9 s, so the next pattern's
				// times count from the end of the old pattern's length. Clamping means that past
				// the end, the last pattern is replayed with its cursor rewound.
				m_currentPatternTimer -=  m_patternInfo[m_currentPatternIndex].patternTotalTime;
				m_currentPatternIndex ++;
				m_currentPatternIndex = Mathf.Min(m_currentPatternIndex, m_patternInfo.Length - 1);
				m_patternInfo[m_currentPatternIndex].appearUnitInfoIndex = 0;

                // A pattern's warning flag is read only when the schedule moves into it; a run of
                // warning patterns keeps one effect up, and the first non-warning pattern takes it
                // down.
                if (m_isWarning == false && m_patternInfo[m_currentPatternIndex].isWarning)
                {
                    IngameUIManager.Instance.inGameScreenEffect.PlayScreenEffect(IngameScreenEffect.ScreenEffectType.Warning);
                    IngameUIManager.Instance.inGameScreenEffect.ShowSpineEffect(IngameScreenEffect.SpineDataAssetType.warning, LangPack.langType.ToString().ToLower());

                    // Another stage sub-state is active, so its effect will need restoring once
                    // the warning ends.
                    if (StageManager.Instance.currentSubState != StageManager.StageSubState.None)
                    {
                        m_isOtherScreeneffect = true;
                    }

                    m_isWarning = true;
                }
                else if (m_patternInfo[m_currentPatternIndex].isWarning == false)
                {
                    if (m_isWarning == true)
                    {
                        // With no sub-state, the warning effect is simply stopped. During a
                        // blizzard sub-state, the snow effect is played again instead, but only if
                        // a sub-state was active when the warning began.
                        if (StageManager.Instance.currentSubState == StageManager.StageSubState.None)
                        {
                            IngameUIManager.Instance.inGameScreenEffect.StopScreenEffect();
                        }
                        else if (m_isOtherScreeneffect == true)
                        {
                            switch (StageManager.Instance.currentSubState)
                            {
                                case StageManager.StageSubState.PlayerBlizzard:
                                case StageManager.StageSubState.EnemyBlizzard:
                                    IngameUIManager.Instance.inGameScreenEffect.PlayScreenEffect(IngameScreenEffect.ScreenEffectType.Snow);
                                    break;
                            }
                        }

                        m_isOtherScreeneffect = false;
                        m_isWarning = false;
                    }
                }
			}
		}
	}

	/// <summary>
	/// Semi-bosses and bosses each follow their own list in order, at most one entry per list per
	/// frame. An entry whose id is not above 0 is skipped without waiting, and a real one waits
	/// until the total clock passes its appear time.
	/// </summary>
	private void _UpdateCheckBossPattern()
	{
        m_patternTotalTimer += Time.deltaTime * m_fixedSpeed;

		if (m_isShowSemiBoss != null && m_semiBossIndex < m_isShowSemiBoss.Length && !m_isShowSemiBoss[m_semiBossIndex])
		{			
			if (m_stageData.GetSemiBoss(m_semiBossIndex) > 0)
			{
				if(m_stageData.GetSemiBossAppearTime(m_semiBossIndex) < m_patternTotalTimer)
				{
					// Unlike pattern units, bosses get the stage's hit points value and true as
					// the last RespawnUnit argument, and are marked isBoss after spawning.
					UnitObject semiBoss = ObjectManager.Instance.RespawnUnit(m_ownerBaseCampObject, m_stageData.GetSemiBoss(m_semiBossIndex), m_stageData.GetSemiBossLv(m_semiBossIndex), m_stageData.GetSemiBossHp(m_semiBossIndex), true);
					SoundManager.instance.PlaySound(SoundManager.SoundType.character, SoundManager.characterSoundName.boss_1.ToString(), false);
					semiBoss.isBoss = true;

					m_isShowSemiBoss[m_semiBossIndex] = true;
					m_semiBossIndex++;

					if (m_semiBossIndex >= m_isShowSemiBoss.Length)
					{
						// Nulling the array ends the checks for this list until the next start.
						m_isShowSemiBoss = null;
					}
				}
			}
			else
			{
				m_isShowSemiBoss[m_semiBossIndex] = true;
				m_semiBossIndex++;
				
				if (m_semiBossIndex >= m_isShowSemiBoss.Length)
				{
					m_isShowSemiBoss = null;
				}
			}
		}

		if (m_isShowBoss != null && m_bossIndex < m_isShowBoss.Length && !m_isShowBoss[m_bossIndex])
		{			
			if(m_stageData.GetBoss(m_bossIndex) > 0)
			{
				if(m_stageData.GetBossAppearTime(m_bossIndex) < m_patternTotalTimer)
				{
					UnitObject boss = ObjectManager.Instance.RespawnUnit(m_ownerBaseCampObject, m_stageData.GetBoss(m_bossIndex), m_stageData.GetBossLv(m_bossIndex), m_stageData.GetBossHp(m_bossIndex), true);
					SoundManager.instance.PlaySound(SoundManager.SoundType.character, SoundManager.characterSoundName.boss_1.ToString(), false);
					boss.isBoss = true;

					m_isShowBoss[m_bossIndex] = true;
					m_bossIndex++;

					if (m_bossIndex >= m_isShowBoss.Length)
					{
						m_isShowBoss = null;
					}
				}
			}
			else
			{
				m_isShowBoss[m_bossIndex] = true;
				m_bossIndex++;
				
				if (m_bossIndex >= m_isShowBoss.Length)
				{
					m_isShowBoss = null;
				}
			}
		}
	}
}
