/*
 * Loads a remote image into a UITexture by checking an in-memory dictionary, then a file under the
 * temporary cache path named by the url's MD5, then the network. LoadImage either answers from
 * memory at once or records the texture's wanted url in request_ and starts LoadRoutine. loading_
 * lets one coroutine fetch a url while others for the same url wait. When a fetch ends, only a
 * texture whose request_ entry still names that url is changed, and the listener is told through
 * SendMessage whenever the texture is set.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// 프로필 이미지 읽기: url 의 이미지를 받아 UITexture 에 넣는다.
/// 받은 이미지는 메모리와 Application.temporaryCachePath/image 에 두고 다시 쓴다.
/// url 이 없거나 받지 못하면 character 의 캐릭터 이미지를 넣는다.
/// 다 되면 eventListener.SendMessage(methodName, texture).
/// </summary>
public class ImageCacheLoader : SingletonMono<ImageCacheLoader>
{
	/// <summary>
	/// Keyed by url; a destroyed Texture left here reads as null and is loaded again.
	/// </summary>
	private Dictionary<string, Texture> memoryCache_ = new Dictionary<string, Texture>();
	/// <summary>
	/// Latest url asked for each texture; a newer LoadImage call overwrites the entry, so the older
	/// coroutine sees a mismatch and leaves the texture alone.
	/// </summary>
	private Dictionary<UITexture, string> request_ = new Dictionary<UITexture, string>();
	private HashSet<string> loading_ = new HashSet<string>();

	public void LoadImage(string url, UITexture texture, string userid = "", int character = 0, GameObject eventListener = null, string methodName = "")
	{
		if (null == texture)
		{
			return;
		}

		// An empty url also drops any pending request, so a coroutine still fetching for this
		// texture will not overwrite the default image.
		if (string.IsNullOrEmpty(url))
		{
			request_.Remove(texture);
			SetDefault(texture, character);
			Notify(texture, eventListener, methodName);
			return;
		}

		Texture cached;
		if (memoryCache_.TryGetValue(url, out cached) && null != cached)
		{
			request_.Remove(texture);
			Apply(texture, cached);
			Notify(texture, eventListener, methodName);
			return;
		}

		request_[texture] = url;
		StartCoroutine(LoadRoutine(url, texture, userid, character, eventListener, methodName));
	}

	private IEnumerator LoadRoutine(string url, UITexture texture, string userid, int character, GameObject eventListener, string methodName)
	{
		// 같은 url 을 받는 중이면 끝날 때까지 기다렸다가 캐시에서 꺼낸다.
		while (loading_.Contains(url))
		{
			yield return null;
		}

		Texture image;
		// If the fetch this coroutine waited on failed, nothing was cached, so it fetches the url
		// itself.
		if (!memoryCache_.TryGetValue(url, out image) || null == image)
		{
			loading_.Add(url);

			string path = GetCachePath(url);
			bool fromDisk = File.Exists(path);
			using (WWW www = new WWW(fromDisk ? "file://" + path : url))
			{
				yield return www;

				// An empty body counts as a failure even when no error is reported.
				if (string.IsNullOrEmpty(www.error) && www.bytes.Length > 0)
				{
					image = www.texture;
					memoryCache_[url] = image;
					if (!fromDisk)
					{
						SaveCache(path, www.bytes);
					}
				}
				else
				{
					Debug.Log(string.Format("[ImageCacheLoader] {0} : {1} ({2})", userid, www.error, url));
					image = null;
				}
			}

			loading_.Remove(url);
		}

		// 그 사이 다른 이미지를 요청받은 텍스처는 건드리지 않는다.
		string wanted;
		// The texture also compares as null here when the UITexture was destroyed during the wait.
		if (null == texture || !request_.TryGetValue(texture, out wanted) || wanted != url)
		{
			yield break;
		}
		request_.Remove(texture);

		if (null != image)
		{
			Apply(texture, image);
		}
		else
		{
			SetDefault(texture, character);
		}
		Notify(texture, eventListener, methodName);
	}

	private static void Apply(UITexture texture, Texture image)
	{
		texture.mainTexture = image;
		texture.gameObject.SetActive(true);
	}

	private static void SetDefault(UITexture texture, int character)
	{
		// Without a character the texture is cleared, but its active state is left as it is.
		if (character > 0)
		{
			CommonUtil.SetCharacterTexture(texture, character);
			texture.gameObject.SetActive(true);
		}
		else
		{
			texture.mainTexture = null;
		}
	}

	private static void Notify(UITexture texture, GameObject eventListener, string methodName)
	{
		if (null != eventListener && !string.IsNullOrEmpty(methodName))
		{
			eventListener.SendMessage(methodName, texture, SendMessageOptions.DontRequireReceiver);
		}
	}

	private static string GetCachePath(string url)
	{
		using (MD5 md5 = MD5.Create())
		{
			byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(url));
			StringBuilder sb = new StringBuilder(hash.Length * 2);
			foreach (byte b in hash)
			{
				sb.Append(b.ToString("x2"));
			}
			// The 16 hash bytes give a 32-character lowercase hex file name for any url.
			return Application.temporaryCachePath + "/image/" + sb.ToString();
		}
	}

	private static void SaveCache(string path, byte[] bytes)
	{
		try
		{
			// Write failures are only logged; the image is still kept in memoryCache_.
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllBytes(path, bytes);
		}
		catch (Exception e)
		{
			Debug.Log("[ImageCacheLoader] cache write failed: " + e.Message);
		}
	}
}
