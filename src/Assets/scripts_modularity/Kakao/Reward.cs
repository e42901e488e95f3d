/*
 * Shows one reward icon as a child of this object, using either a texture icon prefab or a sprite
 * icon prefab loaded from asset bundles. Each Show call first destroys the previous icon. It then
 * instantiates the prefab under this transform with unit scale and this object's layer, and passes
 * the reward type and id to the icon's component. m_ActiveIcon is kept only when that component is
 * found.
 */
using UnityEngine;

public class RewardIcon : MonoBehaviour
{
	private GameObject m_ActiveIcon;
	
	public UISprite GetCurrentSprite()
	{
		// After ShowTextureIcon, the active icon has no SpriteRewardIcon component, so this
		// returns null.
		SpriteRewardIcon spriteRewardIcon = m_ActiveIcon.GetComponent<SpriteRewardIcon>();
		if (spriteRewardIcon != null)
		{
			return spriteRewardIcon.GetCurrentSprite();
		}
		
		return null;
	}
	
	public void ShowTextureIcon(REWARD_TYPE type, int id)
	{
		DestoryIcon();
		
		GameObject instantiated = setRewardIconObject("ui/TextureRewardIcon.prefab");
		if (instantiated != null)
		{
			TextureRewardIcon texRewardIcon = instantiated.GetComponent<TextureRewardIcon>();
			if (texRewardIcon != null)
			{
				texRewardIcon.ShowIcon(type, id);
				m_ActiveIcon = instantiated;
			}
			else
			{
				Debug.LogWarning("icon has null.");
			}
			
			transform.LayerChildren(gameObject.layer);
		}
	}

	public void ShowSpriteIcon(REWARD_TYPE type, int id, bool isFront = false)
	{
		DestoryIcon();
		
		GameObject instantiated = setRewardIconObject("ui/SpriteRewardIcon.prefab");
		if (instantiated != null)
		{
			SpriteRewardIcon spriteRewardIcon = instantiated.GetComponent<SpriteRewardIcon>();
			if (spriteRewardIcon != null)
			{
				spriteRewardIcon.ShowIcon(type, id, isFront);
				// Only the sprite icon is moved to the parent's local origin; the texture icon
				// keeps the local position it got when it was reparented.
				instantiated.transform.localPosition = Vector3.zero;
				m_ActiveIcon = instantiated;
			}
			else
			{
				Debug.LogWarning("icon has null.");
			}
			
			transform.LayerChildren(gameObject.layer);
		}
	}
	
	GameObject setRewardIconObject(string path)
	{
		GameObject prefab = AssetBundleLoader.Load(path, typeof(GameObject)) as GameObject;
		if (prefab != null)
		{
			// Created at the world origin. Setting the parent afterwards keeps that world
			// position, so the local position depends on where this object sits.
			GameObject instantiated = Object.Instantiate(prefab,
				Vector3.zero, Quaternion.identity) as GameObject;
			if (instantiated != null)
			{
				instantiated.transform.parent = transform;
				instantiated.transform.localScale = Vector3.one;
				instantiated.layer = gameObject.layer;
				return instantiated;
			}
			else
			{
				Debug.LogWarning("Instantiate obj has null.");
			}
		}
		else
		{
			Debug.LogWarning("Loaded prefab has null. Please check prefab path.");	
		}
		
		return null;
	}
	
	void DestoryIcon()
	{
		if (m_ActiveIcon != null)
		{
			// Detaching first removes the icon from the hierarchy right away, since Destroy only
			// takes effect at the end of the frame.
			m_ActiveIcon.transform.parent = null;
			Destroy(m_ActiveIcon);
		}
	}
	
}
