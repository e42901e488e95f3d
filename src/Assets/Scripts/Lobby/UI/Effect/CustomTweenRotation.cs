/*
 * Rotates by lerping Euler angles from `from` to `to` and rebuilding the quaternion each frame.
 * Because of this, 0 to 360 makes a full turn rather than taking the shortest path.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Tween/Rotation")]
public class CustomTweenRotation : UITweener {
	public Vector3 from;
	public Vector3 to;
	
	Transform mTrans;
	
	public Transform cachedTransform { get { if (mTrans == null) mTrans = transform; return mTrans; } }

	public Quaternion rotation{
		get { return cachedTransform.localRotation; }
		set { cachedTransform.localRotation = value; }
	}
	
	protected override void OnUpdate (float factor, bool isFinished) {
		Vector3 euler = Vector3.Lerp(from, to, factor);
		cachedTransform.localRotation = Quaternion.Euler(euler); 
	}
	
	/// <summary>
	/// Creates and returns a TweenRotation, not this class. A duration of 0 or less jumps to the
	/// end and disables the tween.
	/// </summary>
	static public TweenRotation Begin (GameObject go, float duration, Quaternion rot) {
		TweenRotation comp = UITweener.Begin<TweenRotation>(go, duration);
		comp.from = comp.rotation.eulerAngles;
		comp.to = rot.eulerAngles;

		if (duration <= 0f) {
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}
