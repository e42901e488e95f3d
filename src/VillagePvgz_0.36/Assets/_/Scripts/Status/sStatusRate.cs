// 보스 종류 / 게임 모드별 능력치 배율 (CharacterDataManager.GetBossRateData)
public struct sStatusRate
{
	public float atk;
	public float def;
	public float hp;

	public sStatusRate(float atk, float def, float hp)
	{
		this.atk = atk;
		this.def = def;
		this.hp = hp;
	}
}
