/*
 * Shows one skill icon whose texture is loaded from an asset bundle by number and sized. A slider
 * acts as the cooldown mask and is reset to zero on start.
 */
using UnityEngine;

public class PVPSkillIcon : MonoBehaviour {
	public UITexture texture;
	public UISlider  cooltimeMask;

	// Use this for initialization
	void Start () {
		cooltimeMask.sliderValue = 0.0f;
	}
	
	public void SetIcon(int iconNumber, int textureSize)
	{
		texture.pivot = UIWidget.Pivot.TopLeft;
		Texture tex = AssetBundleLoader.Load("ui/skillIcons/"+iconNumber+".png", typeof(Texture)) as Texture;
		texture.mainTexture = tex;

		// A textureSize of 0 keeps the texture's own pixel size. Any other value gives a square,
		// so 48 scales the icon to 48 by 48.
		if(textureSize == 0)
		{
			texture.transform.localScale = new Vector3(tex.width, tex.height, 1.0f);
		}
		else
		{
			texture.transform.localScale = new Vector3(textureSize, textureSize, 1.0f);
		}
	}

	public void UpdateCooltime(float delta)
	{
		cooltimeMask.sliderValue = delta;
	}
}
