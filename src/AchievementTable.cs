/*
 * Fills a shared static map from achievement type to AchievementData. The CSV route passes a file
 * path or raw text to the CSVParser base, and the Parse override turns one row into an entry. The
 * JSON route, InitTable, reads a list of objects directly. Every loader clears the map first, so a
 * load replaces earlier data instead of merging with it. In both routes goals and reward values
 * are slash-separated integer strings, and the first entry seen for a type wins.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class AchievementTable : CSVParser
{
	/// <summary>
	/// Shared by all callers and filled only by the loaders in this class.
	/// </summary>
	public static Dictionary<AchievementData.AchievementType, AchievementData> itemDataList
	{
		get
		{
			return s_itemDataList;
		}
	}
	
	public static void LoadTable()
	{
		s_itemDataList.Clear();
		
		AchievementTable table = new AchievementTable();
		table.LoadFile(string.Format("Table/AchievementTable"));
	}

	public static void LoadTable(string text)
	{
		s_itemDataList.Clear();
		
		AchievementTable table = new AchievementTable();
		table.LoadText(text);
	}

	public static void InitTable(List<JSONObject> datas)
	{
		s_itemDataList.Clear();

		// idx counts the objects read, so at most OutOfIndex (11) objects are handled and the rest
		// are ignored, even when earlier ones were duplicates.
		int idx = 0;
		foreach (JSONObject data in datas)
		{
			// Stays OutOfIndex when the object has no non-empty type field, so such an object is
			// stored under OutOfIndex.
			AchievementData.AchievementType _achievementType = AchievementData.AchievementType.OutOfIndex;

			if (idx >= (int)AchievementData.AchievementType.OutOfIndex)
			{
				break;
			}

			idx++;

			string _name = string.Empty;
			// One slot per language, and languages with no description key stay null.
			string[] _description = new string[(int)LangPack.LangType.OutOfIndex];
			int[] _achievementGoals = null;
			int[] _achievementRewards = null;
			// Five stone rewards are the default when rewardType is absent or empty. A supplied
			// list replaces them with however many pieces it has.
			TakeType[] _rewardTypes = new TakeType[5] {TakeType.stone, TakeType.stone, TakeType.stone, TakeType.stone, TakeType.stone};
			

			foreach (string key in keyNames)
			{
				// Keys missing from the object are skipped, so the defaults above stay in place.
				if (data.Get(key) == null) { continue; }

				switch (key)
				{
				case "type":
					if (data.GetString(key) != string.Empty)
					{
						_achievementType = Util.Parse<AchievementData.AchievementType>(data.GetString(key));
					}
					break;

				case "goal":
					if (data.GetString(key) != string.Empty)
					{
						// For example "10/50/100" becomes {10, 50, 100}. int.Parse throws on any
						// piece that is not a number, and the exception leaves InitTable with the
						// map only partly filled.
						string[] _values = data.GetString(key).Split('/');
						if (_values != null)
						{
							_achievementGoals = new int[_values.Length];
							
							for (int i = 0; i < _achievementGoals.Length; i++)
							{
								_achievementGoals[i] = int.Parse(_values[i]);
							}
						}
					}
					break;
					
				case "rewardVal":
					if (data.GetString(key) != string.Empty)
					{
						// Parsed exactly like goal.
						string[] _values = data.GetString(key).Split('/');
						if (_values != null)
						{
							_achievementRewards = new int[_values.Length];
							
							for (int i = 0; i < _achievementRewards.Length; i++)
							{
								_achievementRewards[i] = int.Parse(_values[i]);
							}
						}
					}
					break;

				case "rewardType":
					if (data.GetString(key) != string.Empty)
					{
						string[] _values = data.GetString(key).Split('/');
						if (_values != null)
						{
							_rewardTypes = new TakeType[_values.Length];
							
							for (int i = 0; i < _rewardTypes.Length; i++)
							{
								// Util.Parse converts each piece to a TakeType.
								_rewardTypes[i] = Util.Parse<TakeType>(_values[i]);
							}
						}
					}
					break;
					
				case "name":
					_name = data.GetString(key);
					break;
					
				case "description":
				{
					LangPack.LangType lang = LangPack.LangType.KOR;
					_description[(int)lang] = data.GetString(key);
					// Commas are written as "[.]" in the text and restored here, e.g. "A[.] B"
					// becomes "A, B".
					_description[(int)lang] = _description[(int)lang].Replace("[.]", ",");
				}
					break;
					
				case "descriptionEng":
				case "descriptionSpa":
				case "descriptionCha":
				{
					// "description" is 11 characters long, so characters 11 to 13 are the language
					// suffix. For example "descriptionEng" yields "ENG", which is then parsed as a
					// LangType.
					LangPack.LangType lang = Util.Parse<LangPack.LangType>(key.Substring(11, 3).ToUpper() );
					
					
					_description[(int)lang] = data.GetString(key);
					_description[(int)lang] = _description[(int)lang].Replace("[.]", ",");
				}
					break;
				}
			}

			// A duplicate type keeps the first object, and later ones are dropped without notice.
			if (!s_itemDataList.ContainsKey(_achievementType ) )
			{
				AchievementData achievementData = new AchievementData(_achievementType, _name, _description, _achievementGoals, _achievementRewards, _rewardTypes);
				s_itemDataList.Add(_achievementType, achievementData);
			}
		}
	}
	
	/// <summary>
	/// Adds one entry to s_itemDataList per row, keeping the first row for a duplicate type; rows
	/// shorter than the header are skipped.
	/// </summary>
	public override void Parse( string[] inputData )
	{
		if ( inputData.Length < _Header.Length )
		{
			return;
		}
		// Defaults for the row. A row whose header has no AchievementType column is stored under
		// OutOfIndex.
		AchievementData.AchievementType _achievementType = AchievementData.AchievementType.OutOfIndex;
		// No column sets reward types, so every entry loaded from CSV gets five stone rewards.
		TakeType[] _rewardTypes = new TakeType[5] {TakeType.stone, TakeType.stone, TakeType.stone, TakeType.stone, TakeType.stone};
		string _name = string.Empty;
		string _desc_default = string.Empty;
		string _desc_eng = string.Empty;
		int[] _achievementGoals = null;
		int[] _achievementRewards = null;
		
		// Cells are matched by header name, so column order does not matter and cells past the
		// header length are ignored.
		for( int i = 0; i < _Header.Length; i++ )
		{
			switch( _Header[i] )
			{
			case "AchievementType":
				_achievementType = Util.Parse<AchievementData.AchievementType>(inputData[i]);
				break;

			case "AchievementGoal":
			{
				// An empty cell is not skipped here: "".Split gives one empty piece and int.Parse
				// throws.
				string[] _values = inputData[i].Split('/');
				if (_values != null)
				{
					_achievementGoals = new int[_values.Length];
					
					for (int j = 0; j < _achievementGoals.Length; j++)
					{
						_achievementGoals[j] = int.Parse(_values[j]);
					}
				}
			}
				break;
				
			case "RewardVal":
			{
				string[] _values = inputData[i].Split('/');
				if (_values != null)
				{
					_achievementRewards = new int[_values.Length];
					
					for (int j = 0; j < _achievementRewards.Length; j++)
					{
						_achievementRewards[j] = int.Parse(_values[j]);
					}
				}
			}
				break;
				
			case "Name":
				_name = inputData[i];
				break;
				
			case "Decript":
				_desc_default = inputData[i];
				break;
				
			case "Decript_ENG":
				_desc_eng = inputData[i];
				break;
			}
		}

		// Only Korean and English are filled from CSV. Other languages stay null, so descript
		// returns null while one of them is selected.
		string[] _description = new string[(int)LangPack.LangType.OutOfIndex];
		_description[(int)LangPack.LangType.KOR] = _desc_default;
		_description[(int)LangPack.LangType.ENG] = _desc_eng;

		if (!s_itemDataList.ContainsKey(_achievementType ) )
		{
			AchievementData achievementData = new AchievementData(_achievementType, _name, _description, _achievementGoals, _achievementRewards, _rewardTypes);
			s_itemDataList.Add(_achievementType, achievementData);
		}
	}

	public override bool VarifyKey(string keyValue)
	{
		// Accepts any key that is neither null nor empty, and whitespace counts as valid.
		return keyValue != null && keyValue != string.Empty;
	}
	
	private static Dictionary<AchievementData.AchievementType, AchievementData> s_itemDataList = new Dictionary<AchievementData.AchievementType, AchievementData>();
	/// <summary>
	/// The fields InitTable looks up in each JSON object.
	/// </summary>
	private static string[] keyNames = {
		"class", "id", "description", "descriptionEng", "descriptionCha", "descriptionSpa", "goal", "name", "rewardVal", "rewardType", "type"
	};
}
