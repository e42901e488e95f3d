using UnityEngine;

// BossAttackProp 이 타겟을 맞췄을 때 호출 (보스 애니메이션 이름, 맞은 타겟)
public delegate void CallbackOnHitByProp(string aniName, GameObject target);
