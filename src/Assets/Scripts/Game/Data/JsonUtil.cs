/*
 * Extension helpers over LitJson's JsonReader. The Is* methods only test the current token. Every
 * GetValue* goes through ReadValue, which may advance one token, and then converts the raw value
 * leniently. Conversions never throw: null, missing or unparseable values become an empty string,
 * 0, 0.0 or false, and numeric strings are parsed with the invariant culture.
 */
using System;
using System.Globalization;
using LitJson;

/// <summary>
/// LitJson JsonReader 토큰 읽기 도우미.
/// 사용법: reader.Read() 로 토큰을 넘기다가 IsPropertyName(reader, "이름") 이 맞으면
/// GetValue*(reader) 로 그 값을 읽는다. GetValue* 는 reader 가 속성 이름 위에 있으면 값 토큰으로 한 칸 넘기고,
/// 이미 값 토큰(배열 안의 값, 또는 방금 읽은 값) 위에 있으면 넘기지 않고 그 값을 돌려준다.
/// reader.IsPropertyName("이름"), reader.GetValueInt() 처럼 확장 메서드로도 쓴다.
/// </summary>
public static class JsonUtil
{
	public static bool IsPropertyToken(this JsonReader reader)
	{
		return reader.Token == JsonToken.PropertyName;
	}

	public static bool IsPropertyName(this JsonReader reader, string propertyName)
	{
		// The name match is exact and case-sensitive.
		return reader.Token == JsonToken.PropertyName && (reader.Value as string) == propertyName;
	}

	public static bool IsObjectStartToken(this JsonReader reader)
	{
		return reader.Token == JsonToken.ObjectStart;
	}

	public static bool IsObjectEndToken(this JsonReader reader)
	{
		return reader.Token == JsonToken.ObjectEnd;
	}

	public static bool IsArrayStartToken(this JsonReader reader)
	{
		return reader.Token == JsonToken.ArrayStart;
	}

	public static bool IsArrayEndToken(this JsonReader reader)
	{
		return reader.Token == JsonToken.ArrayEnd;
	}

	public static bool IsValueNull(this JsonReader reader)
	{
		return reader.Token == JsonToken.Null;
	}

	// 속성 이름 위라면 값으로 넘어간다.
	private static object ReadValue(JsonReader reader)
	{
		// None is the token before the first Read, so a fresh reader is advanced too; when no
		// token is left, null comes back and callers fall back to their defaults.
		if (reader.Token == JsonToken.PropertyName || reader.Token == JsonToken.None)
		{
			if (!reader.Read())
			{
				return null;
			}
		}
		return reader.Value;
	}

	private static string ToText(object value)
	{
		if (value == null)
		{
			return string.Empty;
		}
		if (value is bool)
		{
			// Lowercase to match JSON, where Convert would give True or False.
			return (bool)value ? "true" : "false";
		}
		if (value is double)
		{
			// R keeps round-trip digits, and the invariant culture keeps a dot as separator, so
			// 1.5 stays 1.5 in any locale.
			return ((double)value).ToString("R", CultureInfo.InvariantCulture);
		}
		return Convert.ToString(value, CultureInfo.InvariantCulture);
	}

	public static string GetValue(this JsonReader reader)
	{
		return ToText(ReadValue(reader));
	}

	/// <summary>
	/// text(JSON) 안에서 처음 나오는 propertyName 의 값. 없으면 string.Empty.
	/// </summary>
	public static string GetValue(string text, string propertyName)
	{
		if (string.IsNullOrEmpty(text))
		{
			return string.Empty;
		}

		try
		{
			JsonReader reader = new JsonReader(text);
			// The scan ignores nesting, so a matching name inside a nested object or array is
			// returned if it comes first.
			while (reader.Read())
			{
				if (IsPropertyName(reader, propertyName))
				{
					return GetValue(reader);
				}
			}
		}
		catch (Exception)
		{
			// JSON 이 아닌 응답
		}
		return string.Empty;
	}

	public static int GetValueInt(this JsonReader reader)
	{
		// The long is narrowed to int, so 4294967297 comes back as 1.
		return (int)ToLong(ReadValue(reader));
	}

	public static long GetValueLong(this JsonReader reader)
	{
		return ToLong(ReadValue(reader));
	}

	public static float GetValueFloat(this JsonReader reader)
	{
		return (float)ToDouble(ReadValue(reader));
	}

	public static bool GetValueBoolean(this JsonReader reader)
	{
		object value = ReadValue(reader);
		if (value == null)
		{
			return false;
		}
		if (value is bool)
		{
			return (bool)value;
		}
		if (value is string)
		{
			string s = ((string)value).Trim();
			if (s.Equals("true", StringComparison.OrdinalIgnoreCase) || s.Equals("y", StringComparison.OrdinalIgnoreCase))
			{
				return true;
			}
			if (s.Equals("false", StringComparison.OrdinalIgnoreCase) || s.Equals("n", StringComparison.OrdinalIgnoreCase))
			{
				return false;
			}
		}
		return ToDouble(value) != 0.0;
	}

	private static long ToLong(object value)
	{
		if (value == null)
		{
			return 0;
		}
		if (value is int)
		{
			return (int)value;
		}
		if (value is long)
		{
			return (long)value;
		}
		if (value is bool)
		{
			return (bool)value ? 1 : 0;
		}
		if (value is double)
		{
			// The cast truncates toward zero: 3.9 gives 3 and -3.9 gives -3.
			return (long)(double)value;
		}

		string s = value.ToString().Trim();
		long l;
		if (long.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out l))
		{
			return l;
		}
		double d;
		// A string such as "12.7" fails integer parsing but parses here and truncates to 12.
		if (double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
		{
			return (long)d;
		}
		return 0;
	}

	private static double ToDouble(object value)
	{
		if (value == null)
		{
			return 0.0;
		}
		if (value is double)
		{
			return (double)value;
		}
		if (value is int || value is long)
		{
			return Convert.ToDouble(value, CultureInfo.InvariantCulture);
		}
		if (value is bool)
		{
			return (bool)value ? 1.0 : 0.0;
		}

		double d;
		// No thousands separator is allowed, so "1,5" does not parse and gives 0.0.
		if (double.TryParse(value.ToString().Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out d))
		{
			return d;
		}
		return 0.0;
	}
}
