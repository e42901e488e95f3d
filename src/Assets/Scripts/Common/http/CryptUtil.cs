using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// 암호화 도우미.
/// AES: AES-128 CBC, PKCS7, 아래의 고정 키/IV, 결과는 Base64 문자열.
/// (클라이언트가 보관하는 스테이지 데이터, 서버로 보내는 img_url, 서버가 보내는 프로필 이미지 url 에 쓴다)
/// packetKey / nextPacketKey: prelogin 응답의 aeskey / nextkey.
/// </summary>
public static class CryptUtil
{
	private static readonly byte[] aesKey_ = Encoding.ASCII.GetBytes("mOnStEr-DeFeNcE!");
	private static readonly byte[] aesIV_ = Encoding.ASCII.GetBytes("0123456789abcdef");
	private static readonly byte[] xorKey_ = Encoding.ASCII.GetBytes("b4tTl3L0g");

	public static string packetKey = string.Empty;
	public static string nextPacketKey = string.Empty;

	public static string AESEncrypt(string text)
	{
		if (string.IsNullOrEmpty(text))
		{
			return string.Empty;
		}

		using (Aes aes = CreateAes())
		using (ICryptoTransform encryptor = aes.CreateEncryptor())
		{
			byte[] plain = Encoding.UTF8.GetBytes(text);
			byte[] cipher = encryptor.TransformFinalBlock(plain, 0, plain.Length);
			return Convert.ToBase64String(cipher);
		}
	}

	public static string AESDecrypt(string text)
	{
		if (string.IsNullOrEmpty(text))
		{
			return string.Empty;
		}

		try
		{
			byte[] cipher = Convert.FromBase64String(text);
			using (Aes aes = CreateAes())
			using (ICryptoTransform decryptor = aes.CreateDecryptor())
			{
				byte[] plain = decryptor.TransformFinalBlock(cipher, 0, cipher.Length);
				return Encoding.UTF8.GetString(plain);
			}
		}
		catch (Exception e)
		{
			UnityEngine.Debug.LogWarning("[CryptUtil] AESDecrypt failed: " + e.Message);
			return string.Empty;
		}
	}

	/// <summary>
	/// 서버가 준 url 값: url 인코딩된(또는 url-safe) Base64 AES 값이면 풀어서, 이미 평문 url 이면 그대로 돌려준다.
	/// </summary>
	public static string AESDecryptURL(string text)
	{
		if (string.IsNullOrEmpty(text))
		{
			return string.Empty;
		}

		string value = Uri.UnescapeDataString(text.Trim());
		if (value.StartsWith("http://", StringComparison.OrdinalIgnoreCase) ||
			value.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
		{
			return value;
		}

		value = value.Replace('-', '+').Replace('_', '/').Replace(' ', '+');
		while (value.Length % 4 != 0)
		{
			value += "=";
		}
		return AESDecrypt(value);
	}

	public static string Base64Encode(string text)
	{
		if (string.IsNullOrEmpty(text))
		{
			return string.Empty;
		}
		return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
	}

	/// <summary>
	/// 전투 로그용: UTF-8 바이트를 키와 XOR 해서 16진수 문자열로 (url 에 그대로 실을 수 있다).
	/// </summary>
	public static string XOREncode(string text)
	{
		if (string.IsNullOrEmpty(text))
		{
			return string.Empty;
		}

		byte[] bytes = Encoding.UTF8.GetBytes(text);
		StringBuilder sb = new StringBuilder(bytes.Length * 2);
		for (int i = 0; i < bytes.Length; ++i)
		{
			sb.Append(((byte)(bytes[i] ^ xorKey_[i % xorKey_.Length])).ToString("X2"));
		}
		return sb.ToString();
	}

	private static Aes CreateAes()
	{
		Aes aes = Aes.Create();
		aes.Mode = CipherMode.CBC;
		aes.Padding = PaddingMode.PKCS7;
		aes.Key = aesKey_;
		aes.IV = aesIV_;
		return aes;
	}
}
