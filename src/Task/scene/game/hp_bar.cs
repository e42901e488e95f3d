/*
 * Spawns an HP bar from a prefab under the HUD root and makes it follow this component's
 * transform. It keeps the bar's slider, plus the warning sprite that carries a TweenAlpha, so
 * ShowWarning can toggle it.
 */
using UnityEngine;

public class HPBar : MonoBehaviour {
	UISlider mSlider;
	UISprite mWarning;
	
	public UISlider uiSlider { get { return mSlider; } }
	public HPBar Init( GameObject prefab )
	{
		// With no HUD root, the component destroys itself and returns null, so callers must check
		// the result.
		if( HUDRoot.go == null )
		{
			Object.Destroy( this );
			return null;
		}
		var gameObject = NGUITools.AddChild(HUDRoot.go, prefab);
		mSlider = gameObject.GetComponentInChildren<UISlider>();
		var tweenAlpha = gameObject.GetComponentInChildren<TweenAlpha>();
		if( null != tweenAlpha )
		{
			mWarning = tweenAlpha.GetComponent<UISprite>();
		}
		
		var follow = gameObject.AddComponent<UIFollowTarget>();
		follow.target = transform;
		ShowWarning( false );
		return this;			
	}
	
	/// <summary>
	/// Destroys the slider and warning objects that Init found.
	/// </summary>
	void OnDestroy()
	{
		if( null != mSlider ) {
			Object.Destroy( mSlider.gameObject);
		}
		if( null != mWarning ) {
			Object.Destroy( mWarning.gameObject );
		}
	}
	
	public void ShowWarning(bool show)
	{
		if( null != mWarning ) {
			var tweenAlpha = mWarning.GetComponent<TweenAlpha>();
			// Turning the warning on starts its alpha tween at full opacity; turning it off stops
			// the tween and hides the sprite.
			tweenAlpha.enabled = show;
			mWarning.alpha = show ? 1.0f : 0.0f;
		}
	}
}
