/*
 * Hit state that runs while it is enabled. OnEnable cancels skills and navigation and plays the
 * hit animation. For knockback or normal hits with force, it also sets a push direction and speed.
 * Update then slides the body for 0.3 s, waits for the animation to end and for the AI to be
 * movable, and hands control to the targeted or idle state.
 */
using UnityEngine;

// 피격 상태: 사용 중인 스킬을 끊고 피격 모션, 넉백 후 이전 행동(추적/대기)으로 돌아간다.
public class Hit : State
{
	private const float KNOCKBACK_TIME = 0.3f;

	private float moveRemain_;
	private float moveSpeed_;
	private Vector3 moveDir_;

	void OnEnable()
	{
		if (null == _ai)
			Init();
		if (null == _ai)
			return;

		if (null != _ai._skillManager)
		{
			_ai._skillManager.StopAllCoroutines();
			_ai._skillManager.ResetSkill();
		}
		_ai.StopNavMeshAgent();

		if (null != _aniCtrl)
		{
			_aniCtrl.Stop();
			_aniCtrl.Play(_aniCtrl.IsExist("hit01") ? "hit01" : "hit", false);
		}

		moveRemain_ = 0.0f;
		HitData hitData = _ai._hitData;
		if (null != hitData && hitData.force > 0.0f
			&& (hitData.hitType == HitType.KnockBack || hitData.hitType == HitType.Normal))
		{
			StartKnockBack(hitData);
		}
	}

	private void StartKnockBack(HitData hitData)
	{
		Vector3 from;
		if (null != _ai._hitterObject)
			from = _ai._hitterObject.transform.position;
		else if (null != hitData.ai)
			from = hitData.ai.GetPosition();
		else
			return;

		Transform root = _ai.GetRootGameObject().transform;
		Vector3 dir = _ai.GetPosition() - from;
		dir.y = 0.0f;
		// When attacker and victim stand on the same spot there is no direction, so the push goes
		// backward.
		if (dir.sqrMagnitude <= 0.0f)
			dir = -root.forward;
		dir.Normalize();

		// 넉백은 세기 100 에 2m, 일반 피격은 그 1/4
		float distance = hitData.force * (hitData.hitType == HitType.KnockBack ? 0.02f : 0.005f);
		moveDir_ = dir;
		// Example: a knockback with force 100 covers 2 m over 0.3 s, about 6.67 m/s.
		moveSpeed_ = distance / KNOCKBACK_TIME;
		moveRemain_ = KNOCKBACK_TIME;

		// 때린 쪽을 바라본다
		root.rotation = Quaternion.LookRotation(-dir);
	}

	protected virtual void Update()
	{
		if (null == _ai || _ai.IsDead())
			return;

		if (moveRemain_ > 0.0f)
		{
			// Clamping the last step to the time that remains makes the total distance exact.
			float dt = Mathf.Min(Time.deltaTime, moveRemain_);
			moveRemain_ -= dt;

			Vector3 delta = moveDir_ * moveSpeed_ * dt;
			// Moving through the agent keeps the body on the navmesh.
			if (null != _navAgent && _navAgent.enabled)
				_navAgent.Move(delta);
			else
				_ai.GetRootGameObject().transform.position += delta;
			return;
		}

		if (null != _aniCtrl && (_aniCtrl.IsPlaying("hit01") || _aniCtrl.IsPlaying("hit")))
			return;

		// 스턴, 빙결 등으로 움직일 수 없으면 피격 상태 유지
		if (!_ai.IsMovable())
			return;

		if (null != _ai._targetObject)
			_ai.GotoTargetedState(_ai._targetObject);
		else
			_ai.GotoIdleState();

		// 돌아갈 상태가 없는 경우
		if (enabled)
			enabled = false;
	}
}
