/*
 * Turns boss animation events into hits, summons and stage gimmicks. An animation event calls
 * AttackProcess, which looks up the playing state's name in the inspector-set _attackData table
 * and dispatches on that entry's attack type to the normal, ground, prop, summon or wide handler.
 * Most handlers look up the skill data for the same animation name in the boss's SkillManager.
 * SendHitMessage turns that skill data into a HitData and delivers it through the boss AI. Start
 * caches the boss root, AI and SkillManager, and events that arrive before they exist are dropped.
 * Normal and ground hits share _prevAttackFrameCount, so at most one of them lands per frame.
 */
using System.Collections;

using UnityEngine;

[System.Serializable]
public class AttackEventData
{
    public BossAttackEventListener.EventType type = BossAttackEventListener.EventType.ShowWarningArea;
    public float    time;                   // 타입별 설명은 BossAttackEventListener 스크립트 참고.
    public int      value;
    public Object   propPrefab;             // AttackWithProp 전용 프리팹
}

/** 
 * Data Structure
 * aniName, attackType, recallData
 */
[System.Serializable]
public class BossAttackData
{
    public string           aniName;            // mob animation name
    public BossAttackType   attackType;         // attack type
    /// <summary>
    /// Read by RecallMobProcess, which spawns one mob per entry at the recall point with that index
    /// and skips entries whose point is missing.
    /// </summary>
    public RecallData[]     recallData;
}

[System.Serializable]
public class RecallData
{
    [System.Serializable]
    public class RecalledMobMultifliedStatus
    {
        public float    attack;
        public float    defence;
        public float    HP;
    }

    public int characterIdx;
    /// <summary>
    /// Passed to CreateMob and also written into the spawned AI's data.level.
    /// </summary>
    public int characterLevel = 1;
    public int recallPointIdx;
    public RecalledMobMultifliedStatus   multifliedStatus;
}

public class BossAttackManager : MonoBehaviour
{
    /// <summary>
    /// Matched against the animation state name. Dispatch uses the first entry with that name, but
    /// RecallMobProcess spawns mobs for every entry that shares it.
    /// </summary>
    public  BossAttackData[]    _attackData;
    /// <summary>
    /// Multiplies the boss AI's atk_speed once: 1.0 becomes 1.5 with the default.
    /// </summary>
    public  float               _berserkerAttackSpeed = 1.5f;
    public  string              _berserkerStartAnimationName = string.Empty;

    private GameObject                  _bossObj;
    private AI                          _bossAI;
    private SkillManager                _bossSkillMgr;

    /// <summary>
    /// Keeps the berserker multiplier from compounding on every frame after the power-up rate turns
    /// positive.
    /// </summary>
    private bool    _isBerserkered;

    private bool    _updatedCharacterCtrl;

    /// <summary>
    /// Frame number of the last normal or ground hit that reached SendHitMessage; it starts at 0.
    /// </summary>
    private int     _prevAttackFrameCount;

    private void Start()
    {
        // The boss root is this object's parent, and AI and SkillManager are searched in its
        // children; if either is missing, AttackProcess ignores every event.
        _bossObj = transform.parent.gameObject;
        _bossAI = _bossObj.GetComponentInChildren<AI>();
        _bossSkillMgr = _bossObj.GetComponentInChildren<SkillManager>();
    }

    // Unity의 버그때문에 숨쉬는 보스가 공중에 붕떠서 꼭짓점 위로 올라오는거 패치.
    private void Update()
    {
        // Runs only on the first Update, since the flag is set right after.
        if (_updatedCharacterCtrl == false)
        {
            var charCtrl = transform.parent.GetComponentInChildren<CharacterController>();
            charCtrl.center = new Vector3(charCtrl.center.x, charCtrl.center.y, charCtrl.center.z);
            _updatedCharacterCtrl = true;
        }

        // Polled every frame until LevelManager exists and reports a positive power-up rate; after
        // that this class never undoes the speed change.
        if (_isBerserkered == false && LevelManager.instance != null && LevelManager.instance.GetPowerUpRate() > 0.0f)
        {
            _bossAI.status.atk_speed *= _berserkerAttackSpeed;
            _isBerserkered = true;
        }
    }

    private BossAttackData GetBossAttackData(string aniName)
    {
        // Linear scan that returns the first entry with an equal name, or null so that animations
        // missing from the table raise no attack.
        foreach (var tmp in _attackData)
        {
            if (aniName == tmp.aniName)
            {
                return tmp;
            }
        }
        return null;
    }

    public void AttackProcess(AnimationEvent evt)
    {
        // The event's int parameter is the attack point index for normal and ground attacks, the
        // string a gimmick key, the float a gimmick tick, and the object the prefab for prop and
        // wide attacks.
        string  aniName = evt.animationState.name;
        int     idx = evt.intParameter;
        string  gimmickStr = evt.stringParameter;
        float   gimmickTick = evt.floatParameter;
        Object  prefab = evt.objectReferenceParameter;

        if (_bossSkillMgr == null || _bossAI == null)
        { 
            return;
        }

        var attackData = GetBossAttackData(aniName);
        if (attackData == null)
        {
            return;
        }

        // An attack type not handled by any branch leaves the event with no effect.
        if (attackData.attackType == BossAttackType.Nomal)
        {            
            NormalAttackProcess(aniName, idx, gimmickStr, gimmickTick);
        }
        else if (attackData.attackType == BossAttackType.Ground)
        {
            // Run as a coroutine so the ground hits are spread over time instead of landing at
            // once.
            StartCoroutine(GroundAttackProcess(aniName, idx));
        }
        else if (attackData.attackType == BossAttackType.Object)
        {
            PropAttackProcess(aniName, prefab);
        }
        else if (attackData.attackType == BossAttackType.Recall)
        {
            RecallMobProcess(aniName);
        }
        else if (attackData.attackType == BossAttackType.Wide)
        {
            WideAttackProcess(aniName, prefab);
        }
    }
    
    /// 기본 공격 - 노말 어택만 처리
    protected void NormalAttackProcess(string aniName, int attackPointIdx, 
                                       string gimmickStr, float gimmickTick)
    {
        SkillData skillData = _bossSkillMgr.GetSkillData(aniName);
        if (skillData == null)
        {
            return;
        }

        // Self buffs are applied before the range check, so the boss gains them even when the
        // player is out of reach.
        CheckBuffToSelf(skillData);

        GameObject target = LevelManager.instance.GetMyPlayer();

        // The gimmick spawns at the attack pointer's position whether or not the player is hit.
        if (!string.IsNullOrEmpty(gimmickStr))
        {
            Vector3 pos = BossAttackPointManager.Instance._attackPointers[attackPointIdx].transform.position;
            SetGimmick(gimmickStr, pos, gimmickTick);
        }


        bool isAttacked = BossAttackPointManager.Instance.CheckRadius(transform.parent.gameObject,
                                                                      target, attackPointIdx);
        if (isAttacked == false)
        {
            return;
        }

        // When two hit events fall on the same frame, only the first one deals damage.
        if (Time.frameCount == _prevAttackFrameCount)
        {
            return;
        }        

        SendHitMessage(aniName, target);

        // Recorded after SendHitMessage, even when that call sends nothing because the skill is a
        // projectile.
        _prevAttackFrameCount = Time.frameCount;
    }

    /// 기본 공격 - 그라운드 어택만 처리
    protected IEnumerator GroundAttackProcess(string aniName, int attackPointIdx)
    {
        SkillData skillData = _bossSkillMgr.GetSkillData(aniName);
        
        if ( skillData == null)
        {
            yield break; 
        }

        // hitInterval is in milliseconds: with maxHitCount 3 and hitInterval 500, checks run at 0,
        // 0.5 and 1.0 seconds, and a final 0.5 second wait follows; maxHitCount 0 does nothing.
        for (int i = 0; i < skillData.maxHitCount; ++i)
        {
            GroundAttack(aniName, attackPointIdx);
            float interval = (float)skillData.hitInterval / 1000.0f;
            yield return new WaitForSeconds(interval);
        }
    }

    // 오브젝트 프리팹을 플레이어 있는 위치로 쏴서 몸에 몸에 붙이고 나서
    // 프랍 위치로 나누엇 멀티타겟 처리 하고 그안에 들어가있는 캐릭터 스크립트로 어택처리
    public void PropAttackProcess(string aniName, Object propPrefab)
    {
        GameObject targetObj = LevelManager.instance.GetMyPlayer();

        // The prop spawns at the player's current position and reports hits back through
        // OnAttackedByProp, so damage uses the skill data of the animation that spawned it.
        GameObject objProp = Instantiate(propPrefab, targetObj.transform.position, Quaternion.identity) as GameObject;
        BossAttackProp myProp = objProp.GetComponent<BossAttackProp>();
        myProp.OwnerAnimationName = aniName;
        myProp.Target = targetObj;
        myProp.OnHitCallback = OnAttackedByProp;
    }

    protected void RecallMobProcess(string aniName)
    {
        foreach (var tmp in _attackData)
        {
            if (tmp.aniName != aniName)
            {
                continue;
            }

            foreach (var t in tmp.recallData)
            {
                GameObject recallPoint = BossRecallPointerManager.instance.GetRecallPointObject(t.recallPointIdx);
                // A missing recall point skips only that mob, and the remaining entries still
                // spawn.
                if (recallPoint == null)
                {
                    Debug.LogWarning(">>>>> Not exist recall point. : " + t.recallPointIdx);
                    continue;
                }

                var mob = LevelLoader.instance.CreateMob(t.characterIdx, t.characterLevel, recallPoint);
                AI ai   = mob.GetComponentInChildren<AI>();
                if (ai != null)
                {
                    // Static mobs get no NavMeshAgent.
                    if (!ai.IsStatic())
                    {
                        LevelLoader.AttachNavMeshAgent(mob);
                    }

                    ai._targetObject = LevelManager.instance.GetMyPlayer();
                    ai.data.level = t.characterLevel;

                    ai.status.atk += (int)(ai.status.atk * t.multifliedStatus.attack);
                    ai.status.def += (int)(ai.status.def * t.multifliedStatus.defence);
                    ai.status.maxhp += (int)(ai.status.maxhp * t.multifliedStatus.HP);
                    // HP is reset to the boosted maximum so that the summon starts at full health.
                    ai.status.hp = ai.status.maxhp;
                    // Only mobs with an AI component are registered with the round data; a mob
                    // without one is still created.
                    LevelRoundData.instance.AddMob(ai);
                }
            }
        }
    }

    protected void WideAttackProcess(string aniName, Object prefab)
    {
        // The effect prefab is optional. The hit goes to the player with no radius or frame check.
        if (prefab != null)
        {
            Instantiate(prefab, _bossObj.transform.position, _bossObj.transform.rotation);
        }
        SendHitMessage(aniName, LevelManager.instance.GetMyPlayer());
    }

    /// <summary>
    /// Same range and same-frame rules as the normal attack, without buffs or gimmicks; it is
    /// called once per tick of GroundAttackProcess.
    /// </summary>
    private void GroundAttack(string aniName, int attackPointIdx)
    {
        GameObject target = LevelManager.instance.GetMyPlayer();

        bool isAttacked = BossAttackPointManager.Instance.CheckRadius(transform.parent.gameObject,
                                                                      target, attackPointIdx);
        if (isAttacked == false)
        {
            return;
        }

        if (Time.frameCount == _prevAttackFrameCount)
        {
            return;
        }        

        SendHitMessage(aniName, target);

        _prevAttackFrameCount = Time.frameCount;
    }

    /// <summary>
    /// Hits reported by a prop skip the radius and same-frame checks.
    /// </summary>
    protected void OnAttackedByProp(string aniName, GameObject target)
    {
        SkillData skillData = _bossSkillMgr.GetSkillData(aniName);
        if (skillData == null)
        {
            return;
        }

        SendHitMessage(aniName, target);
    }

    private void SendHitMessage(string aniName, GameObject target)
    {
        SkillData skillData = _bossSkillMgr.GetSkillData(aniName);
        if (skillData == null)
        {
            return;
        }

        HitData hitData;
        // Starts from the skill's normalHit and overwrites the per-hit fields: boss hits are never
        // critical here and use skill index 0.
        hitData = skillData.normalHit;
        hitData.isCritical = false;
        hitData.damageMul       = skillData.damageMul;
        hitData.multiTargetType = skillData.multiTargetType;
        hitData.skillIndex      = 0;
        hitData.multiTargetRange = skillData.multiTargetRange;
        hitData.projectile      = skillData.projectile;
        // Fresh BuffData objects are built for each hit from the skill's two buff slots.
        hitData.buffData        = new BuffData(skillData.buffData);
        hitData.buffData2       = new BuffData(skillData.buffData2);
        hitData.hitSound        = AudioClipCache.GetAudioClip(skillData.hitSoundName);
        hitData.hitInterval     = skillData.hitInterval;
        hitData.ai              = _bossAI;
        

        // Projectile skills send no direct hit here.
        if (hitData.projectile == false)
        {
            _bossAI.SendHitMessage(hitData, target);
        }
    }

    private void CheckBuffToSelf(SkillData skillData)
    {
        // Each buff slot is checked on its own, and only the types that BuffManager.IsSelf accepts
        // are added to the boss, with this HitData passed as the source.
        HitData hitData = new HitData();
        hitData.ai = _bossAI;
        hitData.buffData = new BuffData(skillData.buffData);
        hitData.buffData2 = new BuffData(skillData.buffData2);

        if ( BuffManager.IsSelf(skillData.buffData.type) ) 
        {
            _bossAI._buffManager.AddBuff(hitData.buffData, hitData);
        }

        if ( BuffManager.IsSelf( skillData.buffData2.type ) )
        {
            _bossAI._buffManager.AddBuff( hitData.buffData2, hitData );
        }
        
    }

    private void SetGimmick(string str, Vector3 pos, float tick = 0.0f)
    {
        GimmickRegenData gimmickData = new GimmickRegenData();

        // Keys are matched exactly and are case-sensitive; a "_loop" variant sets isLoop, and the
        // looping awake box key is "awake_loop", not "awakebox_loop".
        if (str == "meteors")
        {
            gimmickData.type = GimmickType.Meteor;
            gimmickData.isLoop = false;
        }
        else if (str == "meteors_loop")
        {
            gimmickData.type = GimmickType.Meteor;
            gimmickData.isLoop = true;
        }
        else if (str == "slow")
        {
            gimmickData.type = GimmickType.Slow;
            gimmickData.isLoop = false;
        }
        else if (str == "flame_loop")
        {
            gimmickData.type = GimmickType.Flame;
            gimmickData.isLoop = true;
        }
        else if (str == "waterspout")
        {
            gimmickData.type = GimmickType.Waterspout;
            gimmickData.isLoop = false;
        }
        else if (str == "waterspout_loop")
        {
            gimmickData.type = GimmickType.Waterspout;
            gimmickData.isLoop = true;
        }
        else if (str == "giftbox")
        {
            gimmickData.type = GimmickType.GiftBox;
            gimmickData.isLoop = false;
        }
        else if (str == "giftbox_loop")
        {
            gimmickData.type = GimmickType.GiftBox;
            gimmickData.isLoop = true;
        }
        else if (str == "awakebox")
        {
            gimmickData.type = GimmickType.AwakeBox;
            gimmickData.isLoop = false;
        }
        else if (str == "awake_loop")
        {
            gimmickData.type = GimmickType.AwakeBox;
            gimmickData.isLoop = true;
        }

        // An unrecognized key leaves the type unset, and only a type other than None creates a
        // gimmick.
        if (gimmickData.type != GimmickType.None)
        {
            gimmickData.isBoss = true;
            gimmickData.pos    = pos;

            GimmickManager.instance.CreateGimmick(gimmickData);
        }
    }
}
