using System;

/// <summary>
/// 서버/클라이언트 에러 문자열("not-enough-coin", "get-version-error" ...)을 ErrorCode 값으로.
/// '-' 와 '_' 를 뺀 이름이 ErrorCode 의 이름이다 (대소문자 무시). 숫자 문자열은 그 값, 모르는 문자열은 -1.
/// </summary>
public static class Error
{
	private const int UNKNOWN = -1;

	public static int StringToCode(string reason)
	{
		if (string.IsNullOrEmpty(reason))
		{
			return UNKNOWN;
		}

		string name = reason.Trim().Replace("-", string.Empty).Replace("_", string.Empty);
		foreach (ErrorCode code in Enum.GetValues(typeof(ErrorCode)))
		{
			if (string.Equals(code.ToString(), name, StringComparison.OrdinalIgnoreCase))
			{
				return (int)code;
			}
		}

		int number;
		if (int.TryParse(reason, out number))
		{
			return number;
		}
		return UNKNOWN;
	}
}
