/*
 * Theme-clear variant of the share photo. The message passed to TakePhoto carries a theme number.
 * That number picks the clear image loaded from the asset bundle and the localized chapter name
 * shown in the message. The image is then scaled to the screen's aspect ratio against the UI root
 * height.
 */
using UnityEngine;

public class SharePhotoThemeClear : SharePhoto
{
	public UITexture clearImage;
	public GameObject overlappedObject;
	public UISprite overlappedStripe;
	private int clearedTheme_ = 1;

	void Awake()
	{
		overlappedObject.SetActive(true);
		overlappedStripe.gameObject.SetActive(false);
	}

	public override void TakePhoto(string msg)
	{
		// int.Parse throws on a non-numeric msg. This must run before base.TakePhoto, because the
		// overridden SetMessage reads clearedTheme_.
		clearedTheme_ = int.Parse(msg);

		base.TakePhoto(msg);

		this.LoadClearImage();
	}

	// key값 가지고 picture 로딩하면 끝
	private void LoadClearImage()
	{
		// loading 에 의존
		AssetBundleInfo info = SingletonMono<AssetBundleMgr>.Instance.LoadAssetBundle("ui_loading");
		if (info != null)
		{
			info.Unload();
		}

		// For theme 3 the path becomes ui/loading/story/30115_out.png.
		var path = string.Format("ui/loading/story/{0}0115_out.png", clearedTheme_);
		var texture = AssetBundleLoader.Load(path, typeof(UnityEngine.Texture)) as UnityEngine.Texture;

		clearImage.pivot = UIWidget.Pivot.Center;
		clearImage.mainTexture = texture;
		AdjustTextureSize();
	}

	private void AdjustTextureSize()
	{
		Vector3 scale = clearImage.cachedTransform.localScale;

		UIRoot root = UIRoot.list[0];


		float originalRatio = (float)Screen.width / Screen.height;

		float ORIC_RATIO = 1280f / 768f;

		// At 1024x768 the ratio is 1.33, so width is activeHeight*1.33 and height is that width
		// divided by 1280/768 (about 1.67). At 1280x720 (ratio 1.78), width is activeHeight*1.78
		// and height is activeHeight.
		if (originalRatio < 1.6f)
		{
			scale.x = root.activeHeight * originalRatio;
			scale.y = (scale.x / ORIC_RATIO);

		}
		// 종횡비가 1.6을 넘어서면 세로 길이는 전체 높이로
		else
		{
			scale.x = root.activeHeight * originalRatio;
			scale.y = root.activeHeight;
		}

		clearImage.cachedTransform.localScale = scale;
	}

	protected override void SetMessage(string msg)
	{		
		string chapterName = Localization.Localize("CHAPTER" + clearedTheme_);

		msgLabel.text = string.Format(Localization.Localize("SOCIAL3"), chapterName);
	}
}
