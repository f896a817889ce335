/*
 * Models one owned game unit and the server calls that change units. The unit ID, level,
 * experience and reinforcement are held in SGuard secure values behind properties, and everything
 * else, such as grade, type and base stats, is read from UnitTable through `unitData` each time it
 * is needed. Grade and reinforcement bound the level, and level, grade and reinforcement drive the
 * derived stats, prices and experience thresholds. The static methods post a request to the server
 * and pass the reply to the caller's callback. The caller updates the unit afterwards through
 * `Init` or `Update` with the returned JSON.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Extends Entity, which supplies `id` (the instance number sent to the server as the owned-unit
/// ID) and the JSON `Init`/`Update` pair overridden here. `unitID` is the table key instead.
/// </summary>
public class Unit : Entity
{
    /// <summary>
    /// Derived only from the `unitID` range in `unitGroup` below; nothing in this class stores a
    /// group.
    /// </summary>
    public enum UnitGroup
    {
        Player, Enemy, Summon
    }

    //値をSGuard.CSecureVarで隠す
    //ここで「private int unitID」みたいに指定すると、テキストを暗号化するのにテキストとしてハードディスクに残ってしまいます
    //SGuardで検索してください
    protected SGuard.CSecureVar<int> se_unitID = new SGuard.CSecureVar<int>();
    /// <summary>
    /// Level, experience and reinforcement follow the same secure-value rule as `se_unitID`; the
    /// public properties below are the only accessors used here.
    /// </summary>
    protected SGuard.CSecureVar<int> se_level = new SGuard.CSecureVar<int>();
    protected SGuard.CSecureVar<int> se_exp = new SGuard.CSecureVar<int>();
    protected SGuard.CSecureVar<int> se_reinforcement = new SGuard.CSecureVar<int>();

    //グレードごとのレベル別必要経験値
    private int[][] demandingExp = new int[][]
    {
        new int[] { 600, 1220, 1880, 2580, 3330, 4120, 4950, 5820, 6710, 7610, 8510, 9410, 10310, 11210, 12110, 13010, 13910, 14810, 15710, 16610, 17510, 18410, 19310, 20210, 21110, 22010, 22910, 23810, 24710, 25610, 26510, 27410, 28310, 29210, 30110, 31010, 31910, 32810, 33710, 34610, 35510, 36410, 37310, 38210, 39110, 40010, 40910, 41810, 42710, 43610, 44510, 45410, 46310, 47210, 48110, 49010, 49910, 50810, 51710, 52610, 53510, 54410, 55310, 56210, 57110, 58010, 58910, 59810, 60710, 61610, 62510, 63410, 64310, 65210, 66110, 67010, 67910, 68810, 69710, 70610 },
        new int[] { 800, 1610, 2440, 3290, 4170, 5090, 6050, 7050, 8100, 9200, 10340, 11530, 12760, 14030, 15340, 16680, 18040, 19420, 20810, 22210, 23610, 25010, 26410, 27810, 29210, 30610, 32010, 33410, 34810, 36210, 37610, 39010, 40410, 41810, 43210, 44610, 46010, 47410, 48810, 50210, 51610, 53010, 54410, 55810, 57210, 58610, 60010, 61410, 62810, 64210, 65610, 67010, 68410, 69810, 71210, 72610, 74010, 75410, 76810, 78210, 79610, 81010, 82410, 83810, 85210, 86610, 88010, 89410, 90810, 92210, 93610, 95010, 96410, 97810, 99210, 100610, 102010, 103410, 104810, 106210 },
        new int[] { 1200, 2410, 3630, 4870, 6130, 7420, 8740, 10100, 11500, 12950, 14440, 15980, 17570, 19210, 20910, 22660, 24460, 26310, 28210, 30160, 32150, 34180, 36250, 38350, 40480, 42630, 44800, 46980, 49170, 51370, 53570, 55770, 57970, 60170, 62370, 64570, 66770, 68970, 71170, 73370, 75570, 77770, 79970, 82170, 84370, 86570, 88770, 90970, 93170, 95370, 97570, 99770, 101970, 104170, 106370, 108570, 110770, 112970, 115170, 117370, 119570, 121770, 123970, 126170, 128370, 130570, 132770, 134970, 137170, 139370, 141570, 143770, 145970, 148170, 150370, 152570, 154770, 156970, 159170, 161370 },
        new int[] { 2000, 4010, 6050, 8120, 10230, 12390, 14610, 16890, 19240, 21670, 24190, 26800, 29510, 32320, 35240, 38270, 41410, 44670, 48050, 51550, 55160, 58890, 62740, 66700, 70770, 74950, 79230, 83610, 88080, 92640, 97280, 101990, 106760, 111590, 116470, 121390, 126340, 131320, 136310, 141310, 146310, 151310, 156310, 161310, 166310, 171310, 176310, 181310, 186310, 191310, 196310, 201310, 206310, 211310, 216310, 221310, 226310, 231310, 236310, 241310, 246310, 251310, 256310, 261310, 266310, 271310, 276310, 281310, 286310, 291310, 296310, 301310, 306310, 311310, 316310, 321310, 326310, 331310, 336310, 341310 },
        new int[] { 3000, 6030, 9100, 12220, 15410, 18690, 22070, 25560, 29180, 32940, 36850, 40930, 45190, 49640, 54280, 59130, 64200, 69490, 75010, 80770, 86770, 93020, 99510, 106250, 113250, 120500, 128000, 135740, 143730, 151960, 160430, 169130, 178050, 187190, 196540, 206080, 215810, 225720, 235800, 246030, 256400, 266900, 277510, 288220, 299020, 309890, 320810, 331770, 342760, 353760, 364760, 375760, 386760, 397760, 408760, 419760, 430760, 441760, 452760, 463760, 474760, 485760, 496760, 507760, 518760, 529760, 540760, 551760, 562760, 573760, 584760, 595760, 606760, 617760, 628760, 639760, 650760, 661760, 672760, 683760 },
        new int[] { 4000, 8040, 12130, 16290, 20540, 24900, 29390, 34030, 38840, 43840, 49040, 54470, 60140, 66060, 72250, 78730, 85510, 92600, 100010, 107760, 115850, 124290, 133100, 142280, 151830, 161770, 172090, 182800, 193900, 205400, 217290, 229570, 242240, 255290, 268730, 282540, 296720, 311270, 326170, 341420, 357000, 372900, 389110, 405620, 422420, 439490, 456810, 474370, 492160, 510150, 528330, 546680, 565180, 583810, 602550, 621380, 640280, 659230, 678210, 697210, 716210, 735210, 754210, 773210, 792210, 811210, 830210, 849210, 868210, 887210, 906210, 925210, 944210, 963210, 982210, 1001210, 1020210, 1039210, 1058210, 1077210 }
    };

    /// <summary>
    /// Creates a unit with no server instance yet: `id` -1, level 1, no reinforcement or
    /// experience, and timestamps defaulted by `Init`.
    /// </summary>
    public Unit(int unitID) : base()
    {
        Init(-1, unitID, 1);
    }

    public Unit(JSONObject jsonData) : base()
    {
        Init(jsonData);
    }

    /// <summary>
    /// Level is clamped to the maximum for the grade and reinforcement inside `Init`, so asking for
    /// level 50 on a grade 2 unit with no reinforcement yields 20.
    /// </summary>
    public Unit(int id, int unitID, int level = 1, int reinforcement = 0, int exp = 0) : base()
    {
        Init(id, unitID, level, reinforcement, exp);
    }

    /// <summary>
    /// Only the ID, table ID, level, reinforcement and experience are carried over. `lastUsed` and
    /// `dateCreated` get the fresh defaults from `Init`, and `isNew` keeps its false default.
    /// </summary>
    public Unit(Unit other) : base()
    {
        Init(other.id, other.unitID, other.level, other.reinforcement, other.exp); ;
    }

    public int unitID
    {
        get { return se_unitID.Get(); }
        protected set { se_unitID.Set(value); }
    }

    /// <summary>
    /// Setters are protected, so outside code changes level and experience through `SetLevel`,
    /// `SetMaxLevel` or the JSON `Init`/`Update`. `reinforcement` alone has a public setter.
    /// </summary>
    public int level
    {
        get { return se_level.Get(); }
        protected set { se_level.Set(value); }
    }

    public int exp
    {
        get { return se_exp.Get(); }
        protected set { se_exp.Set(value); }
    }

    public int reinforcement
    {
        get { return se_reinforcement.Get(); }
        set { se_reinforcement.Set(value); }
    }

    public DateTime lastUsed { get; protected set; }
    public DateTime dateCreated { get; protected set; }

    /// <summary>
    /// Ranges: below 1000 is Player, 1000 to 1999 is Enemy, and 2000 or more is Summon. `m_isEnemy`
    /// is set separately and is true only for 1001 to 1999, so an ID of exactly 1000 reports Enemy
    /// here while `isEnemy` stays false.
    /// </summary>
    public UnitGroup unitGroup
    {
        get
        {
            if (unitID < 1000)
                return UnitGroup.Player;
            if (unitID < 2000)
                return UnitGroup.Enemy;
            return UnitGroup.Summon;
        }
    }

    /// <summary>
    /// Looked up again on every access rather than cached. Most getters below dereference it
    /// directly, while `GetGrade` and `GetUnitName` return 0 or empty when the table has no entry.
    /// </summary>
    public UnitData unitData { get { return UnitTable.GetUnitData(unitID); } }

    //新しいユニットかどうか
    private bool m_isNew = false;
    /// <summary>
    /// Plain flag with no logic in this class; nothing here sets it to true.
    /// </summary>
    public bool isNew { get { return m_isNew; } set { m_isNew = value; } }

    //enemyかどうか
    private bool m_isEnemy = false;
    public bool isEnemy { get { return m_isEnemy; } set { m_isEnemy = value; } }

    //最大レベルに達しているかどうか
    public bool isMaxLevel { get { return reinforcement >= 4 && level == GetMaxLevel(); } }

    #region Init
    /// <summary>
    /// Missing keys fall back to defaults: `id` -1, `unitId` -1, level 1, reinforcement 0 and exp
    /// 0. Unlike the numeric `Init`, the level is taken as given and not clamped to `GetMaxLevel`.
    /// </summary>
    public override void Init(JSONObject jsonData)
    {
        id = jsonData.GetInt("id", -1);
        unitID = jsonData.GetInt("unitId", -1);
        // The enemy flag is only rewritten for IDs under 2000. Summon IDs leave whatever value the
        // flag already had.
        if (unitID < 2000)
            m_isEnemy = (unitID > 1000);
        level = jsonData.GetInt("level", 1);
        reinforcement = jsonData.GetInt("reinforcement", 0);
        exp = jsonData.GetInt("exp", 0);
        // A missing `lastUsed` becomes one hour before `Timef.time`, which makes `RemainTime`
        // return 0 right away. Timestamps must be 14 digits in yyyyMMddHHmmss form, or ParseExact
        // throws.
        lastUsed = System.DateTime.ParseExact(jsonData.GetString("lastUsed", Timef.time.AddHours(-1).ToString("yyyyMMddHHmmss")),
                                              "yyyyMMddHHmmss", System.Globalization.CultureInfo.InvariantCulture);
        dateCreated = System.DateTime.ParseExact(jsonData.GetString("dateCreated", Timef.time.ToString("yyyyMMddHHmmss")),
                                                 "yyyyMMddHHmmss", System.Globalization.CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Partial update: only keys present in the JSON overwrite fields, so a reply carrying just
    /// `exp` leaves level and reinforcement as they were.
    /// </summary>
    public override void Update(JSONObject jsonData)
    {
        if (jsonData.Get("id") != null)
        {
            id = jsonData.GetInt("id");
        }

        if (jsonData.Get("unitId") != null)
        {
            unitID = jsonData.GetInt("unitId");
            if (unitID < 2000)
                m_isEnemy = (unitID > 1000);
        }

        if (jsonData.Get("level") != null)
        {
            level = jsonData.GetInt("level");
        }

        if (jsonData.Get("reinforcement") != null)
        {
            reinforcement = jsonData.GetInt("reinforcement");
        }

        if (jsonData.Get("exp") != null)
        {
            exp = jsonData.GetInt("exp");
        }

        // Both branches make the same call. When the key is absent, the fallback string is used,
        // so `lastUsed` is reset to one hour before now on every `Update` that lacks it.
        if (jsonData.Get("lastUsed") != null)
        {
            lastUsed = System.DateTime.ParseExact(jsonData.GetString("lastUsed", Timef.time.AddHours(-1).ToString("yyyyMMddHHmmss")),
                                                  "yyyyMMddHHmmss", System.Globalization.CultureInfo.InvariantCulture);
        }
        else
        {
            lastUsed = System.DateTime.ParseExact(jsonData.GetString("lastUsed", Timef.time.AddHours(-1).ToString("yyyyMMddHHmmss")),
                                      "yyyyMMddHHmmss", System.Globalization.CultureInfo.InvariantCulture);
        }

        // `dateCreated` is only touched when the key is present; otherwise the creation time is
        // kept.
        if (jsonData.Get("dateCreated") != null)
        {
            dateCreated = System.DateTime.ParseExact(jsonData.GetString("dateCreated", Timef.time.ToString("yyyyMMddHHmmss")),
                                                     "yyyyMMddHHmmss", System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// An empty timestamp string means "use a default": `lastUsed` becomes one hour before now and
    /// `dateCreated` becomes now. Non-empty strings must match yyyyMMddHHmmss.
    /// </summary>
    public void Init(int id, int unitID, int level = 1, int reinforcement = 0, int exp = 0, string lastUsetTime = "", string dateCreated = "")
    {
        this.id = id;
        this.unitID = unitID;
        if (unitID < 2000)
            m_isEnemy = (unitID > 1000);
        // Reinforcement and the unit ID must be set before the level, because `GetMaxLevel` reads
        // both (grade comes via `unitID`). Grade 3 with reinforcement 2 caps the level at 30 + 10
        // = 40.
        this.reinforcement = reinforcement;
        this.level = Mathf.Min(level, GetMaxLevel());
        this.exp = exp;

        if (lastUsetTime != string.Empty)
        {
            this.lastUsed = System.DateTime.ParseExact(lastUsetTime, "yyyyMMddHHmmss",
                                                       System.Globalization.CultureInfo.InvariantCulture);
        }
        else
        {
            this.lastUsed = Timef.time.AddHours(-1);
        }

        if (dateCreated != string.Empty)
        {
            this.dateCreated = System.DateTime.ParseExact(dateCreated, "yyyyMMddHHmmss",
                                                       System.Globalization.CultureInfo.InvariantCulture);
        }
        else
        {
            this.dateCreated = Timef.time;
        }
    }
    #endregion

    /// <summary>
    /// Result is in milliseconds, since 10,000 ticks make one millisecond. It is positive during
    /// the hour after `lastUsed` and zero or negative afterwards. With `lastUsed` 15 minutes ago it
    /// returns 2,700,000.
    /// </summary>
    public long RemainTime()
    {
        //1時間後の時間マイナス現在の時間を算出
        return (lastUsed.AddHours(1).Ticks / 10000) - (Timef.time.Ticks / 10000);
    }

    /// <summary>
    /// Passing -1 for `exp` keeps the current experience. Unlike `Init`, the level is not clamped
    /// to the maximum.
    /// </summary>
    public void SetLevel(int level, int exp)
    {
        this.level = level;
        if (exp != -1)
            this.exp = exp;
    }

    /// <summary>
    /// Reinforcement is set to 4 first so that `GetMaxLevel` includes the reinforcement bonus.
    /// Experience is then set to the threshold stored for that level in the grade's row.
    /// </summary>
    public void SetMaxLevel()
    {
        reinforcement = 4;
        level = GetMaxLevel();
        exp = GetDemandingExp(level);
    }

    #region Get
    public int GetHitPoint() { return GetHitPoint(level); }
    public int GetAttack() { return GetAttack(level); }
    public int GetSpecialAttack() { return GetSpecialAttack(level); }
    /// <summary>
    /// Support types (SupportL, SupportM) are fixed at level 1. Otherwise the cap is 10 per grade
    /// plus 5 per reinforcement: grade 6 with reinforcement 4 gives 80.
    /// </summary>
    public int GetMaxLevel()
    {
        if (GetUnitType() == UnitData.UnitType.SupportL || GetUnitType() == UnitData.UnitType.SupportM)
            return 1;
        return 10 * GetGrade() + (5 * reinforcement);
    }
    /// <summary>
    /// Same as `GetMaxLevel` without the reinforcement bonus.
    /// </summary>
    public int GetMaxBaseLevel()
    {
        if (GetUnitType() == UnitData.UnitType.SupportL || GetUnitType() == UnitData.UnitType.SupportM)
            return 1;
        return 10 * GetGrade();
    }

    public int GetGrade()
    {
        if (unitData == null)
            return 0;

        return unitData.grade;
    }

    public string GetUnitName()
    {
        if (unitData == null)
            return string.Empty;

        return Util.GetUTF16Encoding(unitData.name);
    }

    /// <summary>
    /// Summon is covered here, but it has no icon in `GetUnitTypeIconName`. Any type without a case
    /// returns an empty string.
    /// </summary>
    public string GetUnitTypeText()
    {
        string text = string.Empty;
        switch (unitData.unitType)
        {
            case UnitData.UnitType.Attack: text = Util.GetUTF16Encoding(LangPack.Get("UnitTypeText01")); break;
            case UnitData.UnitType.Defense: text = Util.GetUTF16Encoding(LangPack.Get("UnitTypeText02")); break;
            case UnitData.UnitType.Special: text = Util.GetUTF16Encoding(LangPack.Get("UnitTypeText03")); break;
            case UnitData.UnitType.Balance: text = Util.GetUTF16Encoding(LangPack.Get("UnitTypeText04")); break;
            case UnitData.UnitType.Speed: text = Util.GetUTF16Encoding(LangPack.Get("UnitTypeText05")); break;
            case UnitData.UnitType.Range: text = Util.GetUTF16Encoding(LangPack.Get("UnitTypeText06")); break;
            case UnitData.UnitType.Summon: text = Util.GetUTF16Encoding(LangPack.Get("UnitTypeText07")); break;
            case UnitData.UnitType.SupportL: text = Util.GetUTF16Encoding(LangPack.Get("UnitTypeText08")); break;
            case UnitData.UnitType.SupportM: text = Util.GetUTF16Encoding(LangPack.Get("UnitTypeText09")); break;
        }
        return text;
    }

    public float GetAttackSpeed() { return unitData.attackSpeed; }
    /// <summary>
    /// Bands by attack speed: below 1.1, below 2.1, below 3.1, below 4.1, and anything higher, each
    /// mapped to its own language-pack text.
    /// </summary>
    public string GetAttackSpeedText()
    {
        string text = string.Empty;
        float speed = GetAttackSpeed();
        if (speed < 1.1f)
            text = Util.GetUTF16Encoding(LangPack.Get("UnitSpeedText01"));
        else if (speed < 2.1f)
            text = Util.GetUTF16Encoding(LangPack.Get("UnitSpeedText02"));
        else if (speed < 3.1f)
            text = Util.GetUTF16Encoding(LangPack.Get("UnitSpeedText03"));
        else if (speed < 4.1f)
            text = Util.GetUTF16Encoding(LangPack.Get("UnitSpeedText04"));
        else
            text = Util.GetUTF16Encoding(LangPack.Get("UnitSpeedText05"));

        return text;
    }
    public float GetAttackRange() { return unitData.attackRange; }
    public float GetAttackAreaRange() { return unitData.attackAreaRange; }

    public float GetMoveSpeed() { return GetMoveSpeed(level); }

    public int GetSpecialAttackRate() { return unitData.specialAttackRate; }
    public float GetSpecialAttackRange() { return unitData.specialAttackRange; }
    public float GetSpecialAttackAreaRange() { return unitData.specialAttackAreaRange; }

    public float GetDelayTime() { return unitData.delayTime; }
    /// <summary>
    /// Enemies always show "???". Others show the delay truncated, not rounded, to two decimals:
    /// 1.237 seconds becomes 1.23.
    /// </summary>
    public string GetDelayTimeText()
    {
        string text = "???";

        if (!m_isEnemy)
        {
            float sec = GetDelayTime();
            sec = Mathf.FloorToInt(sec * 100) / 100f;
            text = Util.GetUTF16Encoding(string.Format(LangPack.Get("STimeText"), sec));
        }

        return text;
    }

    public UnitData.UnitType GetUnitType() { return unitData.unitType; }
    /// <summary>
    /// Both support types share one icon. Summon and any other unlisted type yield an empty name.
    /// </summary>
    public string GetUnitTypeIconName()
    {
        string iconName = string.Empty;
        switch (unitData.unitType)
        {
            case UnitData.UnitType.Attack: iconName = "icon_unittype_a"; break;
            case UnitData.UnitType.Balance: iconName = "icon_unittype_b"; break;
            case UnitData.UnitType.Defense: iconName = "icon_unittype_d"; break;
            case UnitData.UnitType.Range: iconName = "icon_unittype_r"; break;
            case UnitData.UnitType.Special: iconName = "icon_unittype_f"; break;
            case UnitData.UnitType.Speed: iconName = "icon_unittype_s"; break;
            case UnitData.UnitType.SupportL: iconName = "icon_unittype_support"; break;
            case UnitData.UnitType.SupportM: iconName = "icon_unittype_support"; break;
        }
        return iconName;
    }

    public UnitData.AttackType GetAttackType() { return unitData.attackType; }
    public UnitData.AttackType GetSpecialAttackType() { return unitData.specialAttackType; }
    public UnitData.GrowthType GetGrowthType() { return unitData.growthType; }

    //ユニットを表示するときのdepth
    public int GetDepth() { return unitData.depth; }
    /// <summary>
    /// The table value is divided by 10, so a stored 15 gives 1.5.
    /// </summary>
    public float GetSize() { return unitData.size / 10f; }

    public int GetSpendResource() { return GetSpendResource(level); }

    /// <summary>
    /// Effective level adds 10 per grade above 1, so grade 2 at level 5 counts as 15. Growth is
    /// base × (1 + 5% per reinforcement) × rate × (effective level − 1), floored: base 100, rate
    /// 0.5, no reinforcement gives 100 + 700 = 800.
    /// </summary>
    public int GetHitPoint(int targetLevel)
    {
        targetLevel = Mathf.Max(targetLevel, 1) + (10 * (GetGrade() - 1));
        float rate = UnitGrowthTable.itemDataList[GetGrowthType()].hpRate;
        return unitData.hitPoint + Mathf.FloorToInt(unitData.hitPoint * (1f + 0.05f * reinforcement) * rate * (targetLevel - 1));
    }
    /// <summary>
    /// Heal attacks do not scale: they return the table value whatever the level or reinforcement.
    /// Other attack types use the same growth formula as hit points, with `attackRate`.
    /// </summary>
    public int GetAttack(int targetLevel)
    {
        if (GetAttackType() != UnitData.AttackType.Heal)
        {
            targetLevel = Mathf.Max(targetLevel, 1) + (10 * (GetGrade() - 1));
            float rate = UnitGrowthTable.itemDataList[GetGrowthType()].attackRate;
            return unitData.attack + Mathf.FloorToInt(unitData.attack * (1f + 0.05f * reinforcement) * rate * (targetLevel - 1));
        }
        else
        {
            return unitData.attack;
        }
    }
    /// <summary>
    /// Same rule as `GetAttack`, keyed on the special attack type. Non-heal specials also use
    /// `attackRate` from the growth table.
    /// </summary>
    public int GetSpecialAttack(int targetLevel)
    {
        if (GetSpecialAttackType() != UnitData.AttackType.Heal)
        {
            targetLevel = Mathf.Max(targetLevel, 1) + (10 * (GetGrade() - 1));
            float rate = UnitGrowthTable.itemDataList[GetGrowthType()].attackRate;
            return unitData.specialAttack + Mathf.FloorToInt(unitData.specialAttack * (1f + 0.05f * reinforcement) * rate * (targetLevel - 1));
        }
        else
        {
            return unitData.specialAttack;
        }
    }
    /// <summary>
    /// Uses the same growth formula as hit points with `speedRate`, but keeps the fractional result
    /// instead of flooring.
    /// </summary>
    public float GetMoveSpeed(int targetLevel)
    {
        targetLevel = Mathf.Max(targetLevel, 1) + (10 * (GetGrade() - 1));
        float rate = UnitGrowthTable.itemDataList[GetGrowthType()].speedRate;
        return unitData.moveSpeed + unitData.moveSpeed * (1f + 0.05f * reinforcement) * rate * (targetLevel - 1);
    }
    /// <summary>
    /// Grade is not used here. The level is cut to whole tens by integer division, so at level 25
    /// with rate 2 the cost rises by 2 × 2 = 4 over the table value.
    /// </summary>
    public int GetSpendResource(int targetLevel)
    {
        targetLevel = Mathf.Max(targetLevel, 1);
        float rate = UnitGrowthTable.itemDataList[GetGrowthType()].enegryRate;
        return unitData.spendResource + Mathf.FloorToInt(Mathf.FloorToInt(targetLevel / 10) * rate);
    }

    /// <summary>
    /// Rounded down to one decimal: grade 1 at level 1 gives 2 + 0.4 + 0.02 = 2.42, shown as 2.4.
    /// </summary>
    public float GetBurnTime()
    {
        return Mathf.FloorToInt((2f + (0.4f * GetGrade()) + (0.02f * level)) * 10f) / 10f;
    }
    /// <summary>
    /// Scales with the current level's attack, so it also stays flat for heal-type units.
    /// </summary>
    public float GetBurnDamage()
    {
        return GetAttack() * 0.3f;
    }
    /// <summary>
    /// Same pattern as `GetBurnTime` at half the weights, again rounded down to one decimal.
    /// </summary>
    public float GetSlowTime()
    {
        return Mathf.FloorToInt((1f + (0.2f * GetGrade()) + (0.01f * level)) * 10f) / 10f;
    }
    /// <summary>
    /// The multiplier drops by 0.06 per grade, from 0.5 at grade 1 to 0.20 at grade 6. Any other
    /// grade, such as 0 when no table entry exists, returns 1.
    /// </summary>
    public float GetSlowSpeed()
    {
        switch (GetGrade())
        {
            case 1: return 0.5f;
            case 2: return 0.44f;
            case 3: return 0.38f;
            case 4: return 0.32f;
            case 5: return 0.26f;
            case 6: return 0.20f;
        }
        return 1f;
    }

    public int GetLevelUpPrice() { return GetLevelUpPrice(level); }

    /// <summary>
    /// 100 gold at level 1, plus 150 per further level: level 3 costs 400. Levels below 1 cost
    /// nothing.
    /// </summary>
    public int GetLevelUpPrice(int targetLevel)
    {
        if (targetLevel < 1) return 0;

        float basePrice = 100;      //基託価格
        float addPrice = 150;       //ゴールド引き上げ率(％)
        return Mathf.FloorToInt(basePrice + addPrice * (targetLevel - 1));
    }

    public int GetSellPrice() { return GetSellPrice(level); }
    public int GetSellPrice(int targetLevel)
    {
        float basePrice = 100;      //基託価格
        float priceRate = 1;       //ゴールド引き上げ率(％)
        switch (GetGrade())
        {
            case 1: basePrice = 100; priceRate = 1.1f; break;
            case 2: basePrice = 150; priceRate = 1.1f; break;
            case 3: basePrice = 200; priceRate = 1.1f; break;
            case 4: basePrice = 300; priceRate = 1.1f; break;
            case 5: basePrice = 400; priceRate = 1.1f; break;
            case 6: basePrice = 500; priceRate = 1.2f; break;
        }
        // This is basePrice plus priceRate times basePrice per level above 1. Grade 2 at level 3
        // gives 150 + 1.1 * 150 * 2 = 480. A grade outside 1 to 6 keeps 100 and 1.
        return Mathf.FloorToInt(basePrice + priceRate * basePrice * (targetLevel - 1));
    }

    public int GetDemandingExp() { return GetDemandingExp(level); }
    /// <summary>
    /// Looks up the six-row `demandingExp` table. The row is the grade minus 1 and the column is
    /// the level minus 1, both clamped into range, and each entry is the cumulative experience at
    /// which that level is left. Grade 1, level 3 returns 1880, and levels below 1 return 0.
    /// </summary>
    public int GetDemandingExp(int targetLevel)
    {
        if (targetLevel < 1) return 0;

        int index = Mathf.Clamp(GetGrade() - 1, 0, demandingExp.Length - 1);
        targetLevel = Mathf.Clamp(targetLevel - 1, 0, demandingExp[index].Length - 1);
        return demandingExp[index][targetLevel];
    }

    /// <summary>
    /// Fraction of the way from the previous level's threshold to this level's, clamped to 0–1. For
    /// grade 1, level 2 with 910 exp: (910 − 600) / (1220 − 600) = 0.5. At level 1 the start
    /// threshold is 0.
    /// </summary>
    public float GetExpPercent(float targetExp, int targetLevel)
    {
        float levelEndExp = GetDemandingExp(targetLevel);
        float levelStartExp = GetDemandingExp(targetLevel - 1);
        float expPercent = (targetExp - levelStartExp) / (levelEndExp - levelStartExp);
        expPercent = Mathf.Clamp(expPercent, 0, 1);
        return expPercent;
    }

    //追加される経験地でレベルがどこまで変わるか返す
    public float GetLevelUpResult(float addExp)
    {
        // Returns the number of levels gained plus the fraction into the level reached. Grade 1,
        // level 1, 0 exp, adding 700: the loop passes 600 and stops at 1220 on level 2, giving 1 +
        // 100/620 ≈ 1.16. The loop never goes past the maximum level.
        int maxLevel = GetMaxLevel();

        //最大レベルなら0　
        if (level == maxLevel) return 0;

        int index = this.level;             //今のレベル
        float checkingExp = this.exp + addExp;  //足した時の経験値

        //最大レベルになるまでデータを探す
        for (; index < maxLevel; index++)
        {
            //足した時の経験値が必要な経験値に満たないなら抜ける
            if (checkingExp < GetDemandingExp(index)) break;
        }

        return (index - this.level) + GetExpPercent(checkingExp, index);
    }

    //base.levelが変わる場合Expも変えないといけない
    public int GetMixExp(int grade)
    {
        // Called on the material unit with the base unit's grade. The fixed part depends on this
        // unit's grade and type; SupportM falls through to the default amounts. Then 90% of its
        // own experience is added, minus 10% for each grade the base is above it. A grade 2
        // material holding 1000 exp fed to a grade 4 base adds 2000 plus about 700.
        int mixExp = 0;
        switch (GetUnitType())
        {
            case UnitData.UnitType.SupportM:
            default:
                switch (GetGrade())
                {
                    case 6: mixExp = 60000; break;
                    case 5: mixExp = 30000; break;
                    case 4: mixExp = 15000; break;
                    case 3: mixExp = 6000; break;
                    case 2: mixExp = 2000; break;
                    case 1: mixExp = 1000; break;
                }
                break;

            case UnitData.UnitType.SupportL:
                switch (GetGrade())
                {
                    case 6: mixExp = 250000; break;
                    case 5: mixExp = 100000; break;
                    case 4: mixExp = 70000; break;
                    case 3: mixExp = 30000; break;
                    case 2: mixExp = 12000; break;
                    case 1: mixExp = 6000; break;
                }
                break;
        }

        mixExp += Mathf.FloorToInt(this.exp * (0.9f - (0.1f * Mathf.Max(0, grade - GetGrade()))));
        return mixExp;
    }

    public Unit GetLevelUPResult(Unit subUnit)
    {
        // Works on a copy, so this unit is not changed. Whole levels gained are added and clamped
        // to the copy's maximum, and all of the mixed experience is added.
        Unit returnUnit = new Unit(this);
        int mixExp = subUnit.GetMixExp(GetGrade());
        float resultCount = GetLevelUpResult(mixExp);       //上がるレベル
        returnUnit.level = Mathf.Min(returnUnit.level + Mathf.FloorToInt(resultCount), returnUnit.GetMaxLevel());
        returnUnit.exp += mixExp;
        return returnUnit;
    }

    /// <summary>
    /// 成長させるときにかかるゴールドの成功率
    /// </summary>
    public int GetReinforcementRate(Unit subUnit)
    {
        //成功率１００になるとき
        //同名判定
        //サブユニットがタイプ３
        if (unitData.unitID == subUnit.unitData.unitID || subUnit.GetUnitType() == UnitData.UnitType.SupportM) return 100;
        //ベースの方が素材より高いときは成功しない
        if (GetGrade() > subUnit.GetGrade()) return 0;

        // Same unit ID or a SupportM material always succeeds, and a base of higher grade always
        // fails. Otherwise the rate is 50% at equal grade and 75% one grade up, reaching the 100%
        // cap at two or more grades up.
        return Mathf.Min(25 + 25 * (1 + (subUnit.GetGrade() - GetGrade())), 100);
    }
    #endregion

    //--Utility-----------------
    #region Utility

    /// <summary>
    /// ガチャを回すAPIのリクエスト作成
    /// </summary>
    public static void DrawUnit(int chip, bool isEvent, JSON.CallbackJSON callBack)
    {
        //エンティティ
        var entities = new List<Dictionary<string, object>>();
        // Asks the reply to include these user fields plus the nested draw count, so the caller
        // can refresh them from the response.
        entities.Add(Util.CreateEntityReq("user", -1, new object[] { "id", "wealth", "hasUnits", "unitCollects", "events",
            Util.CreateEntityReq("userRecord", -1, new string[] { "drawCount" }) }));

        //リクエストを送る
        JSON.post(Config.URL_UNIT_DRAW,
            new Dictionary<string, object> {
                {"chip", chip},
                {"isEvent", isEvent},
                {"entities", entities}
            },
            new JSON.CallbackJSON((HttpManager.HttpStatus httpStatus, JSONObject data) =>
            {
                // Only a successful reply reaches the callback. On failure, a retry popup re-sends
                // the same draw. Its second action is empty, so declining leaves the callback
                // uncalled.
                if (httpStatus == HttpManager.HttpStatus.Ok)
                {
                    if (callBack != null)
                        callBack(httpStatus, data);
                }
                else
                {
                    ConnectErrorPopup.ShowRetryPopup(() =>
                    {
                        DrawUnit(chip, isEvent, callBack);
                    }, () =>
                    {
                    });
                }
            }));
    }

    /// <summary>
    /// Sends the two owned-instance IDs (`id`, not `unitID`) and requests updated user, unit list
    /// and reinforce-count fields.
    /// </summary>
    public static void EarnExp(Unit baseUnit, Unit materialUnit, JSON.CallbackJSON callBack)
    {
        //エンティティ
        var entities = new List<Dictionary<string, object>>();
        entities.Add(Util.CreateEntityReq("user", -1, new object[] { "id", "wealth", "hasUnits",
            Util.CreateEntityReq("userRecord", -1, new string[] { "reinforceCount" }) }));

        //リクエストを送る
        JSON.post(Config.URL_UNIT_REINFOCE,
            new Dictionary<string, object> {
                {"targetHasUnitId", baseUnit.id},
                {"useHasUnitId", materialUnit.id},
                {"entities", entities}
            },
            new JSON.CallbackJSON((HttpManager.HttpStatus httpStatus, JSONObject data) =>
            {
                // A tracking log is sent only when the server reports success. The callback runs
                // for every status, including failures, so the caller must check the status
                // itself.
                if (httpStatus == HttpManager.HttpStatus.Ok)
                {
                    bool success = data.GetBoolean("success");
                    int status = data.GetInt("status");

                    //トラッキングのためのログ送信
                    if (success)
                        SendLog.Send(SendLog.LogType.UnitReinfoce, new Dictionary<string, string>() {
                            {"baseUnit",baseUnit.unitID.ToString()},
                            {"materialUnit",materialUnit.unitID.ToString()}
                        });
                }

                if (callBack != null)
                    callBack(httpStatus, data);
            }));
    }

    //ユニットを合成する
    public static void CombineUnit(Unit baseUnit, Unit materialUnit, JSON.CallbackJSON callBack)
    {
        // エンティティ
        var entities = new List<Dictionary<string, object>>();
        // Requests the user fields affected by combining, including the unit list and the unit
        // slot.
        entities.Add(Util.CreateEntityReq("user", -1, new string[] { "id", "wealth", "hasUnits", "unitCollects", "unitSlot" }));

        //リクエストを送る
        JSON.post(Config.URL_UNIT_COMBINE,
            new Dictionary<string, object> {
                {"hasUnitId1", baseUnit.id},
                {"hasUnitId2", materialUnit.id},
                {"entities", entities}
            },
            new JSON.CallbackJSON((HttpManager.HttpStatus httpStatus, JSONObject data) =>
            {
                if (httpStatus == HttpManager.HttpStatus.Ok)
                {
                    bool success = data.GetBoolean("success");
                    int status = data.GetInt("status");

                    //トラッキングのためのログ送信
                    if (success)
                    {
                        // The resulting unit is built from the reply's `takeUnit` object. The log
                        // records both source table IDs as "base,material" alongside the new
                        // unit's table ID.
                        Unit newUnit = new Unit(data.GetJSONObject("takeUnit"));
                        System.Text.StringBuilder unitIDs = new System.Text.StringBuilder();

                        unitIDs.Append(baseUnit.unitID);
                        unitIDs.Append(",");
                        unitIDs.Append(materialUnit.unitID);

                        SendLog.Send(SendLog.LogType.UnitCombine, new Dictionary<string, string>() {
                            {"materialUnit",unitIDs.ToString() },
                            {"takeUnit",newUnit.unitID.ToString() }
                        });
                    }
                }

                if (callBack != null)
                    callBack(httpStatus, data);
            }));
    }

    // ユニットを売却する
    public static void SellUnit(Unit baseUnit, JSON.CallbackJSON callBack)
    {
        // エンティティ
        var entities = new List<Dictionary<string, object>>();
        // Sells one unit by instance ID and requests the wealth, unit list, missions and gold
        // record for refreshing.
        entities.Add(Util.CreateEntityReq("user", -1, new object[] { "id", "wealth", "hasUnits", "hasMissions",
            Util.CreateEntityReq("userRecord", -1, new string[] { "obtainGold" }) }));

        // リクエスト
        JSON.post(Config.URL_UNIT_SELL,
            new Dictionary<string, object> {
                {"hasUnitId", baseUnit.id},
                {"entities", entities}
            },
            new JSON.CallbackJSON((HttpManager.HttpStatus httpStatus, JSONObject data) =>
            {
                if (httpStatus == HttpManager.HttpStatus.Ok)
                {
                    bool success = data.GetBoolean("success");
                    int status = data.GetInt("status");
                    int rewardGold = data.GetInt("rewardGold");

                    ////トラッキングのためのログ送信
                    if (success)
                    {
                        // The logged `unitID` field carries the instance `id`, not the table
                        // `unitID`.
                        SendLog.Send(SendLog.LogType.SellUnit, new Dictionary<string, string>() {
                            {"unitID",baseUnit.id.ToString() },
                            {"rewardGold", rewardGold.ToString()}
                        });
                    }
                }

                if (callBack != null)
                    callBack(httpStatus, data);
            }));
    }

    /// <summary>
    /// Uses the same endpoint and key as `SellUnit`, but sends an array of instance IDs. The IDs
    /// are collected first so the log can list them after the reply.
    /// </summary>
    public static void SellUnits(List<Unit> sellUnits, JSON.CallbackJSON callBack)
    {
        List<int> sellUnitids = new List<int>();
        for (int i = 0; i < sellUnits.Count; i++)
        {
            sellUnitids.Add(sellUnits[i].id);
        }

        // エンティティ
        var entities = new List<Dictionary<string, object>>();
        entities.Add(Util.CreateEntityReq("user", -1, new object[] { "id", "wealth", "hasUnits", "hasMissions",
            Util.CreateEntityReq("userRecord", -1, new string[] { "obtainGold" }) }));

        // リクエスト
        JSON.post(Config.URL_UNIT_SELL,
            new Dictionary<string, object> {
                {"hasUnitId", sellUnitids.ToArray()},
                {"entities", entities}
            },
            new JSON.CallbackJSON((HttpManager.HttpStatus httpStatus, JSONObject data) =>
            {
                if (httpStatus == HttpManager.HttpStatus.Ok)
                {
                    bool success = data.GetBoolean("success");
                    int status = data.GetInt("status");
                    int rewardGold = data.GetInt("rewardGold");

                    ////トラッキングのためのログ送信
                    if (success)
                    {
                        // Joins the IDs with commas and no trailing separator, so [5, 8, 13] logs
                        // as "5,8,13".
                        System.Text.StringBuilder unitIDs = new System.Text.StringBuilder();
                        for (int i = 0; i < sellUnitids.Count; i++)
                        {
                            if (i != 0) unitIDs.Append(",");
                            unitIDs.Append(sellUnitids[i]);
                        }

                        SendLog.Send(SendLog.LogType.SellUnit, new Dictionary<string, string>() {
                            {"unitID",unitIDs.ToString() },
                            {"rewardGold", rewardGold.ToString()}
                        });
                    }
                }

                // As with the single sale, the callback runs for every HTTP status.
                if (callBack != null)
                    callBack(httpStatus, data);
            }));
    }
    #endregion
}
