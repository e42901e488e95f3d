/*
 * Boss AI that builds its state machine from data scripts, applies the data's scale and texture,
 * and chooses attacks by phase. SelectCurrentBossPhase picks the latest phase whose time has come.
 * SelectSkill then draws a weighted random skill name from that phase's current pattern and
 * advances the pattern cursor. UseSkill gates actually firing a skill by index through the skill
 * manager.
 */
using UnityEngine;

[System.Serializable]
public class BossUseSkillRate
{
	public string skillName;
	public int rate;
}

[System.Serializable]
public class BossSkillPattern
{
	public BossUseSkillRate[] useSkillRates;
}

[System.Serializable]
public class BossPhase
{
	public float timeCondition;
	public string phaseMessageID;
	public BossSkillPattern[] attackPatterns;
	
	[HideInInspector]
	public int currentPatternIdx;
}

public class AI_Boss : AI
{
	/// <summary>
	/// Must be sorted by ascending timeCondition, because phase selection stops at the first phase
	/// not yet reached.
	/// </summary>
	public BossPhase[] _bossAttackPhases;
	
	#region Main

	protected override void InitStates()
	{
		if( 0 < data.idleScript.Length )
		{
			idleState = CreateState("Idle", data.idleScript);
		}

		if( 0 < data.targetedScript.Length )
		{
			targetedState = CreateState("Targeted", data.targetedScript);
		}

		if( 0 < data.hitScript.Length )
		{
			hitState = CreateState("Hit", data.hitScript);
		}

		if( 0 < data.dieScript.Length )
		{
			dieState = CreateState("Die", data.dieScript);
		}

		if( null != idleState )
			idleState.Init();

		if( null != targetedState )
			targetedState.Init();

		if( null != hitState )
			hitState.Init();

		if( null != dieState )
			dieState.Init();

		if( data.scale != 1 )
		{
			GetRootGameObject().transform.localScale = new Vector3(data.scale,data.scale,data.scale);
			_navAgent.radius = _navAgent.radius / data.scale;

			CharacterController ctrl = GetRootGameObject().GetComponent<CharacterController>();
			ctrl.radius = ctrl.radius / data.scale;
			ctrl.height = ctrl.height / data.scale;
			ctrl.center = new Vector3(0, ctrl.center.y / data.scale, 0);
		}

		if (data.texture != null)
		{
			SkinnedMeshRenderer[] renderers = GetRootGameObject().GetComponentsInChildren<SkinnedMeshRenderer>();
			foreach (SkinnedMeshRenderer renderer in renderers)
			{
				renderer.material.mainTexture = data.texture;
			}
		}

		if( IsPlayer() == false )
		{
			GameObject[] linked = LevelData.GetLinkData( GetRootGameObject() );
			if( linked != null )
			{
				linkedObjects = linked;
			}
		}

		GotoIdleState();
	}

	public override bool UseSkill(int skillIndex)
	{
		if( IsDead() )
		{
			return false;
		}

		if( IsMovable() == false )
		{
			return false;
		}

		if( _skillManager.IsUseable(skillIndex) == false )
		{
			return false;
		}
		
		// Refuses to restart the skill that is already running.
		if( _skillManager.GetUsingSkillIndex() == skillIndex )
		{
			return false;
		}

		// skill에 따른 조건 체크
		if( null == _targetObject )
		{
			_targetObject = FindClosestTarget(0f);
			LevelUIManager.instance.SetMonsterTarget(_targetObject);
		}

		_skillManager.UseSkill(skillIndex, false);
		return true;
	}

	public string SelectSkill()
	{
		BossPhase phase = SelectCurrentBossPhase();
		if (phase == null)
			return null;

		if (phase.attackPatterns == null || phase.attackPatterns.Length == 0)
			return null;
		
		BossSkillPattern pattern = phase.attackPatterns[phase.currentPatternIdx];

		int totalRate = 0;
		foreach (BossUseSkillRate useSkillRate in pattern.useSkillRates)
		{
			totalRate += useSkillRate.rate;
		}

		string selectedSkillName = null;

		// Weighted draw: rates 3 and 1 give total 4, so num 0 to 2 picks the first skill and 3
		// picks the second. A total of 0 leaves the name null.
		int num = Random.Range(0, totalRate);
		int cumRate = 0;
		foreach (BossUseSkillRate useSkillRate in pattern.useSkillRates)
		{
			cumRate += useSkillRate.rate;
			
			if (num < cumRate)
			{
				selectedSkillName = useSkillRate.skillName;
				break;
			}
		}
		
		// 다음 인덱스로 이동 (스킬을 쓸 수 있을 때만: 쓰지 못하면 다음 프레임에 같은 패턴에서 다시 고른다)
		if (IsMovable() && _skillManager.IsUseable(_skillManager.GetSkillIndexFromAniName(selectedSkillName)))
			phase.currentPatternIdx = (phase.currentPatternIdx + 1) % phase.attackPatterns.Length;

		return selectedSkillName;
	}

	private BossPhase SelectCurrentBossPhase()
	{
		LevelManager_Boss lvmgr = LevelManager.instance as LevelManager_Boss;
		BossPhase phase = null;
		for (int i = 0; i < _bossAttackPhases.Length; ++i)
		{
			// With conditions 0, 30 and 60 and 45 seconds elapsed, the second phase is chosen. If
			// none is reached, null is returned.
			if (_bossAttackPhases[i].timeCondition <= lvmgr.ElapsedPlayTime)
			{
				phase = _bossAttackPhases[i];
			}
			else
			{
				break;
			}
		}
		return phase;
	}
	#endregion
}
