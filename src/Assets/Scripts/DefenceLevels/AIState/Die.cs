/*
 * Base death state. On enable it clears buffs, plays the die animation and switches off the
 * controller and nav agent. In PvP it only counts the death. Otherwise a mob logs its kill with
 * the packed damage data and starts HideRoutine, and a summon ends the summon. Outside PvP it also
 * counts event kills, drops coins and disables the trigger group once every trigger master in it
 * is dead. HideRoutine waits, adds score, may end the level on the final key boss, then blinks the
 * renderers for half a second and destroys the character.
 */
using UnityEngine;

public class Die : State
{
	/// <summary>
	/// Packed by SetDieDamage; it must be set before this state is enabled for the kill log to
	/// carry the killing hit.
	/// </summary>
	private int dieDamageData = 0;
	
	protected virtual void OnEnable()
	{
		_ai._buffManager.ClearAllBuff();
		
		if (_aniCtrl.IsExist("die") )
		{
			_aniCtrl.Play( "die", false );
		}
		else
		{
			_aniCtrl.Play( "die01", false );
		}

		EnableCollision(false);

		GameMode currGameMode = SharedData.GetGameMode();
		if (currGameMode == GameMode.PvP)
		{
			if( _ai.IsEnemy() == true )
				LevelManager.instance.AddEnemyDeadCount();
			else
				LevelManager.instance.AddPvPDeadCount();
			// PvP returns here, so no kill log, score, drop or trigger check happens.
			return;
		}
				
		// 몹인 경우 잠시 머물러 있다
		if (_ai.IsMob() == true)
		{
			if (!_ai.isNoReward)
			{
				BattleLogManager.KillMob(_ai.characterId, _ai.data.level, _ai.data.bossType,
				dieDamageData,
				FriendManager.GetMyCharacterDataBySlotIndex(1),
				FriendManager.GetMyCharacterDataBySlotIndex(2),
				FriendManager.GetMyCharacterDataBySlotIndex(3));
			}
			// Mobs stay visible until HideRoutine finishes; characters that are neither mobs nor
			// summons are not destroyed here.
			StartCoroutine("HideRoutine");
		}
		// 소환수인경우 사라짐
		else if (_ai.IsSummonPlayer() == true)
		{
			LevelManager.instance.EndSummon();
		}

		// Event mob kill count
		if (currGameMode == GameMode.None
			|| currGameMode == GameMode.Hell)
		{
			// Event Code
			if( FriendManager.lobbyBg == LobbyBg.Christmas )
			{
				if( _ai.characterId == 2011 )
				{
					LevelScoreData.instance.eventMobKillCount += 1;
				}

				if ( _ai.characterId == 2012 )
				{
					LevelScoreData.instance.eventMobKillCount2 += 1;
				}
			}
		}

		// 골드 드랍
		if (_ai.data.coin > 0)
		{
			DropManager.DropItems(_ai);
		}

		// 보스 Clear 체크
		if (_ai.data.trigMaster != -1 &&
			LevelRoundData.instance.isAllTrigMasterDead(_ai.data.trigMaster))
		{
			LevelRoundData.instance.DisableTrigger(_ai.data.trigMaster);
		}
	}

	private void EnableCollision(bool bEnable)
	{
		CharacterController ctrl	= _ai.GetRootGameObject().GetComponent<CharacterController>();
		if (null != ctrl)
		{
			ctrl.enabled = bEnable;
		}

		if (null != _navAgent)
		{
			_navAgent.enabled = bEnable;
		}
	}

	private System.Collections.IEnumerator HideRoutine()
	{
		GameMode mode = SharedData.GetGameMode();

		// Survivor mode skips the first 0.3 s pause, so score is added at once there.
		if (mode != GameMode.Survivor)
		{
			yield return new WaitForSeconds(0.3f);
		}

		// Mobs recalled by a boss give no score.
		if (!_ai.IsRecalledByBoss())
		{
			if (!FriendManager.IsTutorialPlaying(TUTORIAL_STEP.STAGE) && _ai.IsMob())
			{
				_ai.AddScore();
			}
		}

		yield return new WaitForSeconds(0.7f);

		if (mode == GameMode.None
			|| mode == GameMode.Hell)
		{
			if( LevelManager.instance.IsFinalLevel()
				&& _ai.data.isKeyMob && _ai.IsBoss()
				&& LevelRoundData.instance.IsAllKeyMonsterDead() )
			{
				// On the final level's last key boss, every monster is killed and control is
				// disabled. The routine then ends without blinking or destroying this character.
				LevelManager.instance.GotoDieAllMonster();

				// 추가 액션 - All Monster Die
				if( SharedData.IsEventSurvivor() == true )
				{
					LevelRoundData.instance.GotoDieAllMonster();
				}

				LevelManager.instance.SetControlEnabled(false);
				yield break;
			}
		}

		float timeStamp = Time.time;
		
		SkinnedMeshRenderer[] skinRenderers = _ai.GetRootGameObject().GetComponentsInChildren<SkinnedMeshRenderer>();
		MeshRenderer[] renderers = _ai.GetRootGameObject().GetComponentsInChildren<MeshRenderer>();

		foreach( MeshRenderer renderer in renderers )
		{
			if( renderer.gameObject.name == "shadow_plane" )
			{
				Object.Destroy( renderer.gameObject );
				break;
			}
		}

		while (Time.time - timeStamp < 0.5f)
		{
			bool _bEnabled = false;

			// n = floor(elapsed / 0.1): even n shows the renderers and odd n hides them. Renderers
			// are on at 0–0.1 s, off at 0.1–0.2 s and so on, giving five phases in 0.5 s.
			int n = Mathf.FloorToInt((Time.time - timeStamp) / (0.1f));
			if (n % 2 == 0)
			{
				_bEnabled = true;
			}
			else
			{
				_bEnabled = false;
			}

			foreach( Renderer renderer in skinRenderers )
			{
				// The null check skips renderers destroyed meanwhile, such as the shadow_plane
				// destroyed above.
				if( renderer != null )
				{
					renderer.enabled = _bEnabled;
				}
			}

			foreach (Renderer renderer in renderers)
			{
				if( renderer != null )
				{
					renderer.enabled = _bEnabled;
				}
			}

			yield return 0;
		}

		EnableCollision(true);
		_ai.DestroyCharacter();
	}
	
	public void SetDieDamage(AI hitterAI, int skillIndex, bool isCritical, int damage)
	{
		// A negative skill index leaves the previously packed value unchanged.
		if (skillIndex < 0)
		{
			return;
		}
		
		// Slot indices are 1-based, so num is 0-based. A hitter outside the party slots gives -1
		// and stores 0.
		int num = FriendManager.GetSlotIndexByCSN(hitterAI.csn) - 1;
		
		if (num < 0)
		{
			dieDamageData = 0;
		}
		else
		{
			bool overValue = damage > ushort.MaxValue;
			damage = Mathf.Clamp(damage, 0, ushort.MaxValue);
			
			// Bits 0–2 hold the slot, 3–5 the low bits of the skill index, 6 critical, 7–22 damage
			// clamped to 0..65535, and 23 whether damage was clamped. Slot num 1, skill 3,
			// critical, damage 1000 gives 1 + 24 + 64 + 128000 = 128089.
			dieDamageData =  (num & 7);
			dieDamageData |= ((skillIndex & 7) << 3);
			dieDamageData |= (((isCritical ? 1 : 0)) << 6);
			dieDamageData |= ((damage & ushort.MaxValue) << 7);
			dieDamageData |= ((overValue ? 1 : 0) << 23);
		}
	}
}
