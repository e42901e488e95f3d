/*
 * Plays a box's hit animation once, using "hit" when the controller has it and "hit01" otherwise.
 */
using UnityEngine;

public class BoxHit : Hit
{
	void OnEnable()
	{
		_aniCtrl.Stop();
		if (_aniCtrl.IsExist("hit") == true)
		{
			_aniCtrl.Play("hit", false);
		}
		else
		{
			_aniCtrl.Play("hit01", false);
		}
	}
}
