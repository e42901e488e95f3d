/*
 * Doubles the parallax offsets unless CommonUtil.IsSdAtlas accepts the sprite's replacement atlas.
 */
using UnityEngine;

public class ParallexObject : MonoBehaviour
{
	public int xOffset;
	public int yOffset;

	void Start()
	{
		UISprite sp = this.GetComponent<UISprite>();

		if(!CommonUtil.IsSdAtlas(sp.atlas.replacement))
		{
			this.xOffset *= 2;
			this.yOffset *= 2;
		}
	}
}
