using System;
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json.Linq;

/// <summary>
/// 서버 응답(JSON 객체) 하나. 없는 키는 기본값(0, false, string.Empty, null)을 돌려준다.
/// </summary>
public class JSONObject
{
	private JObject object_;

	public JSONObject(string text)
	{
		object_ = null;
		// Text that does not parse as a JSON object is swallowed and falls through to an empty
		// object.
		if (!string.IsNullOrEmpty(text))
		{
			try
			{
				object_ = JObject.Parse(text);
			}
			catch (Exception)
			{
				object_ = null;
			}
		}
		if (object_ == null)
		{
			object_ = new JObject();
		}
	}

	private JSONObject(JObject obj)
	{
		object_ = obj ?? new JObject();
	}

	private JToken Get(string key)
	{
		JToken token;
		if (object_.TryGetValue(key, out token) && token.Type != JTokenType.Null)
		{
			return token;
		}
		return null;
	}

	public int GetInt(string key)
	{
		// Example: 3.9 gives 3, "12" gives 12, "4.5" gives 4, true gives 1, a missing key gives 0.
		return (int)ToLong(Get(key));
	}

	public bool GetBoolean(string key)
	{
		JToken token = Get(key);
		if (token == null)
		{
			return false;
		}
		if (token.Type == JTokenType.Boolean)
		{
			return (bool)token;
		}
		if (token.Type == JTokenType.String)
		{
			string s = ((string)token).Trim();
			// Accepts "true" or "y" in any case; other strings fall to number parsing, so "1" is
			// true and "no" is false.
			if (s.Equals("true", StringComparison.OrdinalIgnoreCase) || s.Equals("y", StringComparison.OrdinalIgnoreCase))
			{
				return true;
			}
		}
		return ToDouble(token) != 0.0;
	}

	public string GetString(string key)
	{
		return ToText(Get(key));
	}

	public JSONObject GetJSONObject(string key)
	{
		JObject obj = Get(key) as JObject;
		// Anything but an object gives null here, while GetJSONArray gives an empty array.
		return obj != null ? new JSONObject(obj) : null;
	}

	public JSONObject[] GetJSONArray(string key)
	{
		JArray array = Get(key) as JArray;
		if (array == null)
		{
			return new JSONObject[0];
		}

		List<JSONObject> list = new List<JSONObject>(array.Count);
		foreach (JToken item in array)
		{
			JObject obj = item as JObject;
			// Non-object items are skipped, so the result can be shorter than the JSON array.
			if (obj != null)
			{
				list.Add(new JSONObject(obj));
			}
		}
		return list.ToArray();
	}

	public string[] GetStringArray(string key)
	{
		JToken token = Get(key);
		JArray array = token as JArray;
		if (array == null)
		{
			// 하나짜리 값은 길이 1 배열로
			return token != null ? new string[] { ToText(token) } : new string[0];
		}

		string[] result = new string[array.Count];
		for (int i = 0; i < array.Count; ++i)
		{
			result[i] = ToText(array[i]);
		}
		return result;
	}

	public override string ToString()
	{
		return object_.ToString(Newtonsoft.Json.Formatting.None);
	}

	private static string ToText(JToken token)
	{
		if (token == null || token.Type == JTokenType.Null)
		{
			return string.Empty;
		}
		switch (token.Type)
		{
		case JTokenType.String:
			return (string)token;
		case JTokenType.Boolean:
			return (bool)token ? "true" : "false";
		case JTokenType.Integer:
		case JTokenType.Float:
			// Invariant culture keeps a dot decimal point on every device locale.
			return Convert.ToString(((JValue)token).Value, CultureInfo.InvariantCulture);
		default:
			return token.ToString(Newtonsoft.Json.Formatting.None);
		}
	}

	private static long ToLong(JToken token)
	{
		if (token == null)
		{
			return 0;
		}
		switch (token.Type)
		{
		case JTokenType.Integer:
			return Convert.ToInt64(((JValue)token).Value, CultureInfo.InvariantCulture);
		case JTokenType.Float:
			// Fractions are truncated toward zero.
			return (long)(double)token;
		case JTokenType.Boolean:
			return (bool)token ? 1 : 0;
		case JTokenType.String:
			long l;
			if (long.TryParse(((string)token).Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out l))
			{
				return l;
			}
			return (long)ToDouble(token);
		}
		return 0;
	}

	private static double ToDouble(JToken token)
	{
		if (token == null)
		{
			return 0.0;
		}
		switch (token.Type)
		{
		case JTokenType.Integer:
		case JTokenType.Float:
			return Convert.ToDouble(((JValue)token).Value, CultureInfo.InvariantCulture);
		case JTokenType.Boolean:
			return (bool)token ? 1.0 : 0.0;
		case JTokenType.String:
			double d;
			if (double.TryParse(((string)token).Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out d))
			{
				return d;
			}
			break;
		}
		return 0.0;
	}
}
