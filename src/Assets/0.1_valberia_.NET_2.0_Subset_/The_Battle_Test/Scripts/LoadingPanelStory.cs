/*
 * A story loading panel. For Arabic, it mirrors the caption to the right side of the screen. On
 * enable it asks LoadingMain to start the story sequence. LoadingMain then pushes images through
 * SetTexture and captions through SendMessage("SetText").
 */
using UnityEngine;

public class LoadingPanelStory : LoadingPanelBase
{
    public UITexture textureStory;
    public UILabel text;
    public AudioClip bgmSource;
    private Texture mainTexture_;

    private void OnEnable()
    {
        if (LocalizationModule.GetLanguageCode().Equals("ar"))
        {
            UIRoot root = NGUITools.FindInParents<UIRoot>(gameObject);
            // This is the screen width in UI units. Example: at 1920x1080 with activeHeight 720,
            // the width is 1280. A label at x 100 then moves to x 1180 with a right pivot.
            float screenWidth = (float)(Screen.width * root.activeHeight) / Screen.height;
            text.pivot = UIWidget.Pivot.Right;
            Vector3 pos = text.cachedTransform.localPosition;
            text.cachedTransform.localPosition = new Vector3(screenWidth - pos.x, pos.y, pos.z);
        }
        textureStory.pivot = UIWidget.Pivot.Center;
        // SetStageImage dereferences LoadingMain's instance, so this panel must only be enabled
        // inside the loading scene.
        LoadingMain.SetStageImage();
    }

    public override void SetTexture(Texture texture)
    {
        mainTexture_ = texture;
        if (null == mainTexture_)
        {
            Debug.LogError("[ERROR] Random Loading Image Texture is NULL");
        }
        textureStory.mainTexture = mainTexture_;
    }

    /// <summary>
    /// This is reached by name through SendMessage from LoadingMain.CheckStoryTexture.
    /// </summary>
    private void SetText(string text)
    {
        this.text.text = text;
    }
}
