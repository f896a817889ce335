/*
 * Keeps item definitions in a static dictionary keyed by item id and builds them from JSON objects
 * or from CSV text. InitTable reads each object's listed keys into locals with defaults and builds
 * an ItemData from them; the ItemData constructor turns an "R/G/B" string into a Color. The item
 * is added only if its id is not already present. ItemData keeps per-language descriptions in an
 * array and returns the one for the current LangPack.langType.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemData
{
    SGuard.CSecureVar<int> se_itemID = new SGuard.CSecureVar<int>();
    SGuard.CSecureVar<int> se_price = new SGuard.CSecureVar<int>();
    SGuard.CSecureVar<float> se_value = new SGuard.CSecureVar<float>();
    SGuard.CSecureVar<float> se_value2 = new SGuard.CSecureVar<float>();

    public ItemData(int itemID, string name, string[] decript, string itemIcon, int price, string color, float value, float value2)
    {
        this.itemID = itemID;
        this.name = name;
        // Keeps the array that was passed in, one slot per LangPack.LangType.
        m_desc = decript;
        this.itemIcon = itemIcon;
        this.itemID = itemID;
        this.price = price;
        this.value = value;
        this.value2 = value2;

        // Colour channels are 0–255 values split by '/': "255/0/51" gives (1, 0, 0.2, 1). Missing
        // channels stay 0, parts beyond the third are ignored, alpha is always 1, and a
        // non-numeric part throws FormatException.
        string[] c = color.Split('/');
        float[] rgb = new float[3]; ;
        for (int i = 0; i < c.Length && i < rgb.Length; ++i)
        {
            rgb[i] = float.Parse(c[i]) / 255f;
        }
        this.itemColor = new Color(rgb[0], rgb[1], rgb[2], 1f);
    }

    public int itemID
    {
        get { return se_itemID.Get(); }
        private set { se_itemID.Set(value); }
    }

    public string name { get; private set; }
    public string[] m_desc;
    /// <summary>
    /// Looks up the current language on every read; a language the table never filled returns null.
    /// </summary>
    public string descript { get { return m_desc[(int)LangPack.langType]; } }
    public string itemIcon { get; private set; }
    public Color itemColor { get; private set; }

    public int price
    {
        get { return se_price.Get(); }
        private set { se_price.Set(value); }
    }

    public float value
    {
        get { return se_value.Get(); }
        private set { se_value.Set(value); }
    }

    public float value2
    {
        get { return se_value2.Get(); }
        private set { se_value2.Set(value); }
    }
}

public class ItemTable : CSVParser
{ 
	static Dictionary<string, int> s_keyMgr;
	static Dictionary<string, int> s_constMgr;
	
	/// <summary>
	/// Cleared by every loader before reading, so a reload replaces all items.
	/// </summary>
	static Dictionary<int, ItemData> s_itemDataList = new Dictionary<int, ItemData>();
	public static Dictionary<int, ItemData> itemDataList
	{
		get { return s_itemDataList; } 
	}

    static string[] keyNames = new string[] { 
		"class",
		"id",
		"color",
		"description",
		"descriptionEng",
		"descriptionCha",
		"descriptionSpa",
		"icon",
		"name",
		"price",
		"value",
		"value2",
    };
	
	public static void LoadTable()
	{
        s_itemDataList.Clear();
        ItemTable csv = new ItemTable();
		csv.LoadFile(string.Format("Table/ItemTable"));
	}
	
	public static void LoadTable(string text)
	{
        s_itemDataList.Clear();
        ItemTable csv = new ItemTable();
        csv.LoadText(text);
	}
	
	public static void InitTable(List<JSONObject> datas)
	{
        s_itemDataList.Clear();
		foreach(JSONObject json in datas)
		{
			int id = -1;
            string name = string.Empty;
			string[] descript = new string[(int)LangPack.LangType.OutOfIndex];
			string itemIcon = string.Empty;
			int price = 0;
			// Colour used when the object has no color key; it parses to black.
			string color = "00/00/00";
			float value = 0f;
			float value2 = 0f;

			foreach (string key in keyNames)
			{
				if(json.Get(key) == null) continue;
				
				switch(key)
				{
				case "id":
					id = json.GetInt(key);
					break;
				case "name":
					name = json.GetString(key);
					break;
				case "description":
                    LangPack.LangType lt = LangPack.LangType.KOR;
                    descript[(int)lt] = json.GetString(key);
                    // The text uses "[.]" where a comma belongs, and it is turned back into a
                    // comma.
                    descript[(int)lt] = descript[(int)lt].Replace("[.]", ",");
                    break;
                case "descriptionEng":
                case "descriptionSpa":
                case "descriptionCha":
                    // Substring(11, 3) skips "description", so "descriptionCha" gives "CHA" for
                    // Util.Parse.
                    LangPack.LangType lang = Util.Parse<LangPack.LangType>(key.Substring(11, 3).ToUpper());
                    descript[(int)lang] = json.GetString(key);
					descript[(int)lang] = descript[(int)lang].Replace("[.]", ",");
					break;
				case "icon":
					itemIcon = json.GetString(key);
					break;
				case "price":
                    price = json.GetInt(key);
					break;
				case "color":
                    color = json.GetString(key);
					break;
                case "value":
                    value = json.GetFloat(key);
					break;
                case "value2":
                    value2 = json.GetFloat(key);
					break;
				}	
			}

             // The first object with a given id wins and later duplicates are dropped. Objects
             // without an id all share key -1, so only the first of them is kept.
             if(!s_itemDataList.ContainsKey(id))
            {
                s_itemDataList.Add(id, new ItemData(id, name, descript, itemIcon, price, color, value, value2));
            }
		}
	}
	
	public override void Parse(string[] inputData)
	{
		// Rows with fewer cells than the header are skipped.
		if(inputData.Length < _Header.Length)
		{
			return;
		}
		
		int id = -1;
        string name = string.Empty;
        string descript = string.Empty;
        string descript_ENG = string.Empty;
        string itemIcon = string.Empty;
		int price = 0;
		string color = "00/00/00";
		float value = 0f;
		float value2 = 0f;

        // Columns are matched by header name. ItemID, Price, Value and Value2 go through int.Parse
        // or float.Parse with no empty check, so an empty cell in those columns throws
        // FormatException.
        for (int i = 0; i < _Header.Length; i++)
		{
			switch(_Header[i])
			{
			case "ItemID":
				id = int.Parse(inputData[i]);
				break;
            case "Name":
                name = inputData[i];
				break;
			case "Decript":
                descript = inputData[i];
				break;
			case "Decript_ENG":
                descript_ENG = inputData[i];
				break;
            case "ItemIcon":
                itemIcon = inputData[i];
				break;
            case "Price":
                price = int.Parse(inputData[i]);
				break;
			case "Color":
                color = inputData[i];
				break;
            case "Value":
                value = float.Parse(inputData[i]);
				break;
            case "Value2":
                value2 = float.Parse(inputData[i]);
				break;
			}
		}
	}
	
	/// <summary>
	/// Accepts any key that is neither null nor empty.
	/// </summary>
	public override bool VarifyKey(string keyValue)
	{
		return keyValue != null && keyValue != string.Empty;
	}
}
