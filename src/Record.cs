/*
 * Holds a player's play record for three periods (total, weekly and today), each a RecordData
 * whose counters sit in CSecureVar wrappers. Record creates all three slots first, then passes the
 * "total", "weekly" and "today" sub-objects of the JSON to the matching slot's Update; a period
 * whose key is absent keeps its values. The accessor methods index recordData by RecordType and
 * return one counter. RecordData.Init sets its listed counters from JSON with 0 as the default,
 * while RecordData.Update changes only the keys that are present.
 */
using UnityEngine;
using SGuard;

public class Record : Entity 
{
	/// <summary>
	/// The values double as array indexes; OutOfIndex is the period count (3), used for the array
	/// size and loops, not a real period.
	/// </summary>
	public enum RecordType
	{
        Total = 0,
		Weekly,
        ToDay,
        OutOfIndex,
	}

	/// <summary>
	/// Three entries, all null until Init fills them.
	/// </summary>
	public RecordData[] recordData = new RecordData[(int)RecordType.OutOfIndex];

    /// <summary>
    /// The base gets null, and the JSON goes through Init here instead.
    /// </summary>
    public Record(JSONObject data = null) : base(null)
    {
        Init(data);
    }

    /// <summary>
    /// Always replaces all three slots with fresh RecordData before applying data, so calling Init
    /// again discards earlier counters.
    /// </summary>
    public override void Init(JSONObject data)
    {
        for (int i = 0; i < (int)RecordType.OutOfIndex; i++)
        {
            recordData[i] = new RecordData();
        }
        if (data != null)
        {
            Update(data);
        }
    }

    /// <summary>
    /// data must not be null, because Get is called on it directly; only the periods whose keys are
    /// present are touched.
    /// </summary>
    public override void Update(JSONObject data)
    {
        if (data.Get("total") != null)
        {
            recordData[(int)RecordType.Total].Update(data.GetJSONObject("total"));
        }
        if (data.Get("weekly") != null)
        {
            recordData[(int)RecordType.Weekly].Update(data.GetJSONObject("weekly"));
        }
        if (data.Get("today") != null)
        {
            recordData[(int)RecordType.ToDay].Update(data.GetJSONObject("today"));
        }
    }

    /// <summary>
    /// Each accessor reads one counter of the chosen period; passing OutOfIndex throws
    /// IndexOutOfRangeException, since the array holds three entries.
    /// </summary>
    public int playCount (RecordType recordType)
    {
        return recordData[(int)recordType].playCount;
    }
    
    public int winCount (RecordType recordType)
    {
        return recordData[(int)recordType].winCount;
    }    
    
    public int loseCount (RecordType recordType)
    {
        return recordData[(int)recordType].loseCount;
    }
    
    public int efcPlayCount (RecordType recordType)
    {
        return recordData[(int)recordType].efcPlayCount;
    }
    
    public int efcWinCount (RecordType recordType)
    {
        return recordData[(int)recordType].efcWinCount;
    }

    public int efcLoseCount (RecordType recordType)
    {
        return recordData[(int)recordType].efcLoseCount;
    }
    
    public int captureCount (RecordType recordType)
    {
        return recordData[(int)recordType].captureCount;
    }
    
    public int reinforceCount (RecordType recordType)
    {
        return recordData[(int)recordType].reinforceCount;
    }
    
    public int buyItemCount (RecordType recordType)
    {
        return recordData[(int)recordType].buyItemCount;
    }
    
    public int drawCount (RecordType recordType)
    {
        return recordData[(int)recordType].drawCount;
    }
    
    public int obtainGold (RecordType recordType)
    {
        return recordData[(int)recordType].obtainGold;
    }

    /// <summary>
    /// Counters for one period. Each is kept in a CSecureVar and exposed as an int property with a
    /// protected setter, so outside code can only read them.
    /// </summary>
    public class RecordData : Entity
    {
        /// <summary>
        /// Field initializers run before the constructor body, so the property setters called there
        /// act on existing wrappers.
        /// </summary>
        protected CSecureVar<int> se_playCount = new CSecureVar<int>();
        protected CSecureVar<int> se_winCount = new CSecureVar<int>();
        protected CSecureVar<int> se_loseCount = new CSecureVar<int>();
        protected CSecureVar<int> se_efcPlayCount = new CSecureVar<int>();
        protected CSecureVar<int> se_efcWinCount = new CSecureVar<int>();
        protected CSecureVar<int> se_efcLoseCount = new CSecureVar<int>();
        protected CSecureVar<int> se_captureCount = new CSecureVar<int>();
        protected CSecureVar<int> se_reinforceCount = new CSecureVar<int>();
        protected CSecureVar<int> se_buyItemCount = new CSecureVar<int>();
        protected CSecureVar<int> se_drawCount = new CSecureVar<int>();
        protected CSecureVar<int> se_obtainGold = new CSecureVar<int>();

        /// <summary>
        /// With data, Init reads each listed key with a default of 0; without data, the listed
        /// counters are set to 0 one by one.
        /// </summary>
        public RecordData(JSONObject data = null) : base(null)
        {
            if (data != null)
            {
                Init(data);
            }
            else
            {
                playCount = 0;
                winCount = 0;
                loseCount = 0;
                efcPlayCount = 0;
                efcWinCount = 0;
                efcLoseCount = 0;
                captureCount = 0;
                reinforceCount = 0;
                buyItemCount = 0;
                obtainGold = 0;
            }
        }

        public int playCount
        {
            get
            {
                // Each property unwraps its CSecureVar with Get and stores through Set.
                return se_playCount.Get();
            }
            protected set
            {
                se_playCount.Set(value);
            }
        }
        public int winCount
        {
            get
            {
                return se_winCount.Get();
            }
            protected set
            {
                se_winCount.Set(value);
            }
        }
        public int loseCount
        {
            get
            {
                return se_loseCount.Get();
            }
            protected set
            {
                se_loseCount.Set(value);
            }
        }
        public int efcPlayCount
        {
            get
            {
                return se_efcPlayCount.Get();
            }
            protected set
            {
                se_efcPlayCount.Set(value);
            }
        }
        public int efcWinCount
        {
            get
            {
                return se_efcWinCount.Get();
            }
            protected set
            {
                se_efcWinCount.Set(value);
            }
        }
        public int efcLoseCount
        {
            get
            {
                return se_efcLoseCount.Get();
            }
            protected set
            {
                se_efcLoseCount.Set(value);
            }
        }
        public int captureCount
        {
            get
            {
                return se_captureCount.Get();
            }
            protected set
            {
                se_captureCount.Set(value);
            }
        }
        public int reinforceCount
        {
            get
            {
                return se_reinforceCount.Get();
            }
            protected set
            {
                se_reinforceCount.Set(value);
            }
        }
        public int buyItemCount
        {
            get
            {
                return se_buyItemCount.Get();
            }
            protected set
            {
                se_buyItemCount.Set(value);
            }
        }
        public int drawCount
        {
            get
            {
                return se_drawCount.Get();
            }
            protected set
            {
                se_drawCount.Set(value);
            }
        }
        public int obtainGold
        {
            get
            {
                return se_obtainGold.Get();
            }
            protected set
            {
                se_obtainGold.Set(value);
            }
        }

        /// <summary>
        /// Full reset: a key missing from data becomes 0, so a partial object zeroes the counters
        /// it leaves out, unlike Update.
        /// </summary>
        public override void Init(JSONObject data)
        {
            playCount = data.GetInt("playCount", 0);
            winCount = data.GetInt("winCount", 0);
            loseCount = data.GetInt("loseCount", 0);
            efcPlayCount = data.GetInt("efcPlayCount", 0);
            efcWinCount = data.GetInt("efcWinCount", 0);
            efcLoseCount = data.GetInt("efcLoseCount", 0);
            captureCount = data.GetInt("captureCount", 0);
            reinforceCount = data.GetInt("reinforceCount", 0);
            buyItemCount = data.GetInt("buyItemCount", 0);
            obtainGold = data.GetInt("obtainGold", 0);
        }
        /// <summary>
        /// Partial merge: a counter changes only when its key exists in data. For example,
        /// {"winCount":5} sets winCount to 5 and leaves playCount and the others as they were.
        /// </summary>
        public override void Update(JSONObject data)
        {
            //시나리오 화면. 로그인으로부터 받지 못하고, 월드 화면 들어갔을 때 서버로부터 실시간으로 데이터 받는 것들.
            if (data.Get("playCount") != null)
            {
                playCount = data.GetInt("playCount");
            }
            if (data.Get("winCount") != null)
            {
                winCount = data.GetInt("winCount");
            }
            if (data.Get("loseCount") != null)
            {
                loseCount = data.GetInt("loseCount");
            }
            if (data.Get("efcPlayCount") != null)
            {
                efcPlayCount = data.GetInt("efcPlayCount");
            }
            if (data.Get("efcWinCount") != null)
            {
                efcWinCount = data.GetInt("efcWinCount");
            }
            if (data.Get("efcLoseCount") != null)
            {
                efcLoseCount = data.GetInt("efcLoseCount");
            }
            if (data.Get("captureCount") != null)
            {
                captureCount = data.GetInt("captureCount");
            }
            if (data.Get("reinforceCount") != null)
            {
                reinforceCount = data.GetInt("reinforceCount");
            }
            if (data.Get("buyItemCount") != null)
            {
                buyItemCount = data.GetInt("buyItemCount");
            }
            if (data.Get("obtainGold") != null)
            {
                obtainGold = data.GetInt("obtainGold");
            }

            // Each key is checked on its own, so the order of these blocks does not change the
            // result.
            if (data.Get("drawCount") != null)
            {
                drawCount = data.GetInt("drawCount");
            }
        }
    }
}
