/*
 * Keeps a switch's child sphere trigger off until OpenSwitch turns it on, plays the "open" clip if
 * one exists and starts the child effect. Awake caches the first matching child components.
 */
using UnityEngine;

public class LevelSwitch : MonoBehaviour
{
	private SphereCollider collider_ = null;
	private Animation animation_ = null;
	private CustomEffectComponent effect_ = null;
	
	// Use this for initialization
	void Awake ()
	{
		collider_ = GetComponentInChildren<SphereCollider>();
		collider_.enabled = false;
		
		effect_ = GetComponentInChildren<CustomEffectComponent>();
		Vector3 effectPosition = effect_.transform.localPosition;
		effectPosition.y = 0.2f; //Switch의 on/off 애니매이션에 따라 effect의 위치조정
		effect_.transform.localPosition = effectPosition;
		
		animation_ = GetComponentInChildren<Animation>();
	}
	
	void OpenSwitch()
	{
		collider_.enabled = true;
		// The clip lookup is checked first so that a switch with no "open" clip still opens.
		if (null != animation_ && null != animation_["open"]) {
			animation_.Play("open");
		}
		
		effect_.Play();
	}
}
