/*
 * Builds a static list of CollectData entries from JSON objects, from CSV text, or from the
 * resource path handed to the CSVParser base. InitTable walks the keyNames array for each JSON
 * object, falls back to defaults for keys the object lacks, and appends one CollectData per
 * object. The CSV side reads one row at a time by matching header names. Every loader clears
 * itemDataList first, so a later load replaces the earlier content instead of adding to it.
 */
using UnityEngine;
using System.Collections.Generic;

public class CollectTable : CSVParser  //수집 물품 테이블
{
    static Dictionary<string, int> s_keyMgr;
	static Dictionary<string, int> s_constMgr;

    /// <summary>
    /// Shared by all load calls; itemDataList hands out this same list, so callers see it emptied
    /// and refilled by each later load.
    /// </summary>
    static List<CollectData> s_itemDataList = new List<CollectData>();
    public static List<CollectData> itemDataList
    {
        get { return s_itemDataList; }
    }

	/// <summary>
	/// Only these keys are looked up in InitTable. A JSON key not listed here is never read, and a
	/// listed key the object lacks keeps its default.
	/// </summary>
	static string[] keyNames = new string[] { 
		"class",
		"id",
		"color",
		"description",
		"descriptionEng",
        "units",
        "rewardType",
        "rewardValue",
    };

	public static void LoadTable()
	{
        s_itemDataList.Clear();
        CollectTable csv = new CollectTable();
		csv.LoadFile(string.Format("Table/CollectTable"));
	}

	public static void LoadTable(string text)
	{
        s_itemDataList.Clear();
        CollectTable csv = new CollectTable();
        csv.LoadText(text);
	}

	public static void InitTable(List<JSONObject> datas)
	{
        s_itemDataList.Clear();
        foreach (JSONObject json in datas)
        {
		    int id = -1;
		    // Indexed by LangPack.LangType cast to int; unfilled languages stay null.
		    string[] descript = new string[(int)LangPack.LangType.OutOfIndex];
            // Defaults for keys the object lacks: no units (null), reward 10, reward type 1.
            int[] units = null;
            int reward = 10;
            int rewardType = 1;
		
		    foreach (string key in keyNames)
		    {
			    if(json.Get(key) == null) continue;
			
			    switch(key)
			    {
			    case "id":
				    id = json.GetInt(key);
				    break;
			    case "description":
                    LangPack.LangType lt = LangPack.LangType.KOR;
                    descript[(int)lt] = json.GetString(key);
                    // The source text carries "[.]" where a comma belongs, and each marker is
                    // turned back into a comma.
                    descript[(int)lt] = descript[(int)lt].Replace("[.]", ",");
				    break;
                case "descriptionEng":
                case "descriptionSpa":
                case "descriptionCha":
                    // "description" is eleven characters long, so "descriptionEng" yields "Eng".
                    // That is upper-cased to "ENG" and handed to Util.Parse for the LangType slot
                    // in descript.
                    LangPack.LangType lang = Util.Parse<LangPack.LangType>(key.Substring(11, 3).ToUpper());
                    descript[(int)lang] = json.GetString(key);
					descript[(int)lang] = descript[(int)lang].Replace("[.]", ",");
					break;
                case "units":
                    if (json.GetString(key) != string.Empty)
                    {
                        // Slash-separated integers: "3/5/7" becomes {3, 5, 7}. A piece that is not
                        // an integer makes int.Parse throw FormatException, which ends InitTable
                        // and leaves only the entries added so far.
                        string[] units_temp = json.GetString(key).Split('/');
                        if (units_temp != null)
                        {
                            units = new int[units_temp.Length];
                            for (int i = 0; i < units.Length; ++i)
                            {
                                units[i] = int.Parse(units_temp[i]);
                            }
                        }
                    }
                    break;
                case "rewardValue":
                    reward = json.GetInt(key);
				    break;
                case "rewardType":
                    rewardType = json.GetInt(key);
				    break;
			    }	
			}
            // One entry is appended per JSON object, even when it has no id key (id stays -1). Ids
            // are not checked for duplicates.
            s_itemDataList.Add(new CollectData(id, descript, reward, rewardType, units));
		}    
	}
	
	public override void Parse(string[] inputData)
	{
		// A row with fewer cells than the header is skipped whole.
		if(inputData.Length < _Header.Length)
		{
			return;
		}
		
		int id = -1;
        string descript = string.Empty;
        string descript_ENG = string.Empty;
        int[] units = null;
        int reward = 10;
        int rewardType = 1;
        // Columns are matched by header name, so their order in the file does not matter, and
        // unknown headers are ignored.
        for (int i = 0; i < _Header.Length; i++)
		{
			switch(_Header[i])
			{
			case "GroupID":
				id = int.Parse(inputData[i]);
				break;
			case "Desc":
				descript = inputData[i];
				break;
			case "Desc_ENG":
				descript_ENG = inputData[i];
				break;
			case "UnitList":
				// As in the JSON path, an empty UnitList cell leaves units null.
				string[] units_temp = inputData[i].Split('/');
				if (units_temp != null && inputData[i] != string.Empty)
				{
					units = new int[units_temp.Length];
					for (int k = 0; k < units.Length; ++k)
					{
						units[k] = int.Parse(units_temp[k]);
					}
				}
				break;
            case "Reward":
                reward = int.Parse(inputData[i]);
                break;
			}
		}
	}
	
	/// <summary>
	/// A key is accepted when it is neither null nor empty.
	/// </summary>
	public override bool VarifyKey(string keyValue)
	{
		return keyValue != null && keyValue != string.Empty;
	}
}
