/*
 * Shows one tip image. It uses the texture given through SetTexture, or else a random tip loaded
 * on the first enable and kept for later enables.
 */
using UnityEngine;

public class LoadingPanelTip : LoadingPanelBase
{
    public UITexture textureTip;
    private Texture mainTexture_;

    private void OnEnable()
    {
        textureTip.pivot = UIWidget.Pivot.Center;
        if (null == mainTexture_)
        {
            mainTexture_ = LoadingMain.GetRandomImage();
            if (null == mainTexture_)
            {
                Debug.LogError("[ERROR] Random Loading Image Texture is NULL");
            }
        }
        textureTip.mainTexture = mainTexture_;
    }

    public override void SetTexture(Texture texture)
    {
        // A texture set here appears at the next OnEnable, not immediately.
        mainTexture_ = texture;
    }
}
