/*
 * Handles a box's death. Unless the ZeroProfit punishment is active, it pays the player a coin
 * reward scaled by difficulty and the event coin bonus, and logs the kill when rewards are on. It
 * then runs the base death handling and clears and stops every particle system under the box.
 */
using UnityEngine;

public class BoxDie :  Die
{
	protected override void OnEnable()
	{
		if (FriendManager.CheckPunished(Punish.ZeroProfit) == false)
		{
			int iDefGold = 20;
			int iPerLevelIncreaseGold = 10;
			float fDifficultyFactor = (float)CommonUtil.GetRoundOffset(true) / CommonUtil.BoxGoldStandardOffset;
			// Reward is 20 × factor² + 10: factor 1 gives 30, and factor 1.5 gives 55. An
			// event_coin of 50 then multiplies 30 by 1.5, giving 45.
			int iReward = CommonUtil.RoundToInt(iDefGold * fDifficultyFactor * fDifficultyFactor +
				iPerLevelIncreaseGold);

			iReward = CommonUtil.RoundToInt(iReward * (1 + SharedData.event_coin / 100.0f));
			LevelManager.instance.GetMyPlayerAI().AddCoin(iReward);

			if ( iReward > 0 )
			{
				_ai.ShowCoinText( iReward );
			}

			if (!_ai.isNoReward)
			{
				BattleLogManager.KillMob(_ai.characterId, _ai.data.level, _ai.data.bossType, 0, null, null, null);
			}
		}

		base.OnEnable();

		// 파티클은 비활성화
		ParticleSystem[] particles = _ai.GetRootGameObject().GetComponentsInChildren<ParticleSystem>();
		foreach (ParticleSystem particle in particles)
		{
			particle.Clear();
			particle.Stop();
		}
	}
}
