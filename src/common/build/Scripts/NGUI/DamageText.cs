/*
 * Creates one HUDText from a prefab under the HUD root that follows this transform, and destroys
 * it along with this component; hudText is null until Init runs.
 */
using UnityEngine;
using Grimoire.Game;

public class DamageText : MonoBehaviour
{
	HUDText mText = null;
	public HUDText hudText { get{ return mText; } }
	
	public void Init(GameObject prefab)
	{
		if(null == HUDRoot.go)
		{
			Destroy(this);
			return;
		}
		GameObject go = NGUITools.AddChild(HUDRoot.go, prefab);
		mText = go.GetComponentInChildren<HUDText>();
		go.AddComponent<UIFollowTarget>().target = transform;
		
	}

	void OnDestroy()
	{
		if(null != mText)
			Destroy(mText.gameObject);
	}
}
