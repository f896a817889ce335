/*
 * Builds UnitData records from a list of JSON objects and files them into three static
 * dictionaries by id range: summon units above 4000, enemy units from 1001 to 4000, and player
 * units for everything else. GetUnitData routes lookups by the same thresholds, so both places
 * must change together. InitTable walks the keyNames enum in order, turns each member name into
 * the JSON key it reads, and starts from fixed defaults for any key that is absent. The CSV entry
 * points clear dictionaries and hand the file or text to the CSVParser base.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class UnitTable : CSVParser
{
    /// <summary>
    /// Each member's name is the exact JSON key read for it, through ToString, so renaming a member
    /// changes which key is read. Values run from 0 to 50 without gaps because InitTable steps
    /// through them with ++. A gap would produce a value whose ToString is a number, which matches
    /// no key.
    /// </summary>
    private enum keyNames {      
        /// <summary>
        /// id is index 0, so it is read before isDrawUnit, and the default it derives can still be
        /// overridden by an explicit isDrawUnit field.
        /// </summary>
        id = 0,
        isDrawUnit = 1,
        appearVoiceSound = 2,
        attack = 3,
        attackAreaRange = 4,
        attackEffect = 5,
        attackHitEffect = 6,
        attackHitSound = 7,
        attackRange = 8,
        attackSound = 9,
        attackSpeed = 10,
        attackType = 11,
        attackVoiceSound = 12,
        bulletGuideLineType = 13,
        bulletSpeed = 14,
        bulletType = 15,
        damageVoiceSound = 16,
        delayTime = 17,
        depth = 18,
        description = 19,
        /// <summary>
        /// InitTable cuts the language suffix out of these names with Substring, so they must keep
        /// the form description plus three letters.
        /// </summary>
        descriptionEng = 20,
        descriptionCha = 21,
        descriptionSpa = 22,
        grade = 23,
        growthType = 24,
        hitPoint = 25,
        model = 26,
        moveSpeed = 27,
        name = 28,
        /// <summary>
        /// Same rule for names: name plus a three-letter language suffix.
        /// </summary>
        nameEng = 29,
        nameCha = 30,
        nameSpa = 31,
        size = 32,
        skin = 33,
        specialAttack = 34,
        specialAttackAreaRange = 35,
        specialAttackEffect = 36,
        specialAttackHitEffect = 37,
        specialAttackHitSound = 38,
        specialAttackRange = 39,
        specialAttackRate = 40,
        specialAttackSound = 41,
        specialAttackType = 42,
        specialBulletGuideLineType = 43,
        specialBulletSpeed = 44,
        specialBulletType = 45,
        specialVoiceSound = 46,
        spendResource = 47,
        throwSound = 48,
        specialThrowSound = 49,
        /// <summary>
        /// Parsed into UnitData.UnitType; Balance is kept when the key is missing or empty.
        /// </summary>
        type = 50,
        outOfIndex         //엔넘의 마지막이 되어야 오류가 나지 않는다. 항상 마지막에 놓을 것.
    }	

	/// <summary>
	/// Player units: ids up to 1000, including zero, negatives and the -1 given to entries with no
	/// id.
	/// </summary>
	private static Dictionary<int, UnitData> s_playerUnitDataList = new Dictionary<int, UnitData>();
    public static Dictionary<int, UnitData> playerUnitDataList { get { return s_playerUnitDataList; } }


    /// <summary>
    /// Enemy units: ids 1001 through 4000.
    /// </summary>
    private static Dictionary<int, UnitData> s_enemyUnitDataList = new Dictionary<int, UnitData>();
    public static Dictionary<int, UnitData> enemyUnitDataList { get { return s_enemyUnitDataList; } }



    /// <summary>
    /// Summon units: ids above 4000.
    /// </summary>
    private static Dictionary<int, UnitData> s_summonUnitDataList = new Dictionary<int, UnitData>();
    public static Dictionary<int, UnitData> summonUnitDataList { get { return s_summonUnitDataList; } }

    /// <summary>
    /// Example: 4001 goes to the summon list, 4000 and 1001 go to the enemy list, and 1000 goes to
    /// the player list. Each branch returns null when the id is absent.
    /// </summary>
    public static UnitData GetUnitData(int unitID)
    {
        if (unitID > 4000)
        {
            return GetSummonUnitData(unitID);
        }
        else if (unitID > 1000)
        {
            return GetEnemyUnitData(unitID);
        }

        return GetPlayerUnitData(unitID);
    }

    /// <summary>
    /// Returns the stored entry or null; the enemy and player helpers below work the same way on
    /// their own dictionaries.
    /// </summary>
    private static UnitData GetSummonUnitData(int unitID)
    {
        if (s_summonUnitDataList.ContainsKey(unitID))
        {
            return s_summonUnitDataList[unitID];
        }
        return null;
    }

    private static UnitData GetEnemyUnitData(int unitID)
    {
        if (s_enemyUnitDataList.ContainsKey(unitID))
        {
            return s_enemyUnitDataList[unitID];
        }
        return null;
    }

    private static UnitData GetPlayerUnitData(int unitID)
    {
        if (s_playerUnitDataList.ContainsKey(unitID))
        {
            return s_playerUnitDataList[unitID];
        }
        return null;
    }


    public static void InitTable(List<JSONObject> datas)
    {
        // All three dictionaries are emptied first, so a call replaces whatever an earlier load
        // left.
        s_playerUnitDataList.Clear();
        s_enemyUnitDataList.Clear();
        s_summonUnitDataList.Clear();

        //이름이 없을경우
        foreach (JSONObject data in datas)
        {
            // Entries whose name is empty or the literal text null are dropped before anything
            // else is read.
            if (data.GetString("name") == @"null" || data.GetString("name") == string.Empty) continue;


            // These are the values kept for any key the entry lacks; id stays -1 if it is absent.
            int id = -1;
            int grade = 0;
            bool isDrawUnit = true;
            // One slot per language, sized by LangType.OutOfIndex; languages with no key stay
            // null.
            string[] nameArray = new string[(int)LangPack.LangType.OutOfIndex];
            string[] descriptionArray = new string[(int)LangPack.LangType.OutOfIndex];
            int hitPoint = 0;
            UnitData.GrowthType growthType = UnitData.GrowthType.Defense;
            UnitData.AttackType attackType = UnitData.AttackType.Nomal;
            EffectType attackEffect = EffectType.None;
            // Hit effects default to HitEffect, while the plain and special attack effects default
            // to None.
            EffectType attackHitEffect = EffectType.HitEffect;
            int attack = 0;
            float attackSpeed = 0f;
            float attackRang = 0f;
            float attackAreaRange = 0f;
            UnitData.AttackType specialAttackType = UnitData.AttackType.Nomal;
            EffectType specialAttackEffect = EffectType.None;
            EffectType specialAttackHitEffect = EffectType.HitEffect;
            int specialAttackRate = 0;
            int specialAttack = 0;
            float specialAttackRang = 0f;
            float specialAttackAreaRange = 0f;
            float moveSpeed = 0f;
            float delayTime = 0f;
            int spendResource = 0;
            int depth = 0;
            float size = 0f;
            UnitData.UnitType type = UnitData.UnitType.Balance;
            SoundManager.characterSoundName appearVoiceSound = SoundManager.characterSoundName.none;
            SoundManager.characterSoundName attackSound = SoundManager.characterSoundName.none;
            SoundManager.characterSoundName attackVoiceSound = SoundManager.characterSoundName.none;
            SoundManager.characterSoundName attackHitSound = SoundManager.characterSoundName.none;
            SoundManager.characterSoundName specialAttackSound = SoundManager.characterSoundName.none;
            SoundManager.characterSoundName specialVoiceSound = SoundManager.characterSoundName.none;
            SoundManager.characterSoundName specialAttackHitSound = SoundManager.characterSoundName.none;
            SoundManager.characterSoundName damageVoiceSound = SoundManager.characterSoundName.none;
            SoundManager.characterSoundName throwSound = SoundManager.characterSoundName.none;
            SoundManager.characterSoundName specialThrowSound = SoundManager.characterSoundName.none;
            // Model and skin fall back to the same default name.
            string model = "DisasterGuy";
            string skin = "DisasterGuy";
            WeaponObject.WeaponType bulletType = WeaponObject.WeaponType.Effect;
            int bulletGuideLineType = 0;
            // Bullet speeds start at 1 and guide-line types at 0, and the same numbers are passed
            // as GetInt's second argument further down.
            int bulletSpeed = 1;
            WeaponObject.WeaponType specialBulletType = WeaponObject.WeaponType.Effect;
            int specialBulletGuideLineType = 0;
            int specialBulletSpeed = 1;

            // Walks every member up to outOfIndex, so the loop order is the order in which keys
            // are read.
            for (keyNames eachIndex = 0; eachIndex < keyNames.outOfIndex; eachIndex++)
            {
                string key = eachIndex.ToString();
                // Absent keys are skipped, leaving the defaults above.
                if (data.Get(key) == null) continue;
                switch (eachIndex)
                {
                    case keyNames.id:
                        id = data.GetInt(key);
                        // Ids below 500 count as drawable by default: 120 gives true, while 500 or
                        // 1500 give false.
                        isDrawUnit = id < 500;
                        break;

                    case keyNames.isDrawUnit:
                        // An explicit isDrawUnit field replaces the value derived from the id.
                        isDrawUnit = data.GetBoolean(key);
                        break;

                    case keyNames.grade:
                        grade = data.GetInt(key);
                        break;

                    case keyNames.name:
                        // The plain name field fills the KOR slot.
                        nameArray[(int)LangPack.LangType.KOR] = data.GetString(key);
						// Any [.] in the table text becomes a comma, so A[.]B turns into A,B.
						nameArray[(int)LangPack.LangType.KOR] = nameArray[(int)LangPack.LangType.KOR].Replace("[.]", ",");
                        break;

                    case keyNames.nameEng:
                    case keyNames.nameCha:
                    case keyNames.nameSpa:
                        // Characters 4 to 6 of the key, upper-cased, name the language: nameEng
                        // gives ENG, nameCha gives CHA and nameSpa gives SPA. Each result is
                        // parsed into LangType.
                        LangPack.LangType nameType = Util.Parse<LangPack.LangType>(key.Substring(4, 3).ToUpper());
                        nameArray[(int)nameType] = data.GetString(key);
						nameArray[(int)nameType] = nameArray[(int)nameType].Replace("[.]", ",");
                        break;

                    case keyNames.description:
                        // The plain description field fills the KOR slot.
                        LangPack.LangType descriptionType = LangPack.LangType.KOR;
                        descriptionArray[(int)descriptionType] = data.GetString(key);
						descriptionArray[(int)descriptionType] = descriptionArray[(int)descriptionType].Replace("[.]", ",");
                        break;

                    case keyNames.descriptionEng:
                    case keyNames.descriptionCha:
                    case keyNames.descriptionSpa:
                        // description has 11 letters, so Substring(11, 3) takes the suffix:
                        // descriptionSpa gives SPA.
                        LangPack.LangType otherDescriptionType = Util.Parse<LangPack.LangType>(key.Substring(11, 3).ToUpper());
                        descriptionArray[(int)otherDescriptionType] = data.GetString(key);
						descriptionArray[(int)otherDescriptionType] = descriptionArray[(int)otherDescriptionType].Replace("[.]", ",");
                        break;

                    case keyNames.hitPoint:
                        hitPoint = data.GetInt(key);
                        break;

                    case keyNames.growthType:
                        // Enum text fields keep their default when the string is empty; otherwise
                        // Util.Parse turns the text into the enum.
                        if (data.GetString(key) != string.Empty)
                        {
                            growthType = Util.Parse<UnitData.GrowthType>(data.GetString(key));
                        }
                        break;

                    case keyNames.attackType:
                        if (data.GetString(key) != string.Empty)
                        {
                            attackType = Util.Parse<UnitData.AttackType>(data.GetString(key));
                        }
                        break;

                    case keyNames.attackEffect:
                        if (data.GetString(key) != string.Empty)
                        {
                            attackEffect = Util.Parse<EffectType>(data.GetString(key));
                        }
                        break;

                    case keyNames.attackHitEffect:
                        if (data.GetString(key) !=  string.Empty)
                        {
                            attackHitEffect = Util.Parse <EffectType>(data.GetString(key));
                        }
                        break;

                    case keyNames.attack:
                        // Attack values are read as ints, while speeds, ranges, delay and size are
                        // read as floats.
                        attack = data.GetInt(key);
                        break;

                    case keyNames.attackSpeed:
                        attackSpeed = data.GetFloat(key);
                        break;

                    case keyNames.attackRange:
                        // Range fields are stored at a tenth of the table value, so 25 in the
                        // table becomes 2.5.
                        attackRang = data.GetFloat(key) / 10f; //표 수치 환산
                        break;


                    case keyNames.attackAreaRange:
                        attackAreaRange = data.GetFloat(key) / 10f; //표 수치 환산
                        break;

                    case keyNames.specialAttackType:
                        if (data.GetString(key) != string.Empty)
                        {
                            specialAttackType = Util.Parse<UnitData.AttackType>(data.GetString(key));
                        }
                        break;

                    case keyNames.specialAttackEffect:
                        if (data.GetString(key) != string.Empty)
                        {
                            specialAttackEffect = Util.Parse<EffectType>(data.GetString(key));
                        }
                        break;

                    case keyNames.specialAttackHitEffect:
                        if (data.GetString(key) != string.Empty)
                        {
                            specialAttackHitEffect = Util.Parse<EffectType>(data.GetString(key));
                        }
                        break;

                    case keyNames.specialAttackRate:
                        specialAttackRate = data.GetInt(key);
                        break;

                    case keyNames.specialAttack:
                        specialAttack = data.GetInt(key);
                        break;

                    case keyNames.specialAttackRange:
                        // Special ranges use the same tenth scale, so 40 becomes 4.
                        specialAttackRang = data.GetFloat(key) / 10f; //표 수치 환산
                        break;

                    case keyNames.specialAttackAreaRange:
                        specialAttackAreaRange = data.GetFloat(key) / 10f; //표 수치 환산
                        break;

                    case keyNames.moveSpeed:
                        moveSpeed = data.GetFloat(key);
                        break;

                    case keyNames.delayTime:
                        delayTime = data.GetFloat(key);
                        break;

                    case keyNames.spendResource:
                        spendResource = data.GetInt(key);
                        break;

                    case keyNames.depth:
                        depth = data.GetInt(key);
                        break;

                    case keyNames.size:
                        size = data.GetFloat(key);
                        break;

                    case keyNames.type:
                        if (data.GetString(key) != string.Empty)
                        {
                            type = Util.Parse<UnitData.UnitType>(data.GetString(key));
                        }
                        break;

                    case keyNames.appearVoiceSound:
                        // Sound fields parse into SoundManager.characterSoundName and stay none
                        // when the string is empty.
                        if (data.GetString(key) != string.Empty)
                        {
                            appearVoiceSound = Util.Parse<SoundManager.characterSoundName>(data.GetString(key));
                        }
                        break;

                    case keyNames.attackSound:
                        if (data.GetString(key) != string.Empty)
                        {
                            attackSound = Util.Parse<SoundManager.characterSoundName>(data.GetString(key));
                        }
                        break;

                    case keyNames.attackVoiceSound:
                        if (data.GetString(key) != string.Empty)
                        {
                            attackVoiceSound = Util.Parse<SoundManager.characterSoundName>(data.GetString(key));
                        }
                        break;

                    case keyNames.attackHitSound:
                        if (data.GetString(key) != string.Empty)
                        {
                            attackHitSound = Util.Parse<SoundManager.characterSoundName>(data.GetString(key));
                        }
                        break;

                    case keyNames.specialAttackSound:
                        if (data.GetString(key) != string.Empty)
                        {
                            specialAttackSound = Util.Parse<SoundManager.characterSoundName>(data.GetString(key));
                        }
                        break;

                    case keyNames.specialVoiceSound:
                        if (data.GetString(key) != string.Empty)
                        {
                            specialVoiceSound = Util.Parse<SoundManager.characterSoundName>(data.GetString(key));
                        }
                        break;

                    case keyNames.specialAttackHitSound:
                        if (data.GetString(key) != string.Empty)
                        {
                            specialAttackHitSound = Util.Parse<SoundManager.characterSoundName>(data.GetString(key));
                        }
                        break;

                    case keyNames.damageVoiceSound:
                        if (data.GetString(key) != string.Empty)
                        {
                            damageVoiceSound = Util.Parse<SoundManager.characterSoundName>(data.GetString(key));
                        }
                        break;

                    case keyNames.throwSound:
                        if (data.GetString(key) != string.Empty)
                        {
                            throwSound = Util.Parse<SoundManager.characterSoundName>(data.GetString(key));
                        }
                        break;

                    case keyNames.specialThrowSound:
                        if (data.GetString(key) != string.Empty)
                        {
                            specialThrowSound = Util.Parse<SoundManager.characterSoundName>(data.GetString(key));
                        }
                        break;

                    case keyNames.model:
                        // Model and skin take the raw string with no empty check, so an empty
                        // value replaces the default.
                        model = data.GetString(key);
                        break;

                    case keyNames.skin:
                        skin = data.GetString(key);
                        break;

                    case keyNames.bulletType:
                        if (data.GetString(key) != string.Empty)
                        {
                            // Bullet types parse into WeaponObject.WeaponType and stay Effect when
                            // the string is empty.
                            bulletType = Util.Parse<WeaponObject.WeaponType>(data.GetString(key));
                        }
                        break;

                    case keyNames.bulletGuideLineType:
                        // Uses GetInt's two-argument form, passing 0 here and 1 for the bullet
                        // speeds, which match the starting values.
                        bulletGuideLineType = data.GetInt(key, 0);
                        break;

                    case keyNames.bulletSpeed:
                        bulletSpeed = data.GetInt(key, 1);
                        break;

                    case keyNames.specialBulletType:
                        if (data.GetString(key) != string.Empty)
                        {
                            specialBulletType = Util.Parse<WeaponObject.WeaponType>(data.GetString(key));
                        }
                        break;

                    case keyNames.specialBulletGuideLineType:
                        specialBulletGuideLineType = data.GetInt(key, 0);
                        break;

                    case keyNames.specialBulletSpeed:
                        specialBulletSpeed = data.GetInt(key, 1);
                        break;
                }
            }

            // Every field, whether read or left at its default, goes into one UnitData; the
            // argument order follows the constructor, not keyNames.
            UnitData inputData = new UnitData(id, isDrawUnit, grade, nameArray, descriptionArray, type, hitPoint, growthType, appearVoiceSound, attackSound, attackVoiceSound, attackHitSound, specialAttackSound, specialVoiceSound, specialAttackHitSound, damageVoiceSound, throwSound, specialThrowSound, attackType, bulletType, bulletGuideLineType, bulletSpeed, attackEffect, attackHitEffect, attack, attackSpeed, attackRang, attackAreaRange, specialAttackType, specialBulletType, specialBulletGuideLineType, specialBulletSpeed, specialAttackEffect, specialAttackHitEffect, specialAttackRate, specialAttack, specialAttackRang, specialAttackAreaRange, moveSpeed, delayTime, spendResource, depth, size, model, skin);

            // Uses the same thresholds as GetUnitData. A duplicate id keeps the first entry and
            // drops later ones.
            if (id > 4000)
            {
                if (!s_summonUnitDataList.ContainsKey(id))
                {
                    s_summonUnitDataList.Add(id, inputData);
                }
            }
            else if (id > 1000)
            {
                if (!s_enemyUnitDataList.ContainsKey(id))
                {
                    s_enemyUnitDataList.Add(id, inputData);
                }
            }
            else
            {
                if (!s_playerUnitDataList.ContainsKey(id))
                {
                    s_playerUnitDataList.Add(id, inputData);
                }
            }

        }
    }


    public static void LoadTable()
    {
        // Clears all three dictionaries before loading the CSV resource at Table/UnitTable.
        s_playerUnitDataList.Clear();
        s_enemyUnitDataList.Clear();
        s_summonUnitDataList.Clear();
        UnitTable vData = new UnitTable();
        vData.LoadFile(string.Format(@"Table/UnitTable"));
    }

    public static void LoadTable(string text)
    {
        s_playerUnitDataList.Clear();
        s_enemyUnitDataList.Clear();
        UnitTable vData = new UnitTable();
        vData.LoadText(text);
    }


    public static void UnLoadTable()
    {
        s_playerUnitDataList.Clear();
        s_enemyUnitDataList.Clear();
    }

    public override void Parse(string[] inputData)
    {
    }

    public override bool VarifyKey(string keyValue)
    {
        // Accepts any key that is neither null nor empty.
        return keyValue != null && keyValue != string.Empty;
    }
}
