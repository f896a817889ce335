/*
 * Holds the commander's base combat stats and its tactic upgrade tables, and turns an upgrade
 * level into a stat value. CommanderTable builds one CommanderData from JSON objects or from a CSV
 * row, filling each missing field with a fixed default. It stores the result in a single static
 * slot that baseCommanderData returns, and each accepted entry or row replaces that slot. In
 * CommanderData's formulas each tactic rate is spread linearly over its price array: level 1 gives
 * the base value, and a level equal to the array length applies the full rate.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Stats are set once, in the constructor. Every stat property has a private setter except
/// specialAttackAreaRange, and the price arrays are public fields holding the arrays they were
/// given.
/// </summary>
public class CommanderData
{
	/// <summary>
	/// Each stat lives in a SGuard.CSecureVar and is read and written only through the matching
	/// property's Get and Set calls.
	/// </summary>
	SGuard.CSecureVar<int> se_hitPoint = new SGuard.CSecureVar<int>();
	SGuard.CSecureVar<float> se_maxEnergy = new SGuard.CSecureVar<float>();
	SGuard.CSecureVar<float> se_chargeEnergyForTick = new SGuard.CSecureVar<float>();
	SGuard.CSecureVar<int> se_attack = new SGuard.CSecureVar<int>();
	SGuard.CSecureVar<int> se_specialAttack = new SGuard.CSecureVar<int>();
	SGuard.CSecureVar<float> se_attackAreaRange = new SGuard.CSecureVar<float>();
	SGuard.CSecureVar<float> se_specialAttackAreaRange = new SGuard.CSecureVar<float>();
	SGuard.CSecureVar<int> se_attackMaxCnt = new SGuard.CSecureVar<int>();
	SGuard.CSecureVar<float> se_attackChargeTime = new SGuard.CSecureVar<float>();


	/// <summary>
	/// A tactic rate is the bonus reached at the top level, that is, when the level equals the
	/// length of the tactic's price array.
	/// </summary>
	SGuard.CSecureVar<float> se_taticHitPointRate = new SGuard.CSecureVar<float>();
	SGuard.CSecureVar<float> se_taticAttackRate = new SGuard.CSecureVar<float>();
	SGuard.CSecureVar<float> se_taticEnergyChargeRate = new SGuard.CSecureVar<float>();
	SGuard.CSecureVar<float> se_taticMaxEnergyRate = new SGuard.CSecureVar<float>();
	SGuard.CSecureVar<float> se_taticGatherGoldRate = new SGuard.CSecureVar<float>();
	SGuard.CSecureVar<float> se_taticGatherExpRate = new SGuard.CSecureVar<float>();
	SGuard.CSecureVar<float> se_taticLeaderShipRate = new SGuard.CSecureVar<float>();
	
	/// <summary>
	/// Within this class only the Length of these arrays is used: an array of n entries puts the
	/// full rate at level n. A formula needs its array to be non-null before it is called.
	/// </summary>
	public int[] TaticHitPointPrice;
	public int[] TaticAttackPrice;
	public int[] TaticEnergyChargePrice;
	public int[] TaticMaxEnergyPrice;
	public int[] TaticGatherGoldPrice;
	public int[] TaticGatherExpPrice;
	public int[] TaticLeaderShipPrice;

	/// <summary>
	/// The argument order is not the field order. attackAreaRange is the fifth argument, and each
	/// tactic rate is followed directly by its price array, so callers must pass them in exactly
	/// this sequence.
	/// </summary>
	public CommanderData(int hitPoint, float maxEnergy, float chargeEnergyForTick, int attack, float attackAreaRange,
                            int specialAttack, float specialAttackAreaRange, int attackMaxCnt, float attackChargeTime,
                            float hitPointRate, int[] hitPointPrice, float attackRate, int[] attackPrice,
                            float energyChargeRate, int[] energyChargePrice, float taticMaxEnergyRate, int[] maxEnergyPrice,
                            float gatherGoldRate, int[] gatherGoldPrice, float gatherExpRate, int[] gatherExpPrice,
                            float leaderShipRate, int[] leaderShipPrice)
	{
		this.hitPoint = hitPoint;
		this.maxEnergy = maxEnergy;
		this.chargeEnergyForTick = chargeEnergyForTick;
		this.attack = attack;
        this.specialAttack = specialAttack;
		this.attackAreaRange = attackAreaRange;
        this.specialAttackAreaRange = specialAttackAreaRange;
        this.attackMaxCnt = attackMaxCnt;
        this.attackChargeTime = attackChargeTime;
		
		this.TaticHitPointRate = hitPointRate;
		this.TaticHitPointPrice = hitPointPrice;
		this.TaticAttackRate = attackRate;
		this.TaticAttackPrice = attackPrice;
		this.TaticEnergyChargeRate = energyChargeRate;
        this.TaticEnergyChargePrice = energyChargePrice;
        this.TaticMaxEnergyRate = taticMaxEnergyRate;
        this.TaticMaxEnergyPrice = maxEnergyPrice;
        this.TaticGatherGoldRate = gatherGoldRate;
        this.TaticGatherGoldPrice = gatherGoldPrice;
        this.TaticGatherExpRate = gatherExpRate;
        this.TaticGatherExpPrice = gatherExpPrice;
        this.TaticLeaderShipRate = leaderShipRate;
        this.TaticLeaderShipPrice = leaderShipPrice;
	}


    public int hitPoint
	{
		get { return se_hitPoint.Get (); }
		private set { se_hitPoint.Set (value); }
	}

	public float maxEnergy
	{
		get { return se_maxEnergy.Get (); }
		private set { se_maxEnergy.Set (value); }
	}

	public float chargeEnergyForTick
	{
		get { return se_chargeEnergyForTick.Get (); }
		private set { se_chargeEnergyForTick.Set (value); }
	}

	public int attack
	{
		get { return se_attack.Get (); }
		private set { se_attack.Set (value); }
	}

    public int specialAttack
    {
        get { return se_specialAttack.Get(); }
        private set { se_specialAttack.Set(value); }
    }

	public float attackAreaRange
	{
		get { return se_attackAreaRange.Get (); }
		private set { se_attackAreaRange.Set (value); }
	}

    /// <summary>
    /// Unlike every other stat, this setter is public, so outside code can change the value after
    /// construction.
    /// </summary>
    public float specialAttackAreaRange
    {
        get { return se_specialAttackAreaRange.Get(); }
        set { se_specialAttackAreaRange.Set(value); }
    }

	public int attackMaxCnt
	{
		get { return se_attackMaxCnt.Get(); }
		private set { se_attackMaxCnt.Set(value); }
	}
	
	public float attackChargeTime
	{
		get { return se_attackChargeTime.Get(); }
		private set { se_attackChargeTime.Set(value); }
	}



	public float TaticHitPointRate
	{
		get { return se_taticHitPointRate.Get (); }
		private set { se_taticHitPointRate.Set (value); }
	}
	
	public float TaticAttackRate
	{
		get { return se_taticAttackRate.Get (); }
		private set { se_taticAttackRate.Set (value); }
	}
	
	public float TaticEnergyChargeRate
	{
		get { return se_taticEnergyChargeRate.Get (); }
		private set { se_taticEnergyChargeRate.Set (value); }
	}
	
	public float TaticMaxEnergyRate
	{
		get { return se_taticMaxEnergyRate.Get (); }
		private set { se_taticMaxEnergyRate.Set (value); }
	}
	
	public float TaticGatherGoldRate
	{
		get { return se_taticGatherGoldRate.Get (); }
		private set { se_taticGatherGoldRate.Set (value); }
	}
	
	public float TaticGatherExpRate
	{
		get { return se_taticGatherExpRate.Get (); }
		private set { se_taticGatherExpRate.Set (value); }
	}
	
	public float TaticLeaderShipRate
	{
		get { return se_taticLeaderShipRate.Get (); }
		private set { se_taticLeaderShipRate.Set (value); }
	}

	/// <summary>
	/// Adds a linear share of the rate to the base. With hitPoint 15000, TaticHitPointRate 5000 and
	/// an 11-entry price array, level 6 gives 15000 + 5000 * 5 / 10 = 17500. The rate is a float,
	/// so the division is not integer division.
	/// </summary>
	public int GetHitPointForLevel(int level)
	{
		return Mathf.RoundToInt(this.hitPoint + TaticHitPointRate * (level - 1) / (TaticHitPointPrice.Length - 1));
	}
	
	/// <summary>
	/// Applies the same linear rule, then rounds to the nearest multiple of ten. With maxEnergy
	/// 400, rate 130 and 11 prices, level 2 gives 413, which divided by 10 is 41.3, rounded to 41
	/// and multiplied back to 410.
	/// </summary>
	public int GetMaxEnergyForLevel(int level)
	{
		return Mathf.RoundToInt((this.maxEnergy + TaticMaxEnergyRate * (level - 1) / (TaticMaxEnergyPrice.Length - 1)) / 10) * 10;
	}
	
	/// <summary>
	/// Linear rule on chargeEnergyForTick with the result rounded to an int: base 40, rate 10 and
	/// 11 prices give 41 at level 2.
	/// </summary>
	public int GetChargeEnergyForTickForLevel(int level)
	{
		return Mathf.RoundToInt(this.chargeEnergyForTick + TaticEnergyChargeRate * (level - 1) / (TaticEnergyChargePrice.Length - 1));
	}
	
	/// <summary>
	/// Multiplicative: the rate is a fraction of the base attack. With attack 100, rate 0.5 and 11
	/// prices, level 3 gives 100 + 100 * (0.5 * 2 / 10) = 110.
	/// </summary>
	public int GetAttackForLevel(int level)
	{
		return Mathf.RoundToInt(this.attack + this.attack * (TaticAttackRate * (level - 1) / (TaticAttackPrice.Length - 1)));
	}

    /// <summary>
    /// Uses the attack rate and the attack price array, so special attack grows by the same
    /// fraction as attack. With the numbers above, specialAttack 300 becomes 330 at level 3.
    /// </summary>
    public int GetSpecialAttackForLevel(int level)
    {
        return Mathf.RoundToInt(this.specialAttack + this.specialAttack * (TaticAttackRate * (level - 1) / (TaticAttackPrice.Length - 1)));
    }

	/// <summary>
	/// Lowers a unit's energy cost by a share of the leadership rate. With spend 50, rate 0.2 and
	/// 11 prices, level 6 gives 50 * (1 - 0.2 * 5 / 10) = 45. The level term is cast to float
	/// before dividing, and FloorToInt on the already rounded value leaves it unchanged.
	/// </summary>
	public int GetCalcUnitSpendEnergyForLeadershipLv(int leaderShipLv, int spendUnitEnergy)
	{
		return Mathf.FloorToInt(Mathf.RoundToInt(spendUnitEnergy * (1f - TaticLeaderShipRate * ((float)(leaderShipLv - 1) / (float)(TaticLeaderShipPrice.Length - 1)))));
	}
	
	/// <summary>
	/// Scales clear gold up and floors the result. With 1000 gold, rate 0.5 and 5 prices, level 3
	/// gives 1000 * (1 + 0.5 * 2 / 4) = 1250. Level 1 returns the gold unchanged.
	/// </summary>
	public int GetCalcStageClearGoldFor(int gatherGoldLv, int stageClearGold)
	{
		return Mathf.FloorToInt(stageClearGold * (1f + TaticGatherGoldRate * (gatherGoldLv - 1) / (TaticGatherGoldPrice.Length - 1)));
	}
	
	/// <summary>
	/// Same rule for experience: 200 exp, rate 0.5 and 5 prices give 200 * (1 + 0.5 * 1 / 4) = 225
	/// at level 2.
	/// </summary>
	public int GetCalcStageClearExpFor(int lv, int exp)
	{
		return Mathf.FloorToInt(exp * (1f + TaticGatherExpRate * (lv - 1) / (TaticGatherExpPrice.Length - 1)));
	}
}

public class CommanderTable : CSVParser
{ 
    /// <summary>
    /// Stays null until an entry or row is read. No loader clears it, so a load that reads nothing
    /// keeps the previous commander.
    /// </summary>
    static CommanderData s_baseCommanderData;
	static Dictionary<string, int> s_keyMgr;
	static Dictionary<string, int> s_constMgr;
	
	/// <summary>
	/// Keys InitTable looks up, in this order. "class" and "id" have no case in the switch, so they
	/// are checked and then ignored.
	/// </summary>
	static string[] keyNames = new string[] {
		"class",
		"id",
		"attack",
		"attackAreaRange",
		"attackChargeTime",
		"attackMaxCount",
		"chargeEnergyForTick",
		"hitPoint",
		"maxEnergy",
        "spacialAttack",
        "spacialAttackAreaRange",
        "tacticAttackPrice",
		"tacticAttackRate",
		"tacticEnergyChargePrice",
		"tacticEnergyChargeRate",
		"tacticGatherExpPrice",
		"tacticGatherExpRate",
		"tacticGatherGoldPrice",
		"tacticGatherGoldRate",
		"tacticHpPrice",
		"tacticHpRate",
		"tacticLeadershipPrice",
		"tacticLeadershipRate",
		"tacticMaxEnergyPrice",
		"tacticMaxEnergyRate",
    };

	/// <summary>
	/// Returns the commander from the most recent InitTable entry or accepted Parse row, or null if
	/// there has been none.
	/// </summary>
	public static CommanderData baseCommanderData
	{
        get { return s_baseCommanderData; } 
	}

	public static void LoadTable()
	{
		CommanderTable csv = new CommanderTable();
		csv.LoadFile(string.Format("Table/CommanderTable"));
	}

	public static void LoadTable(string text)
	{
		CommanderTable csv = new CommanderTable();
		csv.LoadText(text);
	}  

	public static void InitTable(List<JSONObject> datas)
	{
		foreach(JSONObject json in datas)
		{
		    // Defaults are re-declared inside the loop, so values never carry over from one object
		    // to the next.
		    int hitPoint = 15000;      
	        float maxEnergy = 400f;
		    float chargeEnergyForTick = 40f;
		    int attack = 100;
		    float attackAreaRange = 0f;
		    int specialAttack = 300;
		    float specialAttackAreaRange = 2f;
		    int attackMaxCnt = 6;
		    float attackChargeTime = 20f;
		
		    // A tactic that is absent keeps rate 0 and a null price array.
		    float taticHitPointRate = 0f;
		    int[] taticHitPointPrice = null;
		    float taticAttackRate = 0f;
		    int[] taticAttackPrice = null;
		    float taticEnergyChargeRate = 0f;
		    int[] taticEnergyChargePrice = null;
		    float taticMaxEnergyRate = 0f;
		    int[] taticMaxEnergyPrice = null;
		    float taticGatherGoldRate = 0f;
		    int[] taticGatherGoldPrice = null;
		    float taticGatherExpRate = 0f;
		    int[] taticGatherExpPrice = null;
		    float taticLeaderShipRate = 0f;
		    int[] taticLeaderShipPrice = null;
		
		
		    // Walks the fixed key list rather than the object's own keys, so a key outside
		    // keyNames is never read.
		    foreach (string key in keyNames)
		    {
			    if(json.Get(key) == null) continue;
			
			    switch(key)
			    {
			    case "hitPoint":
				    hitPoint = json.GetInt(key);
				    break;
			    case "maxEnergy":
				    maxEnergy = json.GetFloat(key);
				    break;
			    case "chargeEnergyForTick":
                    chargeEnergyForTick = json.GetFloat(key);
				    break;
			    case "attack":
				    attack = json.GetInt(key);
				    break;
			    case "attackAreaRange":
				    // Range values are stored at one tenth of the table value: 25 becomes 2.5.
				    attackAreaRange = json.GetFloat(key) / 10;
				    break;
			    case "spacialAttack":
				    specialAttack = json.GetInt(key);
				    break;
			    case "spacialAttackAreaRange":
				    // A supplied value is divided by ten, while the default 2 is used as is, so a
				    // table value of 20 gives the same 2.
				    specialAttackAreaRange = json.GetFloat(key) / 10;
				    break;
			    case "attackMaxCount":
				    attackMaxCnt = json.GetInt(key);
				    break;
			    case "attackChargeTime":
				    attackChargeTime = json.GetFloat(key);
				    break;
			
			    case "tacticHpRate":
				    taticHitPointRate = json.GetFloat(key);
				    break;
			    case "tacticHpPrice":
				    // An empty string leaves the array null. Otherwise "100/200/300" becomes {100,
				    // 200, 300}. A non-integer piece makes int.Parse throw, ending InitTable
				    // before this object's commander is stored.
				    if(json.GetString(key) != string.Empty)
					{
						string[] taticHitPointPrice_temp = json.GetString(key).Split('/');
						if (taticHitPointPrice_temp != null)
						{
							taticHitPointPrice = new int[taticHitPointPrice_temp.Length];
							for (int i = 0; i < taticHitPointPrice.Length; ++i)
							{
								taticHitPointPrice[i] = int.Parse(taticHitPointPrice_temp[i]);
							}
						}
					}
				    break;
			    case "tacticAttackRate":
				    taticAttackRate = json.GetFloat(key);
				    break;
			    case "tacticAttackPrice":
				    // Same slash-list parsing as tacticHpPrice; the other price keys below follow
				    // it too.
				    if(json.GetString(key) != string.Empty)
					{
						string[] taticAttackPrice_temp = json.GetString(key).Split('/');
						if (taticAttackPrice_temp != null)
						{
							taticAttackPrice = new int[taticAttackPrice_temp.Length];
							for (int i = 0; i < taticAttackPrice.Length; ++i)
							{
								taticAttackPrice[i] = int.Parse(taticAttackPrice_temp[i]);
							}
						}
					}
				    break;
			    case "tacticEnergyChargeRate":
				    taticEnergyChargeRate = json.GetFloat(key);
				    break;
			    case "tacticEnergyChargePrice":
				    if(json.GetString(key) != string.Empty)
					{
						string[] taticEnergyChargePrice_temp = json.GetString(key).Split('/');
						if (taticEnergyChargePrice_temp != null)
						{
							taticEnergyChargePrice = new int[taticEnergyChargePrice_temp.Length];
							for (int i = 0; i < taticEnergyChargePrice.Length; ++i)
							{
								taticEnergyChargePrice[i] = int.Parse(taticEnergyChargePrice_temp[i]);
							}
						}
					}
				    break;
			    case "tacticMaxEnergyRate":
				    taticMaxEnergyRate = json.GetFloat(key);
				    break;
			    case "tacticMaxEnergyPrice":
				    if(json.GetString(key) != string.Empty)
					{
						string[] taticMaxEnergyPrice_temp = json.GetString(key).Split('/');
						if (taticMaxEnergyPrice_temp != null)
						{
							taticMaxEnergyPrice = new int[taticMaxEnergyPrice_temp.Length];
							for (int i = 0; i < taticMaxEnergyPrice.Length; ++i)
							{
								taticMaxEnergyPrice[i] = int.Parse(taticMaxEnergyPrice_temp[i]);
							}
						}
					}
				    break;
			    case "tacticGatherGoldRate":
				    taticGatherGoldRate = json.GetFloat(key);
				    break;
			    case "tacticGatherGoldPrice":
				    if(json.GetString(key) != string.Empty)
					{
						string[] taticGatherGoldPrice_temp = json.GetString(key).Split('/');
						if (taticGatherGoldPrice_temp != null)
						{
							taticGatherGoldPrice = new int[taticGatherGoldPrice_temp.Length];
							for (int i = 0; i < taticGatherGoldPrice.Length; ++i)
							{
								taticGatherGoldPrice[i] = int.Parse(taticGatherGoldPrice_temp[i]);
							}
						}
					}
				    break;
			    case "tacticGatherExpRate":
				    taticGatherExpRate = json.GetFloat(key);
				    break;
			    case "tacticGatherExpPrice":
				    if(json.GetString(key) != string.Empty)
					{
						string[] taticGatherExpPrice_temp = json.GetString(key).Split('/');
						if (taticGatherExpPrice_temp != null)
						{
							taticGatherExpPrice = new int[taticGatherExpPrice_temp.Length];
							for (int i = 0; i < taticGatherExpPrice.Length; ++i)
							{
								taticGatherExpPrice[i] = int.Parse(taticGatherExpPrice_temp[i]);
							}
						}
					}
				    break;
			    case "tacticLeadershipRate":
				    taticLeaderShipRate = json.GetFloat(key);
				    break;
			    case "tacticLeadershipPrice":
				    if(json.GetString(key) != string.Empty)
					{
						string[] taticLeaderShipPrice_temp = json.GetString(key).Split('/');
						if (taticLeaderShipPrice_temp != null)
						{
							taticLeaderShipPrice = new int[taticLeaderShipPrice_temp.Length];
							for (int i = 0; i < taticLeaderShipPrice.Length; ++i)
							{
								taticLeaderShipPrice[i] = int.Parse(taticLeaderShipPrice_temp[i]);
							}
						}
					}
				    break;
        		}
            }

            // Built once per object and written over the previous one, so with several objects
            // only the last survives.
            s_baseCommanderData = new CommanderData(hitPoint, maxEnergy, chargeEnergyForTick, attack, attackAreaRange,
                                                specialAttack, specialAttackAreaRange, attackMaxCnt, attackChargeTime,
                                                taticHitPointRate, taticHitPointPrice, taticAttackRate, taticAttackPrice,
                                                taticEnergyChargeRate, taticEnergyChargePrice, taticMaxEnergyRate, taticMaxEnergyPrice,
                                                taticGatherGoldRate, taticGatherGoldPrice, taticGatherExpRate, taticGatherExpPrice,
                                                taticLeaderShipRate, taticLeaderShipPrice);
		}
	}

	public override void Parse(string[] inputData)
	{
		// A row shorter than the header is ignored and leaves the current commander in place.
		if(inputData.Length < _Header.Length)
		{
			return;
		}

		// Same defaults as the JSON path, including the unscaled 2.0 for specialAttackAreaRange.
		int hitPoint = 15000;
		float maxEnergy = 400f;
		float chargeEnergyForTick = 40f;
		int attack = 100;
		float attackAreaRange = 0f;
		int specialAttack = 300;
		float specialAttackAreaRange = 2.0f;
		int attackMaxCnt = 6;
		float attackChargeTime = 20f;
		
		float taticHitPointRate = 0f;
		int[] taticHitPointPrice = null;
		float taticAttackRate = 0f;
		int[] taticAttackPrice = null;
		float taticEnergyChargeRate = 0f;
		int[] taticEnergyChargePrice = null;
		float taticMaxEnergyRate = 0f;
		int[] taticMaxEnergyPrice = null;
		float taticGatherGoldRate = 0f;
		int[] taticGatherGoldPrice = null;
		float taticGatherExpRate = 0f;
		int[] taticGatherExpPrice = null;
		float taticLeaderShipRate = 0f;
		int[] taticLeaderShipPrice = null;

		
		for (int i = 0; i < _Header.Length; i++)
		{
			// Null or empty cells are skipped so the default survives. An empty price cell
			// therefore leaves its array null instead of reaching int.Parse.
			if(inputData[i] != null && inputData[i] != string.Empty)
			{
				// CSV header names differ from the JSON keys (capitalised, and Tatic instead of
				// tactic). Columns are found by name, so their order in the file does not matter.
				switch(_Header[i])
				{
				case "HitPoint":
					hitPoint = int.Parse(inputData[i]);
					break;
				case "MaxEnergy":
					maxEnergy = float.Parse(inputData[i]);
					break;
				case "ChargeEnergyForTick":
					chargeEnergyForTick = float.Parse(inputData[i]);
					break;
				case "Attack":
					attack = int.Parse(inputData[i]);
					break;
				case "AttackAreaRange":
					// Scaled by one tenth as in the JSON path: 15 becomes 1.5.
					attackAreaRange = float.Parse(inputData[i]) / 10;
					break;
				case "SpacialAttack":
					specialAttack = int.Parse(inputData[i]);
					break;
				case "SpacialAttackAreaRange":
					specialAttackAreaRange = float.Parse(inputData[i]) / 10;
					break;
				case "AttackMaxCount":
					attackMaxCnt = int.Parse(inputData[i]);
					break;
				case "AttackChargeTime":
					attackChargeTime = float.Parse(inputData[i]);
					break;

				case "TaticHpRate":
					taticHitPointRate = float.Parse(inputData[i]);
					break;
				case "TaticHpPrice":
					// Slash-separated integers: "10/20/30" gives {10, 20, 30}. A non-integer piece
					// throws FormatException out of Parse before the commander is replaced.
					string[] taticHitPointPrice_temp = inputData[i].Split('/');
					if (taticHitPointPrice_temp != null)
					{
						taticHitPointPrice = new int[taticHitPointPrice_temp.Length];
						for (int k = 0; k < taticHitPointPrice.Length; ++k)
						{
							taticHitPointPrice[k] = int.Parse(taticHitPointPrice_temp[k]);
						}
					}
					break;
				case "TaticAttackRate":
					taticAttackRate = float.Parse(inputData[i]);
					break;
				case "TaticAttackPrice":
					string[] taticAttackPrice_temp = inputData[i].Split('/');
					if (taticAttackPrice_temp != null)
					{
						taticAttackPrice = new int[taticAttackPrice_temp.Length];
						for (int k = 0; k < taticAttackPrice.Length; ++k)
						{
							taticAttackPrice[k] = int.Parse(taticAttackPrice_temp[k]);
						}
					}
					break;
				case "TaticEnergyChargeRate":
					taticEnergyChargeRate = float.Parse(inputData[i]);
					break;
				case "TaticEnergyChargePrice":
					string[] taticEnergyChargePrice_temp = inputData[i].Split('/');
					if (taticEnergyChargePrice_temp != null)
					{
						taticEnergyChargePrice = new int[taticEnergyChargePrice_temp.Length];
						for (int k = 0; k < taticEnergyChargePrice.Length; ++k)
						{
							taticEnergyChargePrice[k] = int.Parse(taticEnergyChargePrice_temp[k]);
						}
					}
					break;
				case "TaticMaxEnergyRate":
					taticMaxEnergyRate = float.Parse(inputData[i]);
					break;
				case "TaticMaxEnergyPrice":
					string[] taticMaxEnergyPrice_temp = inputData[i].Split('/');
					if (taticMaxEnergyPrice_temp != null)
					{
						taticMaxEnergyPrice = new int[taticMaxEnergyPrice_temp.Length];
						for (int k = 0; k < taticMaxEnergyPrice.Length; ++k)
						{
							taticMaxEnergyPrice[k] = int.Parse(taticMaxEnergyPrice_temp[k]);
						}
					}
					break;
				case "TaticGatherGoldRate":
					taticGatherGoldRate = float.Parse(inputData[i]);
					break;
				case "TaticGatherGoldPrice":
					string[] taticGatherGoldPrice_temp = inputData[i].Split('/');
					if (taticGatherGoldPrice_temp != null)
					{
						taticGatherGoldPrice = new int[taticGatherGoldPrice_temp.Length];
						for (int k = 0; k < taticGatherGoldPrice.Length; ++k)
						{
							taticGatherGoldPrice[k] = int.Parse(taticGatherGoldPrice_temp[k]);
						}
					}
					break;
				case "TaticGatherExpRate":
					taticGatherExpRate = float.Parse(inputData[i]);
					break;
				case "TaticGatherExpPrice":
					string[] taticGatherExpPrice_temp = inputData[i].Split('/');
					if (taticGatherExpPrice_temp != null)
					{
						taticGatherExpPrice = new int[taticGatherExpPrice_temp.Length];
						for (int k = 0; k < taticGatherExpPrice.Length; ++k)
						{
							taticGatherExpPrice[k] = int.Parse(taticGatherExpPrice_temp[k]);
						}
					}
					break;
				case "TaticLeadershipRate":
					taticLeaderShipRate = float.Parse(inputData[i]);
					break;
				case "TaticLeadershipPrice":
					string[] taticLeaderShipPrice_temp = inputData[i].Split('/');
					if (taticLeaderShipPrice_temp != null)
					{
						taticLeaderShipPrice = new int[taticLeaderShipPrice_temp.Length];
						for (int k = 0; k < taticLeaderShipPrice.Length; ++k)
						{
							taticLeaderShipPrice[k] = int.Parse(taticLeaderShipPrice_temp[k]);
						}
					}
					break;
					
				}
			}
		}

        // Each row long enough to pass the header check replaces the single static commander.
        s_baseCommanderData = new CommanderData(hitPoint, maxEnergy, chargeEnergyForTick, attack, attackAreaRange,
                                            specialAttack, specialAttackAreaRange, attackMaxCnt, attackChargeTime,
                                            taticHitPointRate, taticHitPointPrice, taticAttackRate, taticAttackPrice,
                                            taticEnergyChargeRate, taticEnergyChargePrice, taticMaxEnergyRate, taticMaxEnergyPrice,
                                            taticGatherGoldRate, taticGatherGoldPrice, taticGatherExpRate, taticGatherExpPrice,
                                            taticLeaderShipRate, taticLeaderShipPrice);
	}
	
	/// <summary>
	/// Accepts any key that is neither null nor empty.
	/// </summary>
	public override bool VarifyKey(string keyValue)
	{
		return keyValue != null && keyValue != string.Empty;
	}
}
