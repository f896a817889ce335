/*
 * Holds the product catalogue as a static list, filled either by InitTable from JSON objects or by
 * LoadTable handing a resource path or CSV text to a fresh parser instance. Every entry point
 * clears the list first, and GetProductData scans it by id.
 */
using System.Collections.Generic;

public class ProductTable : CSVParser
{
	static List<ProductData>	s_itemDataList		= new List<ProductData>();

	public static List<ProductData> itemDataList
	{
		get
		{
			return s_itemDataList;
		}
	}

	static string[] keyNames = new string[10] { "id", "index", "type", "data", "description", "priceType", "price", "imgName", "eventProduct", "takePrice"};

	public static ProductData GetProductData(int productId)
	{
		// Linear scan; the first product with a matching id is returned, and null when none
		// matches.
		for (int i = 0; i < itemDataList.Count; ++i)
		{
			if (itemDataList[i].id == productId)
			{
				return itemDataList[i];
			}
		}
		return null;
	}

	public static void LoadTable()
	{
		s_itemDataList.Clear();

		ProductTable parser = new ProductTable();
		parser.LoadFile(string.Format("Table/ProductTable"));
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
			int index = 0;
			// These defaults stay for any key the JSON object lacks, e.g. a product without id
			// keeps -1 and one without priceType keeps gold.
			ProductData.ProductType type = ProductData.ProductType.GameMoney;
			string _data = string.Empty;
			string description = string.Empty;
			Wealth.WealthType priceType = Wealth.WealthType.gold;
			int price = 0;
			int takePrice = 0;
			string imgName = string.Empty;
			bool eventProduct = false;
			
			foreach( string key in keyNames )
			{
				if( null == data.Get( key ) ) continue;
				
				switch(key)
				{
				case "id":  id = data.GetInt( key );  break;
				case "index":  index = data.GetInt( key );  break;
				case "type":  type = (ProductData.ProductType)data.GetInt( key );  break;
				case "data":  _data = data.GetString( key );  break;
				case "description":  description = data.GetString( key );  break;
				case "priceType":  priceType = (Wealth.WealthType)data.GetInt( key );  break;
				case "price":  price = data.GetInt( key );  break;
				case "takePrice":  takePrice = data.GetInt( key );  break;
				case "imgName":  imgName = data.GetString( key );  break;
				case "eventProduct":  eventProduct = data.GetBoolean( key );  break;
				}
			}
			
			// The constructor takes takePrice before imgName, an order that differs from keyNames.
			s_itemDataList.Add(new ProductData(id, index,type,_data, description, priceType, price, takePrice, imgName, eventProduct));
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
		// Only null or empty key values are rejected; any other text passes.
		if (keyValue == null || keyValue == string.Empty)
		{
			return false;
		}
		return true;
	}
}
