/*
 * Builds a share screenshot. TakePhoto activates the object, fills in the player's nick, character
 * sprite and message, and hides hideObjects. When onFinishLoadAppIcon is received, a coroutine
 * waits 30 frames and then the end of the frame. It reads the whole screen into an RGB24 texture,
 * encodes it as PNG and writes it to imgFilePath. isFinished and photoData expose the result, and
 * EndPhoto restores hideObjects, frees the texture and bytes, and deactivates the object.
 * SetMessage and TakePhotoRoutine are virtual so subclasses can change the text or the capture.
 */
using System.Collections;
using System;
using System.IO;

public class SharePhoto : UnityEngine.MonoBehaviour
{
	public UILabel nameLabel;
	public UILabel msgLabel;
	public UISprite characterSprite;
	public UITexture appIconTexture;
	public UnityEngine.GameObject[] hideObjects;

	/// <summary>
	/// Reset to false by TakePhoto and set to true at the end of TakePhotoRoutine, so callers can
	/// poll isFinished.
	/// </summary>
	protected bool isFinished_ = false;
	protected UnityEngine.Texture2D photoTexture_ = null;
	protected byte[] photoData_ = null;

	public string imgFilePath
	{
		get
		{
			// The name is fixed, so each capture replaces the previous file.
			return UnityEngine.Application.temporaryCachePath + "/share.png";
		}
	}
	
	public bool isFinished
	{
		get { return this.isFinished_; }
	}

	public byte[] photoData
	{
		get { return this.photoData_; }
	}

	public virtual void TakePhoto(string msg)
	{
		this.gameObject.SetActive(true);
		this.isFinished_ = false;

		nameLabel.text = FriendManager.myData.nick;
		characterSprite.spriteName = FriendManager.GetMyCharacter().ToString();

		foreach (UnityEngine.GameObject go in hideObjects)
		{ go.SetActive(false); }

		this.SetMessage(msg);
	}

	protected virtual void SetMessage(string msg)
	{
		msgLabel.text = msg;
	}

	private void onFinishLoadAppIcon()
	{
		this.StartCoroutine(this.TakePhotoRoutine());
	}

	protected virtual IEnumerator TakePhotoRoutine()
	{
		for (int i = 0; i < 30; ++i)
			yield return null;

		// ReadPixels needs the frame fully rendered, which WaitForEndOfFrame provides.
		yield return new UnityEngine.WaitForEndOfFrame();

		if (File.Exists(imgFilePath))
		{
			File.Delete(imgFilePath);
		}

		this.photoTexture_ = new UnityEngine.Texture2D(UnityEngine.Screen.width, UnityEngine.Screen.height, UnityEngine.TextureFormat.RGB24, false);
		this.photoTexture_.ReadPixels(new UnityEngine.Rect(0, 0, UnityEngine.Screen.width, UnityEngine.Screen.height), 0, 0);
		this.photoData_ = this.photoTexture_.EncodeToPNG();
		File.WriteAllBytes(imgFilePath, this.photoData_);

		if (!File.Exists(imgFilePath))
		{
			UnityEngine.Debug.LogError("[FAIL] Capture ScreenShot");
			this.EndPhoto();
		}

		// If the write failed, EndPhoto has already cleared photoData_, so callers see isFinished
		// true with photoData null.
		this.isFinished_ = true;
	}

	public void EndPhoto()
	{
		foreach (UnityEngine.GameObject go in hideObjects)
		{ go.SetActive(true); }

		this.Release();

		this.gameObject.SetActive(false);
	}

	private void Release()
	{
		if (null != this.photoTexture_)
		{
			UnityEngine.Object.DestroyImmediate(this.photoTexture_);
			this.photoTexture_ = null;
		}

		if (null != this.photoData_)
		{
			this.photoData_ = null;
		}
	}

	private void OnDestroy()
	{
		this.Release();
	}
}
