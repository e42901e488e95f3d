/*
 * Chase-and-attack state for a computer-controlled character. On enable it plays the wait
 * animation, caches the skill use rates and the agent's acceleration, regenerates its trigger
 * group and may show the boss HP bar. Each frame, with a target and no skill running, it uses the
 * queued skill once the target is in its range, or walks toward the target otherwise. After each
 * use it rolls for the next skill.
 */
using UnityEngine;

public class ChaseAttack : State
{
	int[] skillUseRate_;
	/// <summary>
	/// Index 0 is the basic skill; it becomes non-zero only after a successful roll.
	/// </summary>
	int nextSkill_ = 0;

	float accel;

	void OnEnable()
	{
		_aniCtrl.Play("wait", false);
		skillUseRate_ = _ai.data.skillUseRate;

		// Cached on enable so the per-frame scaling always starts from the original acceleration
		// instead of compounding.
		accel = _navAgent.acceleration;

		if (_ai.data.trigMaster != -1)
		{
			LevelRoundData.instance.RegenTrigger(_ai.data.trigMaster);
		}

		// Show Boss HP
		if (_ai.data.bossType > 1 && _ai.data.hideHP == false)
		{
			LevelUIManager.instance.ShowBossHPBar(_ai);
		}
	}
	
	void OnDisable()
	{
	}

	void Update()
	{
		if( _ai.IsMovable() == false )
			return;

		// 타겟 없는 경우
		if( null == _ai._targetObject )
		{
			_ai.GotoIdleState();
		}
		else if( false == _ai._skillManager.IsUsingSkill() )
		{
			if (_ai._buffManager.IsExist(BuffType.Silence))
			{
				// Silence forces the basic skill even if a roll had queued another.
				nextSkill_ = 0;
			}

			if (_ai.CheckTargetDistance(_ai._skillManager.GetSkillRange(nextSkill_)))
			{
				_ai.StopNavMeshAgent();				
				_ai.UseSkill( nextSkill_ );

				// 다음 스킬 결정
				nextSkill_ = 0;
				// Skill i (from 1) uses skillUseRate_[i − 1] as a percent chance, and the bounds
				// keep i valid in both arrays. Inactive or unusable skills are skipped. The first
				// success wins, so earlier skills take priority. With rates {30, 0, 100}, skill 1
				// is picked 30% of the time, skill 2 never, and skill 3 otherwise.
				for (int i = 1;
					i < _ai._skillManager.skillList.Length && i <= skillUseRate_.Length;
					++i)
				{
					// 사용 가능한 스킬 체크
					if (_ai._skillManager.IsActiveSkill(i) == false
						|| _ai._skillManager.IsUseable(i) == false)
					{
						continue;
					}

					// 스킬 사용시도
					int useRate = skillUseRate_[i - 1];
					if( useRate > 0
						&& Random.Range(1,101) <= useRate )
					{
						nextSkill_ = i;
						break;	// 사용할 스킬은 하나.
					}
				}
			}
			else if (false == _ai.IsHitState())
			{
				if (!_aniCtrl.IsPlaying("walk"))
					_aniCtrl.Play("walk", false);

				// 타겟을 향해 이동
				_navAgent.speed = (_ai.data.dashSpeed + _ai.data.addSpeed) * _ai.status.move_speed;
				_navAgent.acceleration = accel * (1+LevelManager.instance.GetPowerUpRate());
					
				if (null != _navAgent && _navAgent.enabled)
				{
					_navAgent.SetDestination(_ai._targetObject.transform.position);
				}
			}
		}
	}
}
