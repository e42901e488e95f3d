/*
 * Builds one compact battle log in a static StringBuilder. Each record is a one-letter TagKeyword
 * followed by its value, and records are separated by "|". Numbers are mostly written in hex, and
 * several records pack small fields into one bit-field integer. LogClear empties the buffer and
 * re-arms up to three random status snapshots, which KillMob may trigger. LogString returns the
 * buffer passed through CryptUtil.XOREncode, while LogString2 returns the raw text.
 */
using System;
using System.Collections.Generic;
using System.Text;

public static class BattleLogManager
{
	private enum TagCode
	{
		StageStart = 0,
		StageEnd,
		KillMob,
	}
	private enum TagKeyword
	{
		S,	//ステージ開始
			//ステージ識別 / 開始時刻
		K,	//Killレコード
		E,	//ステージ終了
			//ステージ終了時刻
		D,	//ダブルスコア / ダメージ
		B,	//スコアボーナス
			//獲得ボーナススコア
		R,	//ラウンド開始
			//ラウンド数 / ラウンド開始時刻
		C,	//コインボーナス
			//獲得ボーナスコイン
		H,	//HP更新
		A,	//バフ追加
		U,	//バフ削除
		T,	//ステータス
	}
	private static StringBuilder	sb = new StringBuilder();
	/// <summary>
	/// Starts at 0, so no random status records are written until LogClear has run.
	/// </summary>
	private static int status_log_count = 0;
	private static readonly int MAX_STATUS_LOG_COUNT = 3;
	
	public static void LogClear()
	{
		status_log_count = MAX_STATUS_LOG_COUNT;
		if(sb.Length == 0){
			return;
		}
		sb.Remove(0, sb.Length);
	}
	
	static void SetLog(TagKeyword key, int value1)
	{
		SetLog(key, value1.ToString());
	}
	
	static void SetLog(TagKeyword key, string value1)
	{
		if(sb.Length != 0){
			sb.Append("|");
		}
		
		sb.AppendFormat("{0}{1}", key.ToString(), value1);
	}
	
	public static void StageStart(int stage)
	{
		SetLog(TagKeyword.S, string.Format("{0},{1}", stage, Now()));
		//(ゲーム時刻)
	}
	
	public static void KillMob(int mob, int lv, int bosstype, int damage = 0, CharacterData char1 = null, CharacterData char2 = null, CharacterData char3 = null)
	{
		RandomStatusLog();
		if(SharedData.GetGameMode() != GameMode.Survivor){
			// The fifth field is always 0, and a missing character writes level 0.
			SetLog(TagKeyword.K, string.Format("{0:X},{1:X},{2:X},{3:X},{4:X},{5:X},{6:X},{7:X}",
				mob, lv, bosstype, damage, 0,
				null != char1 ? char1.level : 0,
				null != char2 ? char2.level : 0,
				null != char3 ? char3.level : 0));
		}else{
			// In Survivor, the kill record instead ends with the power-up rate to two decimals.
			SetLog(TagKeyword.K, string.Format("{0:X},{1:X},{2:X},{3:X},{4:#0.00}", mob, lv, bosstype, damage, LevelManager.instance.GetPowerUpRate()));
		}
	}

	public static void StageEnd()
	{
		if(SharedData.GetGameMode() == GameMode.Survivor){
			int score = LevelScoreData.instance.baseScore + LevelScoreData.instance.bonusScore;
			// In Survivor, the end record carries the time, the total of base and bonus score, and
			// the coin count.
			SetLog(TagKeyword.E, string.Format("{0},{1:X},{2:X}", Now(), score, LevelScoreData.instance.coin));
		}else{
			SetLog(TagKeyword.E, Now());
		}
	}
	
	public static void DoubleScore(bool isStart)
	{
		SetLog(TagKeyword.D, isStart ? 1 : 0);
	}

	public static void BonusScore(int score)
	{
		SetLog(TagKeyword.B, string.Format("{0:X}", score));
	}
	
	public static void BonusCoin(int coin)
	{
		SetLog(TagKeyword.C, string.Format("{0:X}", coin));
	}
	
	public static void RoundStart(int round)
	{
		SetLog(TagKeyword.R, string.Format("{0},{1}", round, Now()));
	}
	
	public static void Status()
	{
		StringBuilder status = new StringBuilder();
		// Up to three party slots, each joined by "/" and starting with the slot number. Slots
		// whose csn has no AI are skipped.
		for(int slot = 0; slot < 3; slot++){
			int csn = 0;
			if(slot == 0){
				csn = FriendManager.myData.csn;
			}else if(slot == 1){
				csn = FriendManager.myData.slot2csn;
			}else{
				csn = FriendManager.myData.slot3csn;
			}
			
			AI ai = LevelManager.instance.GetPlayerAIByCSN(csn);
			if(null == ai){
				continue;
			}
			
			if(status.Length != 0){
				status.Append("/");
			}
			status.Append(string.Format("{0},{1:X},{2:X},{3:X},{4:X},{5:X},{6:#0.00},{7:#0.00},{8:#0.00},{9:#0.00},{10:#0.00},{11:#0.00},{12:#0.00},{13:#0.00}",
				slot, ai.characterId, ai.status.level, ai.status.hp, ai.status.atk, ai.status.def,
				ai.status.atk_speed, ai.status.move_speed, ai.status.base_move_speed,
				ai.status.critical, ai.status.criticalDamage, ai.status.dodge,
				ai.status.tenacity, ai.status.penetration));
		}
		SetLog(TagKeyword.T, status.ToString());
	}
	
	public static void AddBuff(int id, int pid, int skill)
	{
		if(SharedData.GetGameMode() != GameMode.PvP){
			return;
		}
		
		int value = 0;
		// Layout: id in bits 0-2, pid in bits 3-5, skill in bits 6-8.
		value |= id & 7;
		value |= (pid & 7) << 3;
		value |= (skill & 7) << 6;
		SetLog(TagKeyword.A, string.Format("{0:X}", value));
	}
	
	public static void RemoveBuff(int id, int buffType)
	{
		if(SharedData.GetGameMode() != GameMode.PvP){
			return;
		}
		
		int value = 0;
		value |= id & 7;
		// Layout: id in bits 0-2, buffType in bits 3-8.
		value |= (buffType & 63) << 3;
		SetLog(TagKeyword.U, string.Format("{0:X}", value));
	}
	
	public static void Damage(AI targetAI, AI hitterAI, int skill, bool isCritical, int at_buff, int df_buff, int damage)
	{
		int targetIndex = 0;
		int hitterIndex = 0;
		if(SharedData.GetGameMode() == GameMode.PvP){
			targetIndex = targetAI.GetPVPPlayerIndex(false);
			// A missing hitter in PvP is written as index 6. In Boss mode, the boss target is
			// index 6 and the hitter is its slot number minus 1.
			hitterIndex = (null != hitterAI) ? hitterAI.GetPVPPlayerIndex(false) : 6;
		}else if(SharedData.GetGameMode() == GameMode.Boss){
			if(null == hitterAI || !hitterAI.IsMyPlayer()){
				return;
			}
			if(!targetAI.IsBoss()){
				return;
			}
			targetIndex = 6;
			hitterIndex = FriendManager.GetSlotIndexByCSN(hitterAI.csn) - 1;
		}else{
			return;
		}
		
		// Only the low 16 bits of damage are stored, and bit 31 flags values above 32767.
		bool isOver = damage > 32767;
		if(damage < 0){
			damage = 0;
		}
		
		int value = 0;
		// The damage nibbles are interleaved with the other fields. For example, 0x1234 puts 4, 3,
		// 2 and 1 at bits 3, 10, 17 and 22. The other fields are target in bits 0-2, hitter in
		// 7-9, skill in 14-16, critical in 21, df_buff in 26-28 and at_buff in 29-30.
		value |= targetIndex & 7;
		value |= (damage & 15) << 3;
		value |= (hitterIndex & 7) << 7;
		value |= ((damage & 240) >> 4) << 10;
		value |= (skill & 7) << 14;
		value |= ((damage & 3840) >> 8) << 17;
		value |= (isCritical ? 1 : 0) << 21;
		value |= ((damage & 61440) >> 12) << 22;
		value |= (df_buff & 7) << 26;
		value |= (at_buff & 3) << 29;
		value |= (isOver ? 1 : 0) << 31;
		SetLog(TagKeyword.D, string.Format("{0:X}", value));
	}
	
	public static void HPUpdate(int id, int hp)
	{
		if(SharedData.GetGameMode() != GameMode.PvP){
			return;
		}
		
		if(hp < 0){
			hp = 0;
		}
		if(hp > 65535){
			hp = 65535;
		}
		
		int value = 0;
		value |= id & 7;
		// The low byte of hp goes in bits 10-17, and the bitwise complement of the high byte goes
		// in bits 20-27. For example, hp 300 (0x12C) stores 0x2C and 0xFE.
		value |= (hp & 255) << 10;
		value |= ((~hp >> 8) & 255) << 20;
		SetLog(TagKeyword.H, string.Format("{0:X}", value));
	}
	
	public static string LogString()
	{
		Debug.Log(LogString2());
		return CryptUtil.XOREncode(sb.ToString());
	}
	
	public static string LogString2()
	{
		return sb.ToString();
	}
	
	static string Now()
	{
		// Game time with at most one decimal, such as 12.34 giving "12.3", using invariant culture
		// so the separator is always ".".
		return UnityEngine.Time.time.ToString("###.#", System.Globalization.CultureInfo.InvariantCulture);
	}
	
	static void RandomStatusLog()
	{
		if(status_log_count <= 0){
			return;
		}
		
		// Random values 0 through 500 out of 10000 pass, a chance of about 5% per kill.
		if(UnityEngine.Random.Range(0, 10000) <= 500){
			status_log_count--;
			Status();
		}
	}
}
