/*
 * Loads stat rates for each growth type into a static dictionary keyed by UnitData.GrowthType. The
 * data comes either from CSV (a resource file or text, through the CSVParser base and Parse) or
 * from a list of JSON objects through InitTable. Each load path clears the dictionary first, and
 * within one load the first entry for a growth type is kept while later entries with the same type
 * are ignored. UnitGrowthData holds the four rates and the type as an int behind SGuard.CSecureVar
 * wrappers, and only its constructor writes them.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class UnitGrowthData
{
	/// <summary>
	/// Stores each argument through the private setters, which pass it on to the matching
	/// CSecureVar.
	/// </summary>
	public UnitGrowthData(int growthType, float hpRate, float attackRate, float speedRate, float enegryRate)
	{
        this.growthType = growthType;
        this.hpRate = hpRate;
        this.attackRate = attackRate;
        this.speedRate = speedRate;
        this.enegryRate = enegryRate;
	}

    /// <summary>
    /// The value is held in a CSecureVar and is read and written only through its Get and Set.
    /// </summary>
    private SGuard.CSecureVar<int> se_growthType = new SGuard.CSecureVar<int>();
    public int growthType
    {
        get { return se_growthType.Get(); }
        private set { se_growthType.Set(value); }
    }
    
    private SGuard.CSecureVar<float> se_hpRate = new SGuard.CSecureVar<float>();
    public float hpRate
    {
        get { return se_hpRate.Get(); }
        private set { se_hpRate.Set(value); }
    }


    private SGuard.CSecureVar<float> se_attackRate = new SGuard.CSecureVar<float>();
    public float attackRate
    {
        get { return se_attackRate.Get(); }
        private set { se_attackRate.Set(value); }
    }


    private SGuard.CSecureVar<float> se_speedRate = new SGuard.CSecureVar<float>();
    public float speedRate
    {
        get { return se_speedRate.Get(); }
        private set { se_speedRate.Set(value); }
    }

    private SGuard.CSecureVar<float> se_enegryRate = new SGuard.CSecureVar<float>();
    public float enegryRate
    {
        get { return se_enegryRate.Get(); }
        private set { se_enegryRate.Set(value); }
    }
}

public class UnitGrowthTable : CSVParser
{
    /// <summary>
    /// Shared by every load path; the Load and Init methods each empty it before filling it.
    /// </summary>
    private static Dictionary<UnitData.GrowthType, UnitGrowthData> s_itemDataList = new Dictionary<UnitData.GrowthType, UnitGrowthData>();
    public static Dictionary<UnitData.GrowthType, UnitGrowthData> itemDataList { get { return s_itemDataList; } }


    public static void LoadTable()
    {
        s_itemDataList.Clear();
        UnitGrowthTable vData = new UnitGrowthTable();
        vData.LoadFile(string.Format(@"Table/UnitGrowthTable"));
    }

    public static void LoadTable(string text)
    {
        s_itemDataList.Clear();
        UnitGrowthTable vData = new UnitGrowthTable();
        vData.LoadText(text);
    }

    /// <summary>
    /// Keys looked for in each JSON object; class and id have no case below, so they are passed
    /// over without effect.
    /// </summary>
    private static string[] keyNames = {"class", "id", "attackRate", "energyRate", "hpRate", "speedRate", "type"};

    public static void InitTable(List<JSONObject> datas)
    {
        s_itemDataList.Clear();
        foreach (JSONObject data in datas)
        {
            // Defaults used when a key is missing: growth type Defense and all rates 0.
            UnitData.GrowthType type = UnitData.GrowthType.Defense;
            float hpRate = 0f;
            float attackRate = 0f;
            float speedRate = 0f;
            float enegryRate = 0f;

            foreach (string key in keyNames)
            {
                // A missing key leaves its default in place.
                if (data.Get(key) == null) continue;
                switch (key)
                {
                    case @"type":
                        // An empty type string also keeps Defense.
                        if (data.GetString(key) != string.Empty)
                        {
                            type = Util.Parse<UnitData.GrowthType>(data.GetString(key));
                        }
                        break;
                    case @"hpRate": hpRate = data.GetFloat(key); break;
                    case @"attackRate": attackRate = data.GetFloat(key); break;
                    case @"speedRate": speedRate = data.GetFloat(key); break;
                    case @"energyRate": enegryRate = data.GetFloat(key); break;
                }
            }

            // Rows with a type already seen are dropped, and this includes several rows that all
            // fall back to Defense.
            if (!s_itemDataList.ContainsKey(type))
            {
                UnitGrowthData inputData = new UnitGrowthData((int)type, hpRate, attackRate, speedRate, enegryRate);

                s_itemDataList.Add(type, inputData);
            }

        }
    }

    public override void Parse(string[] inputData)
    {
        // Rows with fewer fields than the header are skipped whole.
        if (inputData.Length < _Header.Length)
            return;

        
        UnitData.GrowthType type = UnitData.GrowthType.Defense;
        float hpRate = 0f;
        float attackRate = 0f;
        float speedRate = 0f;
        float enegryRate = 0f;

        // Fields are matched to columns by header name, so column order in the CSV does not
        // matter. The CSV spells the energy column EnegryRate, while the JSON uses energyRate.
        for (int i = 0; i < _Header.Length; ++i)
        {
            switch (_Header[i])
            {
                case @"GrowthType": type = Util.Parse<UnitData.GrowthType>(inputData[i]); break;
                // float.Parse throws on text it cannot read, and the exception propagates out of
                // Parse.
                case @"HPRate": hpRate = float.Parse(inputData[i]); break;
                case @"AttackRate": attackRate = float.Parse(inputData[i]); break;
                case @"SpeedRate": speedRate = float.Parse(inputData[i]); break;
                case @"EnegryRate": enegryRate = float.Parse(inputData[i]); break;
            }
        }



        if (!s_itemDataList.ContainsKey(type))
        {
            UnitGrowthData inputItemData = new UnitGrowthData((int)type, hpRate, attackRate, speedRate, enegryRate);
            s_itemDataList.Add(type, inputItemData);
        }
    }

    public override bool VarifyKey(string keyValue)
    {
        // Accepts any key that is neither null nor empty.
        return keyValue != null && keyValue != string.Empty;
    }

}
