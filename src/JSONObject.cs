using System;
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

/// <summary>
/// A JSON object (key -> value), read by key. Made from JSON text or from a dictionary of values.
/// A missing key (or a JSON null) answers Get, GetJSONObject, GetJSONList, GetIntList and
/// GetStringList with null and the typed getters with their default (0, false, "").
/// GetJSONList keeps only the list's objects, GetIntList and GetStringList only its plain values.
/// </summary>
public class JSONObject
{
	readonly JObject obj;

	public JSONObject(string json)
	{
		obj = JObject.Parse(json);
	}

	public JSONObject(Dictionary<string, object> data)
	{
		obj = JObject.FromObject(data);
	}

	JSONObject(JObject obj)
	{
		this.obj = obj;
	}

	JToken Token(string key)
	{
		JToken token;
		if (!obj.TryGetValue(key, out token) || token.Type == JTokenType.Null)
		{
			return null;
		}
		return token;
	}

	// A plain value, or null for a missing key, a JSON null or an empty text.
	JValue Value(string key)
	{
		JValue value = Token(key) as JValue;
		if (value == null || (value.Type == JTokenType.String && (string)value == string.Empty))
		{
			return null;
		}
		return value;
	}

	/// <summary>The value under key (a JSON token), or null when there is none.</summary>
	public object Get(string key)
	{
		return Token(key);
	}

	public string GetString(string key, string defaultValue = "")
	{
		JToken token = Token(key);
		if (token == null)
		{
			return defaultValue;
		}
		if (token is JValue)
		{
			return Convert.ToString(((JValue)token).Value, CultureInfo.InvariantCulture);
		}
		return token.ToString(Formatting.None);
	}

	public int GetInt(string key, int defaultValue = 0)
	{
		JValue value = Value(key);
		return value == null ? defaultValue : Convert.ToInt32(value.Value, CultureInfo.InvariantCulture);
	}

	public long GetLong(string key, long defaultValue = 0)
	{
		JValue value = Value(key);
		return value == null ? defaultValue : Convert.ToInt64(value.Value, CultureInfo.InvariantCulture);
	}

	public float GetFloat(string key, float defaultValue = 0f)
	{
		JValue value = Value(key);
		return value == null ? defaultValue : Convert.ToSingle(value.Value, CultureInfo.InvariantCulture);
	}

	public bool GetBoolean(string key, bool defaultValue = false)
	{
		JValue value = Value(key);
		return value == null ? defaultValue : Convert.ToBoolean(value.Value, CultureInfo.InvariantCulture);
	}

	public JSONObject GetJSONObject(string key)
	{
		JObject value = Token(key) as JObject;
		return value == null ? null : new JSONObject(value);
	}

	public List<JSONObject> GetJSONList(string key)
	{
		JArray array = Token(key) as JArray;
		if (array == null)
		{
			return null;
		}
		List<JSONObject> list = new List<JSONObject>();
		foreach (JToken item in array)
		{
			if (item is JObject)
			{
				list.Add(new JSONObject((JObject)item));
			}
		}
		return list;
	}

	public List<int> GetIntList(string key)
	{
		JArray array = Token(key) as JArray;
		if (array == null)
		{
			return null;
		}
		List<int> list = new List<int>();
		foreach (JToken item in array)
		{
			if (item is JValue && item.Type != JTokenType.Null)
			{
				list.Add(Convert.ToInt32(((JValue)item).Value, CultureInfo.InvariantCulture));
			}
		}
		return list;
	}

	public List<string> GetStringList(string key)
	{
		JArray array = Token(key) as JArray;
		if (array == null)
		{
			return null;
		}
		List<string> list = new List<string>();
		foreach (JToken item in array)
		{
			if (item is JValue && item.Type != JTokenType.Null)
			{
				list.Add(Convert.ToString(((JValue)item).Value, CultureInfo.InvariantCulture));
			}
		}
		return list;
	}

	/// <summary>The object as compact JSON text.</summary>
	public override string ToString()
	{
		return obj.ToString(Formatting.None);
	}
}
