/*
 * Skips any hit reaction: on enable it disables itself and returns the boss to the targeted state
 * on its current target.
 */
using UnityEngine;

public class BossHit : State
{
	void OnEnable()
	{
		// 멈추지 않음.
		enabled = false;
		_ai.GotoTargetedState(_ai._targetObject);
	}
}
