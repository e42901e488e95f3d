public enum PassiveCondition
{
    /// <summary>
    /// None is 0, so a default value triggers on no condition.
    /// </summary>
    None = 0,
    HpUp = 1, // HP 올라감
    HpDown = 2, // HP 내려감
    Strike = 3, // 공격 발동될 시
    Hit = 4, // 피격 당함
    UseSkill = 5, // 스킬 발동시
    HasDebuff = 6, // 디버프 걸림
    HasBuff = 7, // 버프 걸림
    IsCritical = 8, // 캐릭터가 일반공격에 명중했을 때, 크리티컬인 경우
}
