/*
 * One skill icon button: SetIcon loads the texture for an icon number from the asset bundle and
 * sizes the texture and its box collider to match. A click reports the icon's world position and
 * skill index to the parent.
 */
using UnityEngine;

public class MyCharacterSkillIcon : MonoBehaviour{
	public UITexture texture;
	public BoxCollider btnCollider;
	public Texture alphaTexture;

	private int skillIndex_;

	// Use this for initialization
	void Start () {
	
	}
	
	public void SetIcon(int iconNumber, int textureSize, int skillIndex) {
		skillIndex_ = skillIndex;

		texture.pivot = UIWidget.Pivot.TopLeft;		
		Texture tex = AssetBundleLoader.Load("ui/skillIcons/" + iconNumber + ".png", typeof(Texture)) as Texture;		
		texture.mainTexture = tex;
		texture.alphaTexture = alphaTexture;

		// A textureSize of 0 gives the default 74-unit square; any other value sets the side
		// length.
		if (0 == textureSize) {
			texture.transform.localScale = new Vector3(74, 74, 1.1f);
			texture.transform.localPosition = new Vector3(0, 0, -1);
			// With a top-left pivot the texture extends right and down, so the collider centre is
			// half a side right and half down, e.g. (37, -37) for 74.
			btnCollider.center = new Vector3(texture.transform.localScale.x * 0.5f, -texture.transform.localScale.y * 0.5f, 0 );
			btnCollider.size = texture.transform.localScale;
		}
		else {
			texture.transform.localScale = new Vector3(textureSize, textureSize, 1.1f);
			texture.transform.localPosition = new Vector3(0, 0, -1);
			btnCollider.center = new Vector3(texture.transform.localScale.x * 0.5f, -texture.transform.localScale.y * 0.5f, 0 );
			btnCollider.size = texture.transform.localScale;
		}
	}
	
	void OnClick() {
		// Clicks are ignored while loading is under way.
		if (LoadingMain.IsLoading ()) {
			return;
		}

		transform.parent.SendMessage ("OnClick", new System.Collections.Generic.KeyValuePair<Vector3, int>(transform.position, skillIndex_));
	}
}
