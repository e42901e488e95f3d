/*
 * Player-controlled movement state driven by the mouse and auto-play. Each frame a held mouse
 * button either locks onto a clicked live monster or, with auto-play off, walks to the clicked
 * nav-mesh point. With no new input, the character attacks, dashes or walks toward its current
 * target, or idles once its destination is reached. Auto-point mode heads for the nearest monster
 * or, once all are dead, the level end point. Agent position and rotation updates run only while
 * moving, and target and destination changes are copied to the party and the UI.
 */
using UnityEngine;

public class FreeMove : State
{
	/// <summary>
	/// Counts down after a monster is clicked. While above 0, mouse input is ignored, so a held
	/// button does not swap the target for a ground destination.
	/// </summary>
	float _targetLockTimer;
	/// <summary>
	/// -1 means nothing queued; Update turns it into 0, the basic skill, before the range checks.
	/// OnUseSkill sets it from outside.
	/// </summary>
	int _nextSkill;

	/// <summary>
	/// Set when a press starts over the GUI and held until the button is released, so dragging off
	/// a HUD element does not move the character.
	/// </summary>
	bool _inputLocked;
	/// <summary>
	/// Set by LockUserInput; it blocks only mouse handling, not attacks on an existing target.
	/// </summary>
	bool _tutorialLocked;

	void OnEnable()
	{
		// reset agent position
		_navAgent.updatePosition =
			_navAgent.updateRotation = false;
		SetIdleAnimation();

		_targetLockTimer = 0;
		_nextSkill = -1;
		_inputLocked = false;
		_tutorialLocked = false;
	}

	/// <summary>
	/// Checks level control and the skill manager, unlike _ai.IsMovable, which Update checks
	/// separately.
	/// </summary>
	bool IsMovable()
	{
		if (!LevelManager.instance.isControlEnabled( ))
		{
			return false;
		}

		if (_ai._skillManager.IsMovable() == false)
		{
			return false;
		}

		return true;
	}

	void Update()
	{
		if (!LevelManager.instance.isControlEnabled())
		{
			SetIdleAnimation();
			return;
		}

		if (Time.timeScale <= 0)
			return;
		
		if (_targetLockTimer > 0)
		{
			_targetLockTimer -= Time.deltaTime;
		}

		if (_ai.IsMovable() == false)
		{
			return;
		}

		// Next Point ?
		if (_ai.isGotoNextAutoPoint())
		{
			MoveToNextPoint();
			return;
		}

		bool isMovement = false;
		bool rawMouseDown = Input.GetMouseButtonDown(0);
		bool mouseDown = Input.GetMouseButton(0);

		if (SharedData.GetGameMode() == GameMode.PvP)
		{
			// PvP ignores mouse input completely, leaving only target and auto-point behaviour.
			rawMouseDown = mouseDown = false;
		}

		if (_inputLocked && !mouseDown)
		{
			_inputLocked = false;
		}

		if (_tutorialLocked == false && _targetLockTimer <= 0 && !_inputLocked)
		{
			if (mouseDown && IsMovable())
			{
				// 버튼이 눌려있는 상태에서 GUI 시점의 마우스 다운이일때
				if (rawMouseDown && HUDManager.instance.IsOnGUI() )
				{
					_inputLocked = true;
					return;
				}

				Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

				RaycastHit hit;
				// Only the Monster layer is hit. The collider must also be tagged Monster and its
				// AI alive; otherwise, with auto-play off, the click falls through to a ground
				// move.
				if (Physics.Raycast(ray, out hit, Mathf.Infinity, 1 << LayerMask.NameToLayer("Monster")))
				{
					_navAgent.updatePosition = true;
					_navAgent.updateRotation = true;
					
					_navAgent.speed = _ai.data.walkSpeed * _ai.status.move_speed;
					GameObject target = hit.collider.gameObject;

					if (target.CompareTag("Monster") && !target.GetComponentInChildren<AI>().IsDead())
					{
						isMovement = true;
						SetTarget(target);
					}
				}
				
				if (SharedData.GetAutoPlay() == false)
				{
					if (isMovement == false)
					{
						isMovement = true;
						SetDestination();
					}
				}			
			}
		}

		if (!_ai._skillManager.IsUsingSkill() && !isMovement)
		{
			if (_ai._targetObject == null)
			{
				if (IsReachedToDestination())
				{
					_ai.StopNavMeshAgent();
					_navAgent.updatePosition = false;
					_navAgent.updateRotation = false;

					SetIdleAnimation();
					LevelUIManager.instance.SetMoveTarget(null);
					LevelUIManager.instance.SetMonsterTarget(null);
				}
				else
				{
					if (_navAgent.hasPath == false && _navAgent.enabled)
					{
						// Re-issues the same destination when the agent has lost its path but has
						// not arrived.
						_navAgent.SetDestination(_navAgent.destination);
					}
					_navAgent.updatePosition = true;
					_navAgent.updateRotation = true;
				}
			}
			else
			{
				// 스킬이 없으면 일반 스킬 사용하도록 처리함.
				if (_nextSkill == -1)
				{
					_nextSkill = 0;
				}

				// Skill range first, then dashRange: with range 2 and dashRange 6, a target 1.5
				// away is attacked, 4 away is dashed to and 10 away is walked to.
				if (CheckTargetDistance(_ai._skillManager.GetSkillRange(_nextSkill)))
				{
					_navAgent.updatePosition = false;
					_navAgent.updateRotation = false;
					_ai.StopNavMeshAgent();
					_ai.UseSkill(_nextSkill);
					// Cleared after use so the next pass falls back to the basic skill unless
					// OnUseSkill queues another.
					_nextSkill = -1;
				}
				else if (CheckTargetDistance(_ai.data.dashRange))
				{
					_aniCtrl.Play("dash", false);
					_navAgent.updatePosition = true;
					_navAgent.updateRotation = true;

					_navAgent.speed = _ai.data.dashSpeed * _ai.status.move_speed;
					_navAgent.SetDestination(_ai._targetObject.transform.position);
				}
				else
				{
					_aniCtrl.Play("walk", false);
					_navAgent.updatePosition = true;
					_navAgent.updateRotation = true;

					_navAgent.speed = _ai.data.walkSpeed * _ai.status.move_speed;
					_navAgent.SetDestination(_ai._targetObject.transform.position);
				}
			}
		}
	}

	private bool IsReachedToDestination()
	{
		// Partial or invalid paths never count as arrived, and arrival needs a remaining distance
		// of 0.1 or less.
		return !_navAgent.pathPending
			&& _navAgent.pathStatus == NavMeshPathStatus.PathComplete
			&& _navAgent.remainingDistance <= 0.1f;
	}

	private bool CheckTargetDistance(float fDistance)
	{
		float fSqrMag = (_ai.GetRootGameObject().transform.position - _ai._targetObject.transform.position).sqrMagnitude;
		// Compares squared lengths to avoid a square root: a range of 3 means a squared distance
		// up to 9.
		return fSqrMag <= fDistance * fDistance;
	}

	private void SetIdleAnimation()
	{
		string idleAnimation;
		if( _aniCtrl.IsExist("wait") == true )
		{
			idleAnimation = "wait";
		}
		else
		{
			idleAnimation = "idle";
		}

		if( !_aniCtrl.IsPlaying(idleAnimation) )
		{
			_aniCtrl.PlayWithCheckLoop(idleAnimation, false);
		}
	}

	private void OnUseSkill( int skillIndex )
	{
		_nextSkill = skillIndex;
	}

	private void SetDestination()
	{
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		
		RaycastHit hit;
		if (Physics.Raycast(ray, out hit, Mathf.Infinity, 1 << 9))
		{
			NavMeshHit hit2;
			// The clicked point is snapped to the nearest nav-mesh position within 1 unit; if none
			// exists, the click is ignored.
			if (NavMesh.SamplePosition(hit.point, out hit2, 1.0f, 1 << 0))
			{
			}
			else
			{
				return;
			}
			
			Move(hit2.position);
		}
	}

	private void Move(Vector3 destination)
	{
		_aniCtrl.Play("walk", false);
		_navAgent.updatePosition = true;
		_navAgent.updateRotation = true;
		
		_navAgent.speed = _ai.data.walkSpeed * _ai.status.move_speed;
		// Clearing the target and queued skill makes the ground move take priority over any
		// attack.
		_ai._targetObject = null;
		_nextSkill = -1;

		_navAgent.SetDestination(destination);
		_navAgent.Resume();

		LevelUIManager.instance.SetMoveTarget(_navAgent.destination);

		_ai.SendMessageToParty("SetDestination", destination);
		LevelUIManager.instance.SetMonsterTarget(null);
	}

	private void SetTarget(GameObject target)
	{
		_ai._targetObject = target;
		// Starts the 0.5 s input lock so the same held click cannot retarget straight away.
		_targetLockTimer = 0.5f;
		_nextSkill = 0;

		_ai.SendMessageToParty("SetTargetObject", target);

		LevelUIManager.instance.SetMoveTarget(null);
		LevelUIManager.instance.SetMonsterTarget(target);
	}

	void LockUserInput(bool bLock)
	{
		_tutorialLocked = bLock;
		// Locking clears the target and stops and resets the agent's path; unlocking only clears
		// the flag.
		if (bLock)
		{
			_ai._targetObject = null;

			_navAgent.Stop(true);
			_navAgent.ResetPath();

			_ai.StopNavMeshAgent();
		}
	}

	void MoveToNextPoint()
	{
		if( _ai._skillManager.IsUsingSkill() == true )
		{
			return;
		}

		// Once every monster is dead, the character heads for the level end point; otherwise it
		// heads for the closest auto-play target.
		if (LevelRoundData.instance.IsAllMonsterDead())
		{
			_navAgent.updatePosition = true;
			_navAgent.updateRotation = true;
			
			_navAgent.speed = _ai.data.walkSpeed * _ai.status.move_speed;
			_ai._targetObject = null;
			_nextSkill = -1;
						
			GameObject endPoint = LevelManager.instance.GetEndPoint(false);
			
			if (endPoint == null)
			{
				SetIdleAnimation();
				return;
			}
			
			_navAgent.SetDestination(LevelManager.instance.GetEndPoint(false).transform.position);
			_navAgent.Resume();

			LevelUIManager.instance.SetMoveTarget(_navAgent.destination);

			_aniCtrl.Play("walk", false);
			
			_ai.SendMessageToParty("SetDestination", LevelManager.instance.GetEndPoint(false).transform.position);
			LevelUIManager.instance.SetMonsterTarget(null);
		}
		else
		{
			_navAgent.updatePosition = true;
			_navAgent.updateRotation = true;
			
			_navAgent.speed = _ai.data.walkSpeed * _ai.status.move_speed;
			// The chosen monster is used only as a destination; _targetObject stays null here, so
			// Update does not attack it through this path.
			_ai._targetObject = null;
			_nextSkill = -1;
			
			GameObject target = _ai.FindClosestTargetForAutoPlay(0, false);
			
			if (target == null)
			{
				SetIdleAnimation();
				return;
			}
			
			if (null != _navAgent && _navAgent.enabled)
			{
				_navAgent.SetDestination(target.transform.position);
				_navAgent.Resume();
			}
			
			LevelUIManager.instance.SetMoveTarget(_navAgent.destination);
			_aniCtrl.Play("walk", false);
			_ai.SendMessageToParty("SetDestination", target.transform.position);
			LevelUIManager.instance.SetMonsterTarget(null);
		}
	}
}
