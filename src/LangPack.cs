/*
 * Loads a localized string table from CSV text and serves lookups for the language stored in
 * player preferences. LoadTable clears the shared dictionary, loads fonts on the first run, and
 * reads the file through LoadFile, which hands each row to ParseData. Row zero becomes the header,
 * and each later row goes to Parse, which keeps the Key column and the column named for the
 * current language. Get and the dictionary getter load on first use, while ChangeLangType and
 * ReloadLang reload and then broadcast OnChangeLang so UI text can refresh.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;

public static class LangPack
{

	/// <summary>
	/// Both enums are cast from the same stored integer, so their members must stay in matching
	/// order: 0 is es and SPA, 3 is zh_CN and CHA.
	/// </summary>
	public enum LangCode
	{
		es,
		en,
		ko,
		zh_CN,
	}

	public enum LangType
	{
		SPA,
		ENG,
		KOR,
		CHA,
		OutOfIndex,
	}
	private static TextReader _reader;
	private static string[] _Header = null;
	/// <summary>
	/// Maps language type names, plus a Title entry, to font resource names; LoadFont turns each
	/// one that loads into a Font in mFonts under the same key.
	/// </summary>
	private static Dictionary<string, string> _fontNames = new Dictionary<string, string>() {
		{"SPA", "BebasNeue"},
		{"ENG", "BebasNeue"},
		{"KOR", "BM-HANNA"},
		{"CHA", "BebasNeue"},
		{"Title", "American Captain"},
	};

	private static Dictionary<string, Font> mFonts = new Dictionary<string, Font>();

	public static bool isLoadTable = false;

	public static LangType langType {
		get {
			return (LangType)PlayerPrefsManager.GetLang();
		}
	}

	public static LangCode langCode{
		get{
			return (LangCode)PlayerPrefsManager.GetLang();
		}
	}

	public static Dictionary<string, Font> fonts
	{
		get
		{
			return mFonts;
		}
	}

	public static void LoadFile(string path)
	{
		// A cached copy of the CSV takes precedence; the Resources asset at path is read only when
		// that file is absent.
		string filePath = Application.temporaryCachePath + "/Assets/lang.csv";

		if (!File.Exists(filePath))
		{
			TextAsset textAssets = Resources.Load(path, typeof(TextAsset)) as TextAsset;

			if (textAssets != null)
			{
				_reader = new StringReader(textAssets.text);
			}

			if (_reader == null)
			{
				Debug.LogError("File not found or not readable");
			}
		}
		else
		{
			FileInfo file = new FileInfo(filePath);
			if (file != null && file.Exists)
			{
				_reader = file.OpenText();
			}
		}

		int lineCount = 0;
		string line = _reader.ReadLine();
		while (line != null)
		{
			// Fields are split on every comma, so a literal comma inside a cell is written as [.]
			// and restored below, e.g. Hi[.] there becomes Hi, there.
			string[] data = line.Split(',');
			if (data.Length == 0)
			{
				continue;
			}

			for(int i = 0; i < data.Length; i++)
			{
				data[i] = data[i].Replace("[.]", ",");
			}

			if(!ParseData(data, lineCount))
			{
			}

			line = _reader.ReadLine();
			lineCount++;
		}

		// The reader is disposed and cleared so the next load opens its source afresh.
		_reader.Dispose();
		_reader = null;
	}

	public static void ChangeLangType(LangType langType)
	{
		// The preference is written before LoadTable because LoadTable and Parse read the language
		// back from player preferences.
		PlayerPrefsManager.SetLangType((int)langType);

		LoadTable();
		UIRoot.Broadcast("OnChangeLang");
	}

	public static void ReloadLang()
	{
		LoadTable();
		UIRoot.Broadcast("OnChangeLang");
		// Each root's LangPackUI components are searched including inactive ones, and the inactive
		// ones get OnChangeLang called directly.
		for (int i = 0; i < UIRoot.list.Count; i++)
		{
			LangPackUI[] ui = UIRoot.list[i].transform.GetComponentsInChildren<LangPackUI>(true);
			for(int j = 0; j < ui.Length; j++)
			{
				if (ui[j].gameObject.activeSelf == false)
				{
					ui[j].OnChangeLang();
				}
			}
		}
	}

	public static bool ParseData(string[] inputData, int lineCount)
	{
		if(lineCount == 0) //Header
		{
			_Header = inputData;
			return true;
		}

		if (!VarifyKey(inputData[0]))
		{
			return false;
		}

		Parse(inputData);

		return true;
	}

	public static void LoadTable()
	{
		// mLanguage holds the type name, such as KOR, which GetFont later uses as its key.
		mLanguage = ((LangType)PlayerPrefsManager.GetLang()).ToString();
		LoadTable(mLanguage);
	}

	public static void LoadFont()
	{		
		mFonts.Clear();
		foreach (KeyValuePair<string, string> font in _fontNames) {

			Font tempFont = Resources.Load(font.Value,typeof(Font)) as Font;
			if (tempFont != null) {
				mFonts.Add(font.Key, tempFont);
			}
		}
	}

	static Dictionary<string, string> mDictionary = new Dictionary<string, string>();
	static string mLanguage = string.Empty;
	
	public static void LoadTable(string language)
	{
		// Fonts load only on the first table load, since isLoadTable turns true below and stays
		// true unless the dictionary setter receives null.
		if (!isLoadTable)
		{
			LoadFont();
		}
		mDictionary.Clear();
		LoadFile("Table/LangPack");
		_Header = null;

		isLoadTable = true;
		
	}

	public static void Parse(string[] inputData)
	{
		if (inputData.Length < _Header.Length)
		{
			return;
		}

		string key = string.Empty;
		string data = string.Empty;

		for(int i = 0; i < _Header.Length; i++)
		{
			// The language column is matched by the upper-cased enum name, e.g. KOR; a
			// two-character backslash-n in the cell becomes a real newline.
			if (_Header[i] == "Key")
			{
				key = inputData[i];
			}
			else if(_Header[i] == langType.ToString().ToUpper())
			{
				data = inputData[i];
				data = data.Replace("\\n", "\n");
			}
		}
		// When a key appears on several rows, the first row wins.
		if (!mDictionary.ContainsKey(key))
		{
			mDictionary.Add(key, data);
		}
	}

	public static bool VarifyKey(string keyValue)
	{
		if (keyValue == null || keyValue == string.Empty)
		{
			return false;
		}
		return true;
	}

	public static Dictionary<string, string> dictionary
	{
		get
		{
			if (!isLoadTable)
			{
				LoadTable();
			}
			return mDictionary;
		}
		set
		{
			// Assigning null empties the table and clears the loaded flag, so the next Get or
			// getter read reloads from file.
			isLoadTable = (value != null);
			mDictionary = value ?? new Dictionary<string, string>();
		}
	}

	public static string Get(string key)
	{
        if (!isLoadTable)
        {
            LoadTable();
        }

		string val;
		// Found values pass through Util.GetUTF16Encoding; unknown keys come back unchanged, so a
		// missing translation shows the key itself.
		if (mDictionary.TryGetValue(key, out val))
		{
			return Util.GetUTF16Encoding(val);
		}
		return key;
	}

	public static bool ContainsKey(string key)
	{
		// Unlike Get, this never triggers a load.
		return mDictionary.ContainsKey(key);
	}

	public static Font GetFont()
	{
		Font font = null;
		// Returns null when no font was loaded under the current language name.
		if (mFonts.TryGetValue(mLanguage, out font))
		{
			return font;
		}
		return font;	
	}
}
