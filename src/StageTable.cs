/// <summary>
/// Holds every stage definition in two static stores that the whole program shares: a dictionary of
/// regular stages keyed by ID and a list of endless stages. LoadTable hands the table to the
/// inherited CSV loader and then sorts the endless list by stage ID. InitTable builds each
/// StageData itself from JSON records, reading only the keys named in keyNames and using fixed
/// defaults for absent ones. Every load method clears both stores first, so the last one called
/// decides the contents.
/// </summary>
public class StageTable : CSVParser
{
public StageTable(){}
    /// <summary>
    /// Regular stages keyed by stage ID. InitTable puts only IDs below 5000 here and keeps the
    /// first record it sees for each ID.
    /// </summary>
    static private System.Collections.Generic.Dictionary<int, StageData> s_stageDataList = new System.Collections.Generic.Dictionary<int, StageData>();
    /// <summary>
    /// Stages with ID 5000 or more, in the order they were added, duplicates included, with no
    /// lookup by key.
    /// </summary>
    static private System.Collections.Generic.List<StageData> s_infinityStageDatas = new System.Collections.Generic.List<StageData>();

    /// <summary>
    /// Every column InitTable looks for, tried in this order for each record; the trailing numbers
    /// are positions in the array. A name with no matching case in the switch, such as "class", is
    /// passed over without effect. A column that exists in the data but is missing here is never
    /// read.
    /// </summary>
    static private string[] keyNames =
    {
        "class", // 0
        "id", // 1
        "appearNpcUnit", // 2
        "appearNpcUnitHp", // 3
        "appearNpcUnitLv", // 4
        "appearNpcUnitRatio", // 5
        "appearNpcUnitTime", // 6
        "appearUnitCounts", // 7
        "appearUnitLvs", // 8
        "appearUnitRatios", // 9
        "appearUnitTimes", // 10
        "appearUnits", // 11
        "bgm", // 12
        "boss", // 13
        "bossAppearTime", // 14
        "bossHp", // 15
        "bossLv", // 16
        "commandCenter", // 17
        "description", // 18
        "descriptionEng", // 19
        "descriptionCha", // 20
        "descriptionSpa", // 21
        "endPos", // 22
        "farMapType", // 23
        "mapType", // 24
        "name", // 25
        "nearMapType", // 26
        "rewardExp", // 27
        "rewardMoney", // 28
        "rewardUnitRatios", // 29
        "rewardUnits", // 30
        "semiBoss", // 31
        "semiBossAppearTime", // 32
        "semiBossHp", // 33
        "semiBossLv", // 34
        "startPos", // 35
        "towerCount", // 36
        "vConditionType", // 37
        "vConditionValue", // 38
        "clearLimitSecond", // 39
    };

    /// <summary>
    /// Returns the live dictionary rather than a copy, so changes made by callers last until the
    /// next load clears it.
    /// </summary>
    static public System.Collections.Generic.Dictionary<int, StageData> stageDataList
    {
        get { return s_stageDataList; }
    }

    /// <summary>
    /// With no access modifier this is private to StageTable; like stageDataList, it hands out the
    /// live list.
    /// </summary>
    static System.Collections.Generic.List<StageData> infinityStageDataList
    {
        get { return s_infinityStageDatas; }
    }

    static public void LoadTable()
    {
        // Clearing both stores before parsing keeps stages of either kind from an earlier load
        // from mixing with the new table.
        s_stageDataList.Clear();
        s_infinityStageDatas.Clear();

        // The instance only serves as a handle for the inherited loader; StageTable declares no
        // per-instance state.
        StageTable t = new StageTable();
        // The format string has no placeholder, so the empty argument is ignored and the path
        // passed is exactly "Table/StageTable".
        t.LoadFile(string.Format("Table/StageTable", ""));
        // Orders endless stages by ascending stageID, so IDs 5010, 5002, 5007 become 5002, 5007,
        // 5010. List.Sort is not stable, so two records with the same ID may trade places.
        s_infinityStageDatas.Sort(
            delegate(StageData a, StageData b)
            {
                if (a.stageID < b.stageID) return -1;
                else if (a.stageID > b.stageID) return 1;
                return 0;
            }
        );
    }
    /// <summary>
    /// Works like the parameterless overload, but parses table text already held in memory instead
    /// of reading the file.
    /// </summary>
    static public void LoadTable(string text)
    {
        s_stageDataList.Clear();
        s_infinityStageDatas.Clear();

        StageTable t = new StageTable();
        t.LoadText(text);
        // Uses the same ascending stageID order as the other overload; keep the two comparisons
        // identical so both load paths give the same order.
        s_infinityStageDatas.Sort(
            delegate(StageData a, StageData b)
            {
                if (a.stageID < b.stageID) return -1;
                else if (a.stageID > b.stageID) return 1;
                return 0;
            }
        );
    }
    
    /// <summary>
    /// Builds stages from JSON records. Both stores are cleared first, so data from an earlier
    /// load is replaced. The endless list is not sorted afterwards,
    /// unlike in LoadTable.
    /// </summary>
    static public void InitTable(System.Collections.Generic.List<JSONObject> datas)
    {
        s_stageDataList.Clear();   
        s_infinityStageDatas.Clear();

		foreach( JSONObject data in datas )
		{			
			// These defaults apply when a column is missing. A record with no id keeps -1, which
			// is below 5000, so it ends up in the regular dictionary under key -1.
			int stageID = -1;
			int mapType = 0;
			int nearMapType = -1;
			int farMapType = -1;
			string name = string.Empty;
			// One slot per language, sized by the OutOfIndex count. Languages that have no column
			// in the record stay null.
			string[] description = new string[(int)LangPack.LangType.OutOfIndex];
			SoundManager.bgmSoundName bgm = SoundManager.bgmSoundName.ingame_basic;
			StageData.VConditionType vCondition = StageData.VConditionType.Nomal;
			int vConditionValue = 0;
			float startPos = 0f;
			float endPos = 3000f;
			int towerCount = 1;
			int rewardMoney = 0;
			int rewardExp = 0;
			int[] rewardUnits = null;
			int appearNpcUnit = 0;
			int appearNpcUnitRatio = 0;
			int appearNpcUnitLv = 1;
			int appearNpcUnitHp = 0;
			int appearNpcUnitTime = 0;
			int commandCenter = 10000;
			int[] appearUnits = null;
			int[] appearUnitLvs = null;
			int[] appearUnitRatios = null;
			string[] appearUnitCounts = null;
			int[] appearUnitTimes = null;
			int[] semiBoss = null;
			int[] semiBossLv = null;
			int[] semiBossHp = null;
			int[] semiBossAppearTime = null;
			int[] boss = null;
			int[] bossLv = null;
			int[] bossHp = null;
			int[] bossAppearTime = null;
			int clearLimitSecond = 0;

			// Walks the fixed column list rather than the record's own keys, so only known columns
			// are read and each is read at most once per record.
			foreach(string keyName in keyNames)
            {
                // A column absent from this record leaves its default value in place.
                if(data.Get(keyName) == null) continue;

				switch(keyName)
				{
				case "id":
					stageID = data.GetInt(keyName);
					break;
				case "mapType":
					mapType = data.GetInt(keyName);
					break;
				case "nearMapType":
					nearMapType = data.GetInt(keyName);
					break;
				case "farMapType":
					farMapType = data.GetInt(keyName);
					break;
				case "name":
					name = data.GetString(keyName);
					break;
				case "description":
					LangPack.LangType langType = LangPack.LangType.KOR;
					// The plain description column fills the Korean slot.
					description[((int)langType)] = data.GetString(keyName);
					// Turns "[.]" markers into commas, so "Hold[.] then push" becomes "Hold, then
					// push".
					description[((int)langType)] = description[((int)langType)].Replace("[.]", ",");
					break;
				case "descriptionEng":
				case "descriptionSpa":
				case "descriptionCha":
					// "description" is 11 letters long, so the substring from index 11 on
					// "descriptionEng" is "Eng". Upper-cased, that gives "ENG", which is parsed as
					// a LangType name to choose the slot.
					LangPack.LangType lang = Util.Parse<LangPack.LangType>(keyName.Substring(11, 3).ToUpper());
					description[((int)lang)] = data.GetString(keyName);
					description[((int)lang)] = description[((int)lang)].Replace("[.]", ",");
					break;
				case "bgm":
					bgm = Util.Parse<SoundManager.bgmSoundName>(data.GetString(keyName));
					break;
				case "vConditionType":
					// An empty string keeps the Nomal default instead of being handed to the
					// parser.
					if(data.GetString(keyName) != string.Empty) vCondition = Util.Parse<StageData.VConditionType>(data.GetString(keyName));
					break;
				case "vConditionValue":
					vConditionValue = data.GetInt(keyName);
					break;
				case "towerCount":
					towerCount = data.GetInt(keyName);
					break;
				case "startPos":
					// The integer read is widened to float, so startPos and endPos get only whole
					// numbers from this path.
					startPos = data.GetInt(keyName);
                    break;
				case "endPos":
					endPos = data.GetInt(keyName);
                    break;
				case "rewardMoney":
					rewardMoney = data.GetInt(keyName);
					break;
                case "rewardExp":
					rewardExp = data.GetInt(keyName);
                    break;
                case "rewardUnits":
                    if(data.GetString(keyName) != string.Empty)
                    {
                        // Reads a slash-separated list, so "101/205/310" becomes {101, 205, 310}.
                        // Any part that is not an integer, including the empty part left by a
                        // trailing slash, makes int.Parse throw. The exception ends the whole
                        // InitTable call and leaves the stores partly filled.
                        string[] raw = data.GetString(keyName).Split('/');
                        if(raw != null)
                        {
                            rewardUnits = new int[raw.Length];
                            for(int i = 0; i < rewardUnits.Length; ++i)
                            {
                                rewardUnits[i] = int.Parse(raw[i]);
                            }
                        }
                    }
                    break;
				case "appearNpcUnit":
					appearNpcUnit = data.GetInt(keyName);
					break;
				case "appearNpcUnitRatio":
					appearNpcUnitRatio = data.GetInt(keyName);
					break;
				case "appearNpcUnitLv":
					appearNpcUnitLv = data.GetInt(keyName);
					break;
				case "appearNpcUnitHp":
					appearNpcUnitHp = data.GetInt(keyName);
					break;
				case "appearNpcUnitTime":
					appearNpcUnitTime = data.GetInt(keyName);
					break;
				case "commandCenter":
					commandCenter = data.GetInt(keyName);
					break;
                case "appearUnits":
                    if(data.GetString(keyName) != string.Empty)
                    {
                        // Uses the same slash-list parsing as rewardUnits. The five appear-unit
                        // lists are parsed independently, so their lengths can differ and their
                        // entries line up only as far as the data keeps them aligned.
                        string[] raw = data.GetString(keyName).Split('/');
                        if(raw != null)
                        {
                            appearUnits = new int[raw.Length];
                            for(int i = 0; i < appearUnits.Length; ++i)
                            {
                                appearUnits[i] = int.Parse(raw[i]);
                            }
                        }
                    }
                    break;
                case "appearUnitLvs":
                    if(data.GetString(keyName) != string.Empty)
                    {
                        string[] raw = data.GetString(keyName).Split('/');
                        if(raw != null)
                        {
                            appearUnitLvs = new int[raw.Length];
                            for(int i = 0; i < appearUnitLvs.Length; ++i)
                            {
                                appearUnitLvs[i] = int.Parse(raw[i]);
                            }
                        }
                    }
                    break;
                case "appearUnitRatios":
                    if(data.GetString(keyName) != string.Empty)
                    {
                        string[] raw = data.GetString(keyName).Split('/');
                        if(raw != null)
                        {
                            appearUnitRatios = new int[raw.Length];
                            for(int i = 0; i < appearUnitRatios.Length; ++i)
                            {
                                appearUnitRatios[i] = int.Parse(raw[i]);
                            }
                        }
                    }
                    break;
				case "appearUnitCounts":
                    if(data.GetString(keyName) != string.Empty)
                    {
                        // Counts are kept as raw strings, unlike the other lists, so entries here
                        // are not required to be integers.
                        string[] raw = data.GetString(keyName).Split('/');
                        if(raw != null)
                        {
							appearUnitCounts = new string[raw.Length];
							for(int i = 0; i < appearUnitCounts.Length; ++i)
                            {
								appearUnitCounts[i] = raw[i];
                            }
                        }
                    }
                    break;
                case "appearUnitTimes":
                    if(data.GetString(keyName) != string.Empty)
                    {
                        string[] raw = data.GetString(keyName).Split('/');
                        if(raw != null)
                        {
                            appearUnitTimes = new int[raw.Length];
                            for(int i = 0; i < appearUnitTimes.Length; ++i)
                            {
                                appearUnitTimes[i] = int.Parse(raw[i]);
                            }
                        }
                    }
                    break;
				case "semiBoss":
					if(data.GetString(keyName) != string.Empty)
					{
						// Semi-boss and boss columns use the same slash-list form. Each of these
						// eight arrays stays null when its column is missing or empty.
						string[] raw = data.GetString(keyName).Split('/');
						if(raw != null)
						{
							semiBoss = new int[raw.Length];
							for(int i = 0; i < semiBoss.Length; ++i)
							{
								semiBoss[i] = int.Parse(raw[i]);
							}
						}
					}
					break;
				case "semiBossLv":
					if(data.GetString(keyName) != string.Empty)
					{
						string[] raw = data.GetString(keyName).Split('/');
						if(raw != null)
						{
							semiBossLv = new int[raw.Length];
							for(int i = 0; i < semiBossLv.Length; ++i)
							{
								semiBossLv[i] = int.Parse(raw[i]);
							}
						}
					}
					break;
				case "semiBossHp":
					if(data.GetString(keyName) != string.Empty)
					{
						string[] raw = data.GetString(keyName).Split('/');
						if(raw != null)
						{
							semiBossHp = new int[raw.Length];
							for(int i = 0; i < semiBossHp.Length; ++i)
							{
								semiBossHp[i] = int.Parse(raw[i]);
							}
						}
					}
					break;
				case "semiBossAppearTime":
					if(data.GetString(keyName) != string.Empty)
					{
						string[] raw = data.GetString(keyName).Split('/');
						if(raw != null)
						{
							semiBossAppearTime = new int[raw.Length];
							for(int i = 0; i < semiBossAppearTime.Length; ++i)
							{
								semiBossAppearTime[i] = int.Parse(raw[i]);
							}
						}
					}
					break;
				case "boss":
					if(data.GetString(keyName) != string.Empty)
					{
						string[] raw = data.GetString(keyName).Split('/');
						if(raw != null)
						{
							boss = new int[raw.Length];
							for(int i = 0; i < boss.Length; ++i)
							{
								boss[i] = int.Parse(raw[i]);
							}
						}
					}
					break;
				case "bossLv":
					if(data.GetString(keyName) != string.Empty)
					{
						string[] raw = data.GetString(keyName).Split('/');
						if(raw != null)
						{
							bossLv = new int[raw.Length];
							for(int i = 0; i < bossLv.Length; ++i)
							{
								bossLv[i] = int.Parse(raw[i]);
							}
						}
					}
					break;
				case "bossHp":
					if(data.GetString(keyName) != string.Empty)
					{
						string[] raw = data.GetString(keyName).Split('/');
						if(raw != null)
						{
							bossHp = new int[raw.Length];
							for(int i = 0; i < bossHp.Length; ++i)
							{
								bossHp[i] = int.Parse(raw[i]);
							}
						}
					}
					break;
				case "bossAppearTime":
					if(data.GetString(keyName) != string.Empty)
					{
						string[] raw = data.GetString(keyName).Split('/');
						if(raw != null)
						{
							bossAppearTime = new int[raw.Length];
							for(int i = 0; i < bossAppearTime.Length; ++i)
							{
								bossAppearTime[i] = int.Parse(raw[i]);
							}
						}
					}
					break;
				case "clearLimitSecond":
					clearLimitSecond = data.GetInt(keyName);
					break;
				}
			}

  			// All values, defaults included, are passed by position, so their order must match the
  			// StageData constructor's parameters. Many of them are ints, so swapping two would
  			// still compile.
  			StageData stageData = new StageData( stageID
                                                , mapType
                                                , nearMapType
                                                , farMapType
                                                , name
                                                , description
                                                , bgm
                                                , vCondition
                                                , vConditionValue
                                                , startPos
                                                , endPos
                                                , towerCount
                                                , rewardMoney
                                                , rewardExp
                                                , rewardUnits
                                                , appearNpcUnit
                                                , appearNpcUnitRatio
                                                , appearNpcUnitLv
                                                , appearNpcUnitHp
                                                , appearNpcUnitTime
                                                , commandCenter
                                                , appearUnits
                                                , appearUnitLvs
                                                , appearUnitRatios
                                                , appearUnitCounts
                                                , appearUnitTimes
                                                , semiBoss
                                                , semiBossLv
                                                , semiBossHp
                                                , semiBossAppearTime
                                                , boss
                                                , bossLv
                                                , bossHp
                                                , bossAppearTime
                                                , clearLimitSecond
                                                );
			
			// IDs below 5000 are regular stages: 12 goes into the dictionary, while 5003 goes to
			// the endless list.
			if(stageID < 5000)
			{
        		// When an ID repeats, the first record is kept and later ones are dropped without
        		// notice.
        		if(!s_stageDataList.ContainsKey(stageID)) s_stageDataList.Add(stageID, stageData);
        	}
        	else
        	{
        		// Nothing checks for duplicates here, so every endless record is appended.
        		s_infinityStageDatas.Add(stageData);
        	}
		}
    }

    public override void Parse(string[] inputData)
    {

    }

    /// <summary>
    /// Accepts any key that is neither null nor an empty string.
    /// </summary>
    public override bool VarifyKey(string keyValue)
    {
        return keyValue != null && keyValue != string.Empty;
    }
}
