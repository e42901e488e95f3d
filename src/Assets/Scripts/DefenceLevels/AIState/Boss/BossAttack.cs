/*
 * Each frame, when the boss is not already using a skill, asks AI_Boss.SelectSkill for a skill
 * name and uses the first skill-list entry whose aniName matches. When level updates stop, it
 * sends the boss to idle and disables itself.
 */
using UnityEngine;

public class BossAttack : State
{
	private AI_Boss _bossAI;

	void OnEnable()
	{
		_bossAI = _ai as AI_Boss;
	}

	void Update()
	{
		if (LevelManager.instance.IsUpdateEnabled() == false)
		{
			_bossAI.GotoIdleState();
			enabled = false;
			return;
		}

		// 스킬 사용중일 때는 실행하지 않음.
		if (_bossAI._skillManager.IsUsingSkill())
			return;
		
		string selectedSkill = _bossAI.SelectSkill();
		// A null or unmatched name uses no skill this frame, but the phase's pattern index has
		// already moved on.
		for (int i = 0; i < _bossAI._skillManager.skillList.Length; ++i)
		{
			if (_bossAI._skillManager.skillList[i].aniName == selectedSkill)
			{
				_bossAI.UseSkill(i);
				break;
			}
		}
	}
}
