/*
 * Keeps slot machine definitions in a static dictionary keyed by id, built from JSON objects by
 * InitTable. Every entry point clears the dictionary before loading.
 */
using System.Collections.Generic;

public class SlotMachineTable : CSVParser
{
	static Dictionary<int,SolmeVia.SlotData>	s_itemDataList		= new Dictionary<int, SolmeVia.SlotData>();
	
	public static Dictionary<int, SolmeVia.SlotData> itemDataList
	{
		get
		{
			return s_itemDataList;
		}
	}
	
	static string[] keyNames = new string[8] { "id", "name", "displayUnitId", "minGrade", "maxGrade", "slotCount", "priceType", "priceValue"};
	
	public static void LoadTable()
	{
		s_itemDataList.Clear();
		
		ProductTable parser = new ProductTable();
		parser.LoadFile(string.Format("Table/SlotMachineTable"));
	}
	
	public static void LoadTable(string text)
	{
		s_itemDataList.Clear();
		
		ProductTable parser = new ProductTable();
		parser.LoadText(text);
	}
	
	
	public static void InitTable( List<JSONObject> datas)
	{
		s_itemDataList.Clear();
		
		foreach(JSONObject data in datas )
		{
			int id = -1;
			string name = string.Empty;
			// Missing keys keep these defaults; displayUnitId and slotCount default to 1, the rest
			// to -1, empty, 0 or gold.
			int displayUnitId = 1;
			int minGrade = 0;
			int maxGrade = 0;
			int slotCount = 1;
			Wealth.WealthType priceType = Wealth.WealthType.gold;
			int priceValue = 0;
			
			foreach( string key in keyNames )
			{
				if( null == data.Get( key ) ) continue;
				
				switch(key)
				{
				case "id":  id = data.GetInt( key );  break;
				case "name":  name = data.GetString( key );  break;
				case "displayUnitId": displayUnitId = data.GetInt( key ); break;
				case "minGrade":  minGrade = data.GetInt( key );  break;
				case "maxGrade":  maxGrade = data.GetInt( key );  break;
				case "slotCount":  slotCount = data.GetInt( key );  break;
				case "priceType":  priceType = (Wealth.WealthType)data.GetInt( key );  break;
				case "priceValue":  priceValue = data.GetInt( key );  break;
				
				}
			}

			// SlotData takes displayUnitId before name, unlike the keyNames order.
			SolmeVia.SlotData slotData = new SolmeVia.SlotData(id, displayUnitId ,name, minGrade, maxGrade, slotCount, priceType, priceValue);
			
			// Dictionary.Add throws ArgumentException on a repeated id, so two objects sharing an
			// id, or two that both lack id and fall back to -1, stop the load partway.
			s_itemDataList.Add(id,slotData);
		}
	}
	
	
	public override void Parse(string[] inputData)
	{
		if (inputData.Length < _Header.Length)
		{
			return;
		}
		
	}

	public override bool VarifyKey(string keyValue)
	{
		// Only null or empty key values are rejected.
		if (keyValue == null || keyValue == string.Empty)
		{
			return false;
		}
		return true;
	}
}
