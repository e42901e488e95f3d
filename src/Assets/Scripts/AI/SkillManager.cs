/*
 * Runs a character's active and passive skills. UseSkill starts a skill's animation and records
 * its cooldown. Animation signals then reach OnSignal, which builds hit data that is sent to the
 * target, launched as a projectile, or applied as buffs. Each frame, Update ticks or reloads the
 * cooldown tables, fires passive skills whose conditions hold, and cleans up old hit effects; once
 * the skill animation stops it calls CancelSkill, which leads to an after-delay, a chained next
 * skill or a reset. State is shared through _skillIndex (-1 when idle), _aniState and a few flags,
 * which coroutines started by name read, so UseSkill stops them all first. For the player,
 * cooldown tables are copied to SharedData in OnDestroy and read back in Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SkillManager : MonoBehaviour
{
    /// <summary>
    /// Active skills, indexed by position after Start sorts them. Every index stored in _timeTable,
    /// passed to UseSkill or returned by GetSkillIndexFromAniName refers to this sorted order.
    /// </summary>
    public SkillData[]          skillList;
    /// <summary>
    /// Passive skills, indexed by position. _ai.passiveTable lists these indices grouped by trigger
    /// condition.
    /// </summary>
    public PassiveSkillData[]   passiveSkillList;

    #region private member variable
    /// <summary>
    /// Cooldown entries for active skills. An entry for an index blocks IsUseable until
    /// UpdateCooltime removes it when its remaining time reaches zero. Outside PvP, for player
    /// characters, this list is replaced each frame by the one held in CooltimeManager.
    /// </summary>
    private List<SkillTimeData> _timeTable = new List<SkillTimeData>();
    /// <summary>
    /// Cooldown entries for passive skills, handled like _timeTable. An entry makes
    /// IsPassiveUseable return false for that index.
    /// </summary>
    private List<SkillTimeData> _passiveTimeTable = new List<SkillTimeData>();
    private AI              _ai;
    private Animation       _animation;
    /// <summary>
    /// State of the current skill animation. Update only watches for the end of a skill while this
    /// is non-null, so ResetSkill clears it.
    /// </summary>
    private AnimationState  _aniState;
    private AnimationController   _aniCtrl;
    private NavMeshAgent    _navAgent;
    private ProjectileManager _projMgr;
    /// <summary>
    /// Scratch list of hitEffList keys to delete. Keys are gathered first and removed afterwards,
    /// so the dictionary is not changed while it is being walked.
    /// </summary>
    private List<float>     _removeHitEffList = new List<float>();
    /// <summary>
    /// Position in skillList of the running skill, or -1 when none is running. IsUsingSkill and
    /// most queries test this sentinel.
    /// </summary>
    private int             _skillIndex;
    /// <summary>
    /// Fixed direction of a skill's dash, set when movement starts and zeroed when it stops.
    /// </summary>
    private Vector3         _movingAngle;
    private bool            _isMoving;
    private bool            _isAfterDelay;
    /// <summary>
    /// True while UpdateSkillProcess is looping, so OnSignal does not start a second hit loop for
    /// the same skill.
    /// </summary>
    private bool            _isSkillProcessing;
    /// <summary>
    /// Marks a basic attack rather than an active skill. This decides whether atk_delay or the
    /// skill's own afterDelay applies, and which critical formula is used.
    /// </summary>
    private bool            _isNormalSkill;
    /// <summary>
    /// Hits already dealt by the multi-hit loop. Projectiles are only created while this is 0.
    /// </summary>
    private int             _hitCount;

    #endregion

    /// <summary>
    /// 패시브 스킬들이 사용할 게임오브젝트
    /// </summary>
    public static CommonPassive commonPassive_;

    // instant hit effect
    public BetterDictionary<float, GameObject> hitEffList = new BetterDictionary<float, GameObject>();


    /// <summary>
    /// Loads the shared passive-effect prefab into the static field only once. Later instances see
    /// it is already set and skip the Resources.Load.
    /// </summary>
    private void Awake()
    {
        if (null == commonPassive_)
        {
            var go = Resources.Load("etc/common_passive", typeof(GameObject)) as GameObject;
            commonPassive_ = go.GetComponent<CommonPassive>();
        }
    }

    // Use this for initialization
    void Start()
    {
        // Starts idle. The sibling components are found through the parent object, so this
        // component is expected to sit on a child of the character root.
        _skillIndex = -1;
        _ai = transform.parent.gameObject.GetComponentInChildren<AI>();
        _animation = transform.parent.gameObject.GetComponentInChildren<Animation>();
        _aniCtrl = transform.parent.gameObject.GetComponentInChildren<AnimationController>();
        _navAgent = transform.parent.gameObject.GetComponent<NavMeshAgent>();
        _projMgr = gameObject.GetComponent<ProjectileManager>();

        _movingAngle = Vector3.zero;
        _isMoving = false;
        _isAfterDelay = false;
        _isSkillProcessing = false;
        _isNormalSkill = false;
        _hitCount = 0;

        // The array is sorted only if at least one skill has a priority index other than -1. When
        // every entry is -1, the authored order is kept.
        bool sort = false;
        for (int i = 0; i < skillList.Length; ++i)
        {
            if (false == sort && false == skillList[i].skillIndex.Equals(-1))
                sort = true;

            // The first skill-signal frame is cached on each SkillData before sorting. Because
            // SkillData is a reference type (GetUsingSkill can return null), the cached value
            // moves with its entry during the sort.
            skillList[i].firstHitFrame = _aniCtrl.GetFirstSignalFrame(skillList[i].aniName, SignalType.Skill);
        }
        // 우선순위용으로 만들어둔 index만을 위해 정렬시킨다.
        if (sort)
            System.Array.Sort(skillList, CompareSkillIndex);

        // Only the local player restores cooldowns saved by OnDestroy. The entries are appended,
        // so whatever the tables already hold is kept.
        if (null != _ai && _ai.IsMyPlayer())
        {
            _timeTable.AddRange(SharedData.playerSkillTimeTable);
            _passiveTimeTable.AddRange(SharedData.playerPassiveSkillTimeTable);
        }
    }

    /// <summary>
    /// Comparison for Array.Sort: lower skillIndex first, and -1 always last. For example, indices
    /// 2, -1, 0 sort to 0, 2, -1. Array.Sort is not stable, so entries with equal indices, such as
    /// several -1 entries, can end up in any relative order.
    /// </summary>
    static int CompareSkillIndex(SkillData x, SkillData y)
    {
        if (x.skillIndex.Equals(y.skillIndex))
            return 0;

        if (y.skillIndex.Equals(-1))
            return -1;

        if (x.skillIndex.Equals(-1))
            return 1;

        // Subtraction gives the sign needed by Sort. For x=1 and y=3 it returns -2, so x is placed
        // first.
        return x.skillIndex - y.skillIndex;
    }

    void OnDestroy()
    {
        // Cooldowns are saved only when not restarting, only for the local player's component, and
        // only while its root object is still active. Start reads the saved entries back.
        if (!SharedData.restarting)
        {
            if (null != _ai)
            {
                if (_ai.IsMyPlayer() && _ai.GetRootGameObject().activeSelf)
                {
                    SharedData.playerSkillTimeTable.AddRange(_timeTable);
                    SharedData.playerPassiveSkillTimeTable.AddRange(_passiveTimeTable);
                }
            }
        }
    }

    /// <summary>
    /// Fires passive skill skillIndex immediately, with no availability check. Callers are expected
    /// to have checked IsPassiveUseable first. The cooldown entry is recorded before the effect is
    /// processed, and the method returns true on every path.
    /// </summary>
    public bool UsePassiveSkill(int skillIndex, AI targetAI = null)
    {
        _hitCount = 0;

        

        // A passive with coolTime 0 or less creates no entry, so it can fire again on the next
        // check.
        if (passiveSkillList[skillIndex].coolTime > 0)
        {

            SkillTimeData skillTimeData = new SkillTimeData();
            skillTimeData.skillIndex = skillIndex;
            skillTimeData.remainTime = passiveSkillList[skillIndex].coolTime;

            _passiveTimeTable.Add(skillTimeData);

            // Outside PvP, player cooldowns live in CooltimeManager. The updated list is pushed
            // there so that the next UpdateCooltime, which reloads from it, keeps the new entry.
            if( SharedData.GetGameMode() != GameMode.PvP && _ai.IsPlayer() )
            {
                CooltimeManager.instance.SetMyPassiveSkillCooltime(_ai.csn, _passiveTimeTable);
            }
        }

        if (!string.IsNullOrEmpty(passiveSkillList[skillIndex].effectName))
        {
            _ai._aniCtrl.SendEffectSignal(passiveSkillList[skillIndex].effectName);
        }

        PassiveSkillProcess(skillIndex, targetAI);

        return true;
    }

    /// <summary>
    /// Starts active skill skillIndex, replacing any skill that is already running. The index is
    /// not range-checked here, so callers use IsUseable or IsSkillExist. The steps are: stop every
    /// coroutine, play the animation, reset the per-skill state, face the target, record the
    /// cooldown, start the move and end timers, then fire any passives triggered by using a skill.
    /// </summary>
    public void UseSkill(int skillIndex, bool normal = false)
    {
        if (!gameObject.activeSelf)
        {
            Debug.LogError("[ERROR] UseSkill called by inactivated skillManager");
            return;
        }
        // Stops the move, end, after-delay and hit-loop coroutines of the previous skill, and also
        // any UpdateHeal in progress. Because a stopped UpdateSkillProcess never reaches its own
        // reset, _isSkillProcessing is cleared below.
        StopAllCoroutines();

        _aniState = null;
        _skillIndex = -1;

        _aniCtrl.Stop();
        _aniCtrl.Play(skillList[skillIndex].aniName, true);
        // _aniState is looked up from the Animation by the same clip name that was just played.
        // Update later compares against this state to detect the end of the skill.
        _aniState = _animation[skillList[skillIndex].aniName];

        _skillIndex = skillIndex;
        _movingAngle = Vector3.zero;
        _isMoving = false;
        _isAfterDelay = false;
        _isSkillProcessing = false;
        // Index 0 is always treated as a basic attack, whatever the normal argument says. Any
        // other index uses the flag passed in.
        _isNormalSkill = skillIndex != 0 ? normal : true;
        _hitCount = 0;

        // In Boss mode the character turns to face the target only when its boss type is 0. In all
        // other modes it always turns.
        if (SharedData.GetGameMode() != GameMode.Boss || _ai.GetBossType() == 0)
        {
            LookTarget();
        }

        if (skillList[skillIndex].coolTime > 0)
        {
            SkillTimeData skillTimeData = new SkillTimeData();
            skillTimeData.skillIndex = _skillIndex;
            skillTimeData.remainTime = skillList[skillIndex].coolTime;
            // During the stage tutorial, every skill except the basic attack gets a fixed 3-second
            // cooldown instead of its configured one.
            if (FriendManager.IsTutorialPlaying(TUTORIAL_STEP.STAGE) && _skillIndex != 0) {
                skillTimeData.remainTime = 3f;
            }

            _timeTable.Add(skillTimeData);

            if (SharedData.GetGameMode() != GameMode.PvP && _ai.IsPlayer())
            {
                CooltimeManager.instance.SetMySkillCooltime(_ai.csn, _timeTable);
            }
        }

        //==> 스킬이동코드 
        if (!skillList[skillIndex].moveSpeed.Equals(0) && transform.parent.gameObject.activeSelf)
        {
            // The coroutines are started by name so that StopCoroutine and StopAllCoroutines can
            // end them. They are not started while the character root is inactive.
            StartCoroutine("SkillMoveRoutine");
        }

        if (skillList[skillIndex].endFrame > 0 && transform.parent.gameObject.activeSelf)
        {
            StartCoroutine("SkillEndRoutine");
        }

        // If the animation controller still reports the dash clip, the dash_atk effect signal is
        // sent as well.
        if (_aniCtrl.IsPlaying("dash"))
        {
            _aniCtrl.SendEffectSignal("dash_atk");
        }

        // 스킬 사용하기 전에 스킬을 사용시 발동되는 패시브 스킬이 있다면
        if (_ai.passiveTable.ContainsKey(PassiveCondition.UseSkill))
        {
            // Passives triggered by skill use, keyed by condParam: -1 fires on any skill, a value
            // equal to skillIndex fires on that skill only, and -2 fires on any skill except index
            // 0. For example, condParam 3 fires only when UseSkill(3) runs. IsPassiveUseable is
            // evaluated before the match, so its random roll is made even when the condition does
            // not match.
            foreach (int passiveSkillIndex in _ai.passiveTable[PassiveCondition.UseSkill])
            {
                int useConditionSkill = System.Convert.ToInt32(passiveSkillList[passiveSkillIndex].condParam);
                if (IsPassiveUseable(passiveSkillIndex))
                {
                    if (useConditionSkill == -1)
                    {
                        // 자신의 스킬이 사용되면 사용하는 패시브
                        UsePassiveSkill(passiveSkillIndex);
                    }
                    else if (useConditionSkill == skillIndex)
                    {
                        // 특정 스킬이 사용되면 사용하는 패시브
                        UsePassiveSkill(passiveSkillIndex);
                    }
                    else if (useConditionSkill == -2 && skillIndex != 0)
                    {
                        //  자신의 스킬이지만 기본 공격이 아닐때만.
                        UsePassiveSkill(passiveSkillIndex);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Ends the skill early at endFrame, counted at 30 frames per second and scaled by attack
    /// speed. For example, endFrame 45 at atk_speed 1.5 waits 45 / 45 = 1 second, then runs
    /// CancelSkill.
    /// </summary>
    IEnumerator SkillEndRoutine()
    {
        if (IsUsingSkill())
        {
            if (skillList[_skillIndex].endFrame > 0)
            {
                yield return new WaitForSeconds(skillList[_skillIndex].endFrame / (30.0f * _ai.status.atk_speed));
                CancelSkill();
            }
        }
    }

    /// <summary>
    /// Dashes the character between moveStartFrame and moveEndFrame, both at 30 frames per second
    /// scaled by attack speed. For example, frames 10 and 40 at atk_speed 1 start the move after
    /// about 0.33 s and stop it 1 s later. With moveEndFrame 0 the move is never stopped here, only
    /// by ResetSkill or the after-delay.
    /// </summary>
    IEnumerator SkillMoveRoutine()
    {
        if (IsUsingSkill())
        {
            if (!skillList[_skillIndex].moveSpeed.Equals(0))
            {
                if (skillList[_skillIndex].moveStartFrame > 0)
                {
                    yield return new WaitForSeconds(skillList[_skillIndex].moveStartFrame / (30.0f * _ai.status.atk_speed));
                }
                SetMoveSkill(true);

                // The skill may have been reset during the start wait. The check is repeated so
                // that a cancelled skill is not given an end timer.
                if (IsUsingSkill())
                {
                    if (skillList[_skillIndex].moveEndFrame > 0)
                    {
                        yield return new WaitForSeconds((skillList[_skillIndex].moveEndFrame - skillList[_skillIndex].moveStartFrame) / (30.0f * _ai.status.atk_speed));
                        SetMoveSkill(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// CancelSkill 에서 skill을 초기화 시키지만 그동안 findtarget 역활은 skill 진행중이면 못하는 것 같다.
    /// 따라서 bool 값이 true 일때 인식하도록 한다.
    /// </summary>
    public bool IsUsingSkill()
    {
        // -1 is the idle sentinel set by ResetSkill, and by UseSkill before it assigns the new
        // index.
        if (-1 == _skillIndex)
        {
            return false;
        }

        return true;
    }

    public bool IsUsingNormalSkill()
    {
        if (IsUsingSkill() && _isNormalSkill)
        {
            return true;
        }

        return false;
    }

    public bool IsUsingActiveSkill()
    {
        if (IsUsingSkill() && !_isNormalSkill)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Get current used skill index.
    /// </summary>
    /// <returns>Using skill Index</returns>
    public int GetUsingSkillIndex()
    {
        return _skillIndex;
    }

    /// <summary>
    /// get current used skill's range.
    /// </summary>
    /// <returns>range of using skill</returns>
    public float GetUsingSkillRange()
    {
        // An idle character or a skill with no positive range reports 0. For example, range 2 with
        // multiTargetRange 5 on a non-Target skill gives 5, while a Target skill gives 2.
        if (_skillIndex == -1)
        {
            return 0f;
        }

        var selfRange = GetSkillRange(_skillIndex);
        if (selfRange == Mathf.Infinity)
        {
            return 0f;
        }

        if (skillList[_skillIndex].multiTargetType == MultiTargetType.Target)
        {
            return selfRange;
        }

        return Mathf.Max(selfRange, skillList[_skillIndex].multiTargetRange);
    }

    public SkillData GetUsingSkill()
    {
        if (_skillIndex == -1)
        {
            return null;
        }

        return skillList[_skillIndex];
    }

    /// <summary>
    /// Get target skill's range
    /// </summary>
    /// <param name="skillIndex">skill index</param>
    /// <returns>attack range </returns>
    public float GetSkillRange(int skillIndex)
    {
        // A range of 0 or less means the skill has no distance limit, and Infinity is returned.
        // Callers compare against Infinity to detect this case.
        var range = skillList[skillIndex].range;
        if (range > 0)
        {
            return range;
        }
        return Mathf.Infinity;
    }

    /// <summary>
    /// 스킬에 연결된 아이콘 이미지를 가져온다.
    /// </summary>
    /// <param name="skillIndex">skill index</param>
    /// <returns>icon texture</returns>
    public Texture GetSkillIcon(int skillIndex)
    {
        if( !IsSkillExist(skillIndex) ) return null;
        return skillList[skillIndex].skillIcon;
    }

    /// <summary>
    /// skillIndex가 스킬 배열에 유효한 index인가 검사. skillIndex가 음수이거나 skillList의 갯수보다 크다면 false를 반환
    /// </summary>
    /// <param name="skillIndex">스킬 번호</param>
    public bool IsSkillExist(int skillIndex)
    {
        // Accepts 0 through skillList.Length - 1 only.
        if (skillIndex < 0) return false;
        if (skillList.Length <= skillIndex) return false;

        return true;
    }


    /// <summary>
    /// 해당 번호로 된 패시브 스킬이 있지는 
    /// </summary>
    /// <param name="passiveSkillIndex">패시브 스킬 번호</param>
    public bool IsPassiveSkillExist(int passiveSkillIndex)
    {
        // Accepts 0 through passiveSkillList.Length - 1 only.
        if (passiveSkillIndex < 0) return false;
        if (passiveSkillList.Length <= passiveSkillIndex) return false;

        return true;
    }

    /// <summary>
    /// 스킬 사용 후 딜레이 상태인지 체크한다.
    /// </summary>
    public bool IsAfterDelay()
    {
        return _isAfterDelay;
    }


    /// <summary>
    /// Cancel Skill
    /// </summary>
    public void CancelSkill()
    {
        // Decides what follows the current skill, in this order: do nothing if dead or already in
        // an after-delay; use atk_delay for basic attacks that have one; use the skill's
        // afterDelay if it has one; chain to the skill named by nextAni if the target is within
        // that next skill's range; otherwise reset. Update calls this when the skill animation
        // ends, and SkillEndRoutine calls it at endFrame.
        if (_ai.IsDead())
        {
            return;
        }

        if (!IsAfterDelay())
        {
            if (IsUsingNormalSkill() && _ai.status.atk_delay > 0)
            {
                // The multi-hit loop is halted so that no more hits land during the delay.
                StopCoroutine("UpdateSkillProcess");
                StartCoroutine("AfterDelayRoutine", _ai.status.atk_delay);
            }
            else if (IsUsingSkill() && skillList[_skillIndex].afterDelay > 0)
            {
                StopCoroutine("UpdateSkillProcess");
                StartCoroutine("AfterDelayRoutine", skillList[_skillIndex].afterDelay);
            }
            else
            {
                int nextSkillIndex = -1;
                if (IsUsingSkill() && skillList[_skillIndex].nextAni != null)
                {
                    // nextAni is matched against skillList by animation name. No match gives -1,
                    // which leads to ResetSkill.
                    nextSkillIndex = GetSkillIndexFromAniName(skillList[_skillIndex].nextAni);
                }

                if (nextSkillIndex != -1 && _ai.CheckTargetDistance(GetSkillRange(nextSkillIndex)))
                {
                    // The chained skill keeps the current basic/active flag, and UseSkill resets
                    // all per-skill state for it.
                    UseSkill(nextSkillIndex, _isNormalSkill);
                }
                else
                {
                    ResetSkill();
                }
            }
        }
    }

    /// <summary>
    /// Holds the character idle for afterDelay, scaled by attack speed, before chaining or
    /// resetting. For example, afterDelay 1.2 at atk_speed 2 waits 0.6 s. While _isAfterDelay is
    /// true, Update does not cancel the skill even though the skill animation has stopped.
    /// </summary>
    IEnumerator AfterDelayRoutine(float afterDelay)
    {
        if (IsUsingSkill())
        {
            _isAfterDelay = true;
            SetMoveSkill(false);

            if (null != _navAgent && _navAgent.enabled)
            {
                _ai.StopNavMeshAgent();
                // The nav agent is pointed at the character's own position so that it does not
                // walk during the delay.
                _navAgent.SetDestination(transform.parent.position);
            }

            // A wait clip is preferred when the model has one, and idle is used otherwise.
            if (_aniCtrl.IsExist("wait"))
            {
                _aniCtrl.PlayWithCheckLoop("wait");
            }
            else
            {
                _aniCtrl.PlayWithCheckLoop("idle");
            }

            yield return new WaitForSeconds(afterDelay / _ai.status.atk_speed);

            // Unlike the same step in CancelSkill, this chain checks the distance against the
            // current skill's range, not the next skill's range.
            if (IsUsingSkill() && skillList[_skillIndex].nextAni != null && GetSkillIndexFromAniName(skillList[_skillIndex].nextAni) != -1 && _ai.CheckTargetDistance(GetSkillRange(_skillIndex)))
            {
                UseSkill(GetSkillIndexFromAniName(skillList[_skillIndex].nextAni), _isNormalSkill);
            }
            else
            {
                ResetSkill();
            }
        }
    }

    /// <summary>
    /// Returns the component to idle: the sentinel index, no watched animation, no delay or hit
    /// loop, and no dash. Rotation control is handed back to the nav agent after LookTarget had
    /// taken it away.
    /// </summary>
    public void ResetSkill()
    {
        _skillIndex = -1;
        _aniState = null;
        _isAfterDelay = false;
        _isSkillProcessing = false;
        _hitCount = 0;

        SetMoveSkill(false);
        if (null != _navAgent && _navAgent.enabled)
        {
            _ai.StopNavMeshAgent();
            _navAgent.updateRotation = true;
        }
    }

    /// <summary>
    /// Restarts the heal-over-time routine. A second call within two seconds drops the remaining
    /// ticks of the first routine and starts a fresh set of three.
    /// </summary>
    public bool UseHeal()
    {
        if( null == _ai ) return false;
        if (_ai.IsDead())
        {
            return false;
        }

        StopCoroutine("UpdateHeal");
        StartCoroutine("UpdateHeal");

        return true;
    }

    /// <summary>
    /// Heals 10 HP immediately, again after 1 s and again after 2 s, for 30 in total. UseSkill's
    /// StopAllCoroutines also ends it.
    /// </summary>
    IEnumerator UpdateHeal()
    {
        _ai.AddHP(10.0f, true);
        yield return new WaitForSeconds(1);
        _ai.AddHP(10.0f, true);
        yield return new WaitForSeconds(1);
        _ai.AddHP(10.0f, true);
    }


    /// <summary>
    /// Checks whether the current skill ignores hits.
    /// </summary>
    /// <returns>Ignores hits</returns>
    public bool IsHitIgnore()
    {
        if (_skillIndex == -1)
        {
            return false;
        }

        if (skillList.Length <= _skillIndex)
        {
            return false;
        }

        return skillList[_skillIndex].ignoreHit;
    }

    /// <summary>
    /// Movement is allowed when idle, when the index is out of range, or once the animation time
    /// reaches the cached firstHitFrame value. Skills marked ignoreHit lock movement for their
    /// whole duration.
    /// </summary>
    public bool IsMovable()
    {
        if (_skillIndex == -1)
        {
            return true;
        }

        if (skillList.Length <= _skillIndex)
        {
            return true;
        }

        if (!IsUsingSkill())
        {
            return true;
        }

        if (skillList[_skillIndex].ignoreHit)
        {
            return false;
        }

        var firstHitFrame = skillList[_skillIndex].firstHitFrame;
        return _aniState.time >= firstHitFrame;
    }

    /// <summary>
    /// 스킬을 쓸 때 목표랑 바라본다.
    /// (기본공격, 스킬공격 공통)
    /// </summary>
    /// <remarks>
    /// 기본 공격은 FindTrace에서 바라보지만 스킬을 쓰는 경우는 FindTrace 를 무시하기 때문에
    /// </remarks>
    private void LookTarget()
    {
        // Turns the character root straight at the target. The nav agent's rotation update is
        // switched off so that it does not turn the character back, and ResetSkill switches it on
        // again.
        if (null == _ai || null == _ai._targetObject) return;
        Vector3 dir = _ai._targetObject.transform.position - transform.parent.position;
        transform.parent.rotation = Quaternion.LookRotation(dir.normalized);
        if (null != _navAgent && _navAgent.enabled)
        {
            _ai.StopNavMeshAgent();
            _navAgent.updateRotation = false;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // While the level has control disabled, everything pauses, including cooldown ticking,
        // passives and effect cleanup.
        if (CommonUtil.IsInGame() && !LevelManager.instance.isControlEnabled())
            return;

        UpdateCooltime();
        UpdatePassiveSkill();
        UpdateCleanHitEffect();

        // With no skill animation being watched, there is nothing left to do this frame.
        if (null == _aniState)
        {
            return;
        }

        // When the skill clip is no longer playing and no after-delay is running, the skill is
        // finished. During an after-delay the else branch runs, but UpdateAttackMoving returns at
        // once because SetMoveSkill(false) has cleared _isMoving.
        if (!_aniCtrl.IsPlaying(_aniState.name) && !IsAfterDelay())
        {
            CancelSkill();
        }
        else
        {
            UpdateAttackMoving();
        }
    }

    /// <summary>
    /// Counts cooldowns down and reports progress to the UI. For player characters outside PvP the
    /// tables are reloaded from CooltimeManager, and the time is not subtracted locally. Only PvP
    /// characters and non-players subtract Time.deltaTime. Finished entries are removed in place,
    /// and the result is written back to CooltimeManager.
    /// </summary>
    private void UpdateCooltime()
    {
        if( null == _ai || !_ai.gameObject.activeSelf )
            return;

        bool pvp = GameMode.PvP.Equals(SharedData.GetGameMode());

        if (!pvp && _ai.IsPlayer())
        {
            _timeTable = CooltimeManager.instance.GetMySkillCooltime(_ai.csn);
            _passiveTimeTable = CooltimeManager.instance.GetMyPassiveSkillCooltime(_ai.csn);
        }

        var myPlayer = _ai.IsMyPlayer();

        // i only advances when an entry is kept. After RemoveAt the next entry moves into slot i
        // and is checked in the same pass.
        for (int i = 0; i < _timeTable.Count;)
        {
            // 로컬에서 코스튬 교체로 인한 리셋의 경우
            // 타 유저로 부터 쿨타임 정보를 수신했을 때는 
            // _timeTable을 로컬 계산으로 업데이트하지 않는다.
            float remainTime = _timeTable[i].remainTime;
            if (pvp || !_ai.IsPlayer())
            {
                remainTime -= Time.deltaTime;
            }

            int skillIndex = _timeTable[i].skillIndex;
            // A finished cooldown is reported as 0 to the enemy or ally HUD in PvP, or to the
            // level UI for the local player, before it is removed.
            if (remainTime <= 0.0f)
            {
                if (pvp)
                {
                    if (_ai.IsEnemy())
                    {
                        HUDManager.instance.UpdateEnemyCooltime(_ai.partyIndex, skillIndex, 0.0f);
                    }
                    else
                    {
                        HUDManager.instance.UpdatePvPCooltime(_ai.partyIndex, skillIndex, 0.0f);
                    }
                }
                else if (myPlayer)
                {
                    LevelUIManager.instance.UpdateSkillCooltime(skillIndex, 0.0f);
                }

                _timeTable.RemoveAt(i);
            }
            else
            {
                _timeTable[i].remainTime = remainTime;

                // The fraction of cooldown remaining. For example, 2.5 s left of a 10 s cooldown
                // reports 0.25.
                var percentage = remainTime / skillList[skillIndex].coolTime;
                if (pvp)
                {
                    if (_ai.IsEnemy())
                    {
                        HUDManager.instance.UpdateEnemyCooltime(_ai.partyIndex, skillIndex, percentage);
                    }
                    else
                    {
                        HUDManager.instance.UpdatePvPCooltime(_ai.partyIndex, skillIndex, percentage);
                    }
                }
                else if (myPlayer)
                {
                    LevelUIManager.instance.UpdateSkillCooltime(skillIndex, percentage);
                }

                ++i;
            }
        }

        // Passive cooldowns follow the same remove-in-place rule but are not shown in any UI.
        for (int i = 0; i < _passiveTimeTable.Count; )
        {
            // 로컬에서 코스튬 교체로 인한 리셋의 경우
            // 타 유저로 부터 쿨타임 정보를 수신했을 때는 
            // _ passiveTimeTable을 로컬 계산으로 업데이트하지 않는다.
            float remainTime = _passiveTimeTable[i].remainTime;
            if (pvp || !_ai.IsPlayer()) {
                remainTime -= Time.deltaTime;
            }

            if (remainTime <= 0.0f)
            {
                _passiveTimeTable.RemoveAt(i);
            }
            else
            {
                _passiveTimeTable[i].remainTime = remainTime;
                ++i;
            }
        }

        if (!pvp && _ai.IsPlayer())
        {
            CooltimeManager.instance.SetMySkillCooltime(_ai.csn, _timeTable);
            CooltimeManager.instance.SetMyPassiveSkillCooltime(_ai.csn, _passiveTimeTable);
        }
    }

    /// <summary>
    /// Each frame, fires every passive whose trigger holds and which passes IsPassiveUseable. The
    /// groups are unconditional, HP at or below condParam, HP at or above condParam, having a
    /// debuff, and having a buff. Because a usable passive with no cooldown passes every frame,
    /// such a passive fires every frame for as long as its condition holds.
    /// </summary>
    private void UpdatePassiveSkill()
    {

        if (null == _ai || !_ai.gameObject.activeSelf)
            return;

        // 조건이 없는 패시브는 계속 돌린다.
        if (_ai.passiveTable.ContainsKey(PassiveCondition.None))
        {
            List<int> passiveSkillIndex = _ai.passiveTable[PassiveCondition.None];
            for (int i = 0; i < passiveSkillIndex.Count; ++i)
            {
                int index = passiveSkillIndex[i];
                if (IsPassiveUseable(index))
                {
                    UsePassiveSkill(index);
                }
            }
        }

        // Hp가 일정 수준 이하일때
        if (_ai.passiveTable.ContainsKey(PassiveCondition.HpDown))
        {
            List<int> passiveSkillIndex = _ai.passiveTable[PassiveCondition.HpDown];
            for (int i = 0; i < passiveSkillIndex.Count; ++i)
            {
                int index = passiveSkillIndex[i];
                // HP is compared as a ratio. For example, hp 30 of maxhp 100 gives 0.3, which
                // fires a passive with condParam 0.5.
                if (IsPassiveUseable(index) && (float)_ai.status.hp / (float)_ai.status.maxhp <= passiveSkillList[index].condParam)
                {
                    UsePassiveSkill(index);
                }
            }
        }

        // Hp가 일정 수준 회복 되었을 때 특정 스킬을 사용하고 싶다면
        if (_ai.passiveTable.ContainsKey(PassiveCondition.HpUp))
        {
            List<int> passiveSkillIndex = _ai.passiveTable[PassiveCondition.HpUp];
            for (int i = 0; i < passiveSkillIndex.Count; ++i)
            {
                int index = passiveSkillIndex[i];
                // The reverse test: with condParam 0.8, the passive fires while hp / maxhp is 0.8
                // or higher.
                if (IsPassiveUseable(index) && (float)_ai.status.hp / (float)_ai.status.maxhp >= passiveSkillList[index].condParam)
                {
                    UsePassiveSkill(index);
                }
            }
        }

        // 디버프가 걸려 있을 때 
        if (_ai.passiveTable.ContainsKey(PassiveCondition.HasDebuff) && _ai._buffManager.HasDebuff())
        {
            List<int> passiveSkillIndex = _ai.passiveTable[PassiveCondition.HasDebuff];
            for (int i = 0; i < passiveSkillIndex.Count; ++i)
            {
                int index = passiveSkillIndex[i];
                if (IsPassiveUseable(index) )
                {
                    UsePassiveSkill(index);
                }
            }
        }

        // 버프가 걸려 있을 때 
        if (_ai.passiveTable.ContainsKey(PassiveCondition.HasBuff) && _ai._buffManager.HasBuff())
        {
            List<int> passiveSkillIndex = _ai.passiveTable[PassiveCondition.HasBuff];
            for (int i = 0; i < passiveSkillIndex.Count; ++i)
            {
                int index = passiveSkillIndex[i];
                if (IsPassiveUseable(index))
                {
                    UsePassiveSkill(index);
                }
            }
        }
    }

    /// <summary>
    /// Moves the character along _movingAngle during a dash at moveSpeed × atk_speed units per
    /// second. For example, 4 × 1.5 gives 6. The nav agent's own pathing is stopped, and Move is
    /// used so that the character stays on the navmesh.
    /// </summary>
    private void UpdateAttackMoving()
    {
        if (!_isMoving)
        {
            return;
        }

        if (_skillIndex == -1)
        {
            return;
        }

        if (null == _navAgent)
        {
            return;
        }

        float speed = skillList[_skillIndex].moveSpeed * _ai.status.atk_speed;
        if (_navAgent.enabled)
        {
            _ai.StopNavMeshAgent();
            _navAgent.updatePosition = true;


            NavMeshHit nearestObstacle;
            if (_navAgent.FindClosestEdge(out nearestObstacle))
            {
                // When the character is within 0.01 of a navmesh edge and heading into it (a
                // negative dot product with the edge normal), the step is skipped so that it does
                // not press against the wall.
                if (nearestObstacle.distance < 0.01f && Vector3.Dot(nearestObstacle.normal, _movingAngle) < 0.0f)
                    return;
            }

            _navAgent.Move(_movingAngle * speed * Time.deltaTime);
            transform.parent.rotation = Quaternion.LookRotation(_movingAngle);
        }
    }
    
    /// <summary>
    /// Removes passive hit effects more than 10 seconds after they were created (their key is the
    /// creation Time.time), or once they have been destroyed or deactivated elsewhere.
    /// </summary>
    private void UpdateCleanHitEffect()
    {
        GameObject prefab;
        for (int i = 0, count = hitEffList.Count; i < count; ++i)
        {
            prefab = hitEffList.Values[i];

            if (Time.time > hitEffList.Keys[i] + 10.0f || null == prefab || !prefab.activeSelf)
            {
                _removeHitEffList.Add(hitEffList.Keys[i]);
            }
        }

        for (int i = 0; i < _removeHitEffList.Count; ++i)
        {
            float keyBack = _removeHitEffList[i];
            Destroy(hitEffList[keyBack]);
            hitEffList.Remove(keyBack);
        }

        _removeHitEffList.Clear();
    }


    /// <summary>
    /// Usable means the index is valid and has no pending cooldown entry. Range and target are not
    /// checked here.
    /// </summary>
    public bool IsUseable(int skillIndex)
    {
        if (!IsSkillExist(skillIndex))
        {
            return false;
        }

        for(int i=0; i<_timeTable.Count; i++)
        {
            if (_timeTable[i].skillIndex == skillIndex)
            {
                return false;
            }
        }

        return true;
    }

    public bool IsPassiveUseable(int skillIndex)
    {
        if (!IsPassiveSkillExist(skillIndex))
        {
            return false;
        }

        for (int i = 0; i < _passiveTimeTable.Count; i++)
        {
            if (_passiveTimeTable[i].skillIndex == skillIndex)
            {
                return false;
            }
        }

        // A useRate of 1 or more always passes. Otherwise the rate is turned into a percentage and
        // compared with a roll from 1 to 100. For example, useRate 0.35 gives 35, so the passive
        // passes 35% of the time, and 0 never passes. This roll happens on every call, so repeated
        // checks each draw a new random number.
        if (passiveSkillList[skillIndex].useRate >= 1.0f)
        {
            return true;
        }

        return Random.Range(1, 101) <= System.Convert.ToInt32(passiveSkillList[skillIndex].useRate * 100);
    }

    /// <summary>
    /// A skill counts as active when it has an icon assigned.
    /// </summary>
    public bool IsActiveSkill(int skillIndex)
    {
        return skillList[skillIndex].skillIcon != null;
    }


    /// <summary>
    /// Called on an animation hit signal for the running skill. Single-hit skills process the hit
    /// at once with the caller's isLastHit. Skills with any other maxHitCount start the multi-hit
    /// loop, unless one is already running.
    /// </summary>
    public void OnSignal(string signalParam, bool isLastHit)
    {
        // 이미 보스가 스킬을 천천히 많이때리게 만들어졌습니다.
        if ( SharedData.GetGameMode() == GameMode.Boss && _ai.IsBoss() )
        {
            return;
        }

        if (IsUsingSkill())
        {
            var skillData = skillList[_skillIndex];
            if (skillData.maxHitCount == 1)
            {
                SkillProcess(isLastHit);
            }
            else
            {
                if (!_isSkillProcessing)
                {
                    StartCoroutine("UpdateSkillProcess");
                }
            }
        }
    }

    /// <summary>
    /// Deals up to maxHitCount hits, spaced by hitInterval frames at 30 per second scaled by attack
    /// speed. Only the final hit is flagged as last, so only it can be critical. For example,
    /// maxHitCount 3 with hitInterval 15 at atk_speed 1 hits at 0, 0.5 and 1.0 s. A maxHitCount of
    /// 0 or less deals one hit that is not flagged as last. A hitInterval of 0 deals all hits in
    /// the same frame.
    /// </summary>
    private IEnumerator UpdateSkillProcess()
    {
        if (IsUsingSkill()) {
            var skillData = skillList[_skillIndex];

            _isSkillProcessing = true;

            while (skillData.maxHitCount <= 0 || _hitCount < skillData.maxHitCount)
            {
                if (!IsUsingSkill())
                {
                    break;
                }

                SkillProcess(_hitCount == skillData.maxHitCount - 1);

                if (skillData.maxHitCount <= 0)
                {
                    break;
                }

                ++_hitCount;

                if ( 0 < skillData.hitInterval )
                {
                    yield return new WaitForSeconds(skillData.hitInterval / (30.0f * _ai.status.atk_speed));
                }
            }

            _isSkillProcessing = false;
        }
    }

    /// <summary>
    /// Builds the hit data for the running skill from its normal or critical template. Melee hits
    /// are sent to the target, a projectile is launched instead when the skill has one, and
    /// self-type buffs are then applied. A melee skill whose target is out of range returns early
    /// outside PvP, so in that case no self buffs are applied either.
    /// </summary>
    public void SkillProcess(bool isLastHit)
    {
        HitData skillHit;
        var isCritical = false;

        if (isLastHit)
        {
            // A critical buff adds param1 × 100 points. For example, status.critical 20 plus a
            // buff param1 of 0.1 gives 30, so a roll of 1 to 100 is critical 30% of the time.
            var buffCritical = 0;
            if (_ai._buffManager.IsExist(BuffType.Buff_Critical))
            {
                buffCritical = System.Convert.ToInt32(_ai._buffManager.GetBuffData(BuffType.Buff_Critical).param1 * 100);
            }

            // 기본공격은 단순 크리티컬 공식 따로 존재
            if (IsUsingNormalSkill() && _ai.status.critical > 0)
            {
                // Basic attacks use the character's critical stat only when it is positive.
                // Otherwise they fall through to the skill's own criticalRate, as active skills
                // do.
                isCritical = Random.Range(1, 101) <= _ai.status.critical + buffCritical;
            }
            else
            {
                isCritical = Random.Range(1, 101) <= skillList[_skillIndex].criticalRate + buffCritical;
            }
        }

        if (isCritical)
        {
            skillHit = skillList[_skillIndex].criticalHit;
        }
        else
        {
            skillHit = skillList[_skillIndex].normalHit;
        }

        skillHit.isCritical = isCritical;
        skillHit.damageMul = skillList[_skillIndex].damageMul;
        skillHit.multiTargetType = skillList[_skillIndex].multiTargetType;
        skillHit.skillIndex = _skillIndex;
        skillHit.multiTargetRange = skillList[_skillIndex].multiTargetRange;
        skillHit.projectile = skillList[_skillIndex].projectile;

        // Both buffs are copied into new BuffData instances, so the changes that follow apply to
        // these copies and not to the ones on the skill's data.
        skillHit.buffData = new BuffData(skillList[_skillIndex].buffData);
        skillHit.buffData2 = new BuffData(skillList[_skillIndex].buffData2);

        if (skillList[_skillIndex].hitSoundName != null && !skillList[_skillIndex].hitSoundName.Equals(string.Empty))
        {
            skillHit.hitSound = AudioClipCache.GetAudioClip(skillList[_skillIndex].hitSoundName);
        }

        skillHit.hitInterval = skillList[_skillIndex].hitInterval;
        skillHit.ai = _ai;
        if (!skillHit.projectile)
        {
            skillHit.projData = null;
            var range = GetSkillRange(_skillIndex);
            if ( SharedData.GetGameMode() != GameMode.PvP && !_ai.CheckTargetDistance(range))
            {
                return;
            }

            if (isCritical)
            {
                _aniCtrl.SendEffectSignal("atk_critical");
                _aniCtrl.SendSoundSignal("atk_critical");
            }

            // A skill with no distance limit (Infinity) sends no hit message from this path.
            if (range != Mathf.Infinity && _ai._targetObject != null)
            {
                _ai.SendHitMessage(skillHit, _ai._targetObject);
            }
        }
        else
        {
            skillHit.projData = GetProjectileData(_skillIndex);

            // Only the first hit of a skill creates a projectile. Later hits of a multi-hit skill
            // only reapply buffs.
            if (_hitCount == 0 && _ai._targetObject != null)
            {
                _projMgr.Create(skillList[_skillIndex].aniName, skillHit, _ai.GetRootGameObject(), _ai._targetObject);
            }
        }

        // A self buff marked maintainTag in PvP goes to every living member of the team list. If
        // there is no team list, it goes to this character only.
        if (BuffManager.IsSelf(skillHit.buffData.type))
        {
            if (SharedData.GetGameMode() == GameMode.PvP && skillHit.buffData.maintainTag)
            {
                var list = _ai.GetPvPTeamAIList();
                if (list == null)
                {
                    _ai._buffManager.AddBuff(skillHit.buffData, skillHit, false);
		        }
                else
                {
                    for (int i = 0; i < list.Length; ++i)
                    {
                        var ai = list[i];
                        if (!ai.IsDead())
                        {
                            ai._buffManager.AddBuff(skillHit.buffData, skillHit, false);
                        }
                    }
                }
		    }
            else
            {
                _ai._buffManager.AddBuff(skillHit.buffData, skillHit, false);
            }
        }

        if (BuffManager.IsSelf(skillHit.buffData2.type))
        {
            if (SharedData.GetGameMode() == GameMode.PvP && skillHit.buffData2.maintainTag)
            {
                var list = _ai.GetPvPTeamAIList();
                if (list == null)
                {
                    _ai._buffManager.AddBuff(skillHit.buffData2, skillHit, false);
                }
                else
                {
                    for (int i = 0; i < list.Length; ++i)
                    {
                        var ai = list[i];
                        if (!ai.IsDead())
                        {
                            ai._buffManager.AddBuff(skillHit.buffData2, skillHit, false);
                        }
                    }
                }
            }
            else
            {
                _ai._buffManager.AddBuff(skillHit.buffData2, skillHit, false);
            }
        }

        // Both buffs are then passed through AddBuff, which acts only on self-type buffs and adds
        // the Heal2 target choice for PvP.
        AddBuff(ref skillHit.buffData);
        AddBuff(ref skillHit.buffData2);
    }

    /// <summary>
    /// Applies a self-type buff with no source hit; other buff types are ignored. Heal2 in PvP goes
    /// to the living teammate with the lowest HP ratio. Other PvP buffs marked maintainTag go to
    /// every living teammate. All remaining cases go to this character.
    /// </summary>
    public void AddBuff(ref BuffData buffData)
    {
        if (BuffManager.IsSelf(buffData.type))
        {
            if (buffData.type == BuffType.Heal2)
            {
                // PVP 모드에는 가장 체력이 낮은 자신을 포함한 고양이가 회복한다.
                // 입력받은 buffData 에 따른 회복값을 처리해줘야 하기 때문에 별도로 처리
                if (SharedData.IsPvPMode())
                {
                    // With maintainTag, the heal is first shown on this character, and this
                    // character is then skipped in the lowest-HP search below.
                    if (buffData.maintainTag)
                    {
                        // 체력회복 버프를 표시하는 함수 (기존의 BuffData를 변경하는 루틴에서 데미지가 회복으로 받아들여지도록 함)
                        _ai._buffManager.AddBuff(buffData, null, false);
                    }

                    var list = this._ai.GetPvPTeamAIList();
                    float hpPercent = 1.0f;
                    var target = -1;
                    // Scans from the end using <=, so on a tie the lower index wins. For example,
                    // ratios [0.5, 0.3, 0.3] pick index 1. Since the search starts at 1.0, a fully
                    // healed teammate can still be chosen. If every candidate is dead or skipped,
                    // no one is healed.
                    for (int i = list.Length - 1; i >= 0; --i)
                    {
                        var otherAI = list[i];
                        if (buffData.maintainTag && otherAI == this._ai)
                        {
                            continue;
                        }

                        if (!otherAI.IsDead()
                            && ((float)otherAI.status.hp / (float)otherAI.status.maxhp) <= hpPercent)
                        {
                            hpPercent = (float)otherAI.status.hp / (float)otherAI.status.maxhp;
                            target = i;
                        }
                    }

                    if (target != -1)
                    {
                        list[target]._buffManager.AddBuff(buffData, null, false);
                    }

                }
                else if (_ai.IsMyPlayer())
                {
                    _ai._buffManager.AddBuff(buffData, null, false);
                }
            }
            else if (SharedData.IsPvPMode() && buffData.maintainTag )
            {
                var list = _ai.GetPvPTeamAIList();
                if (list == null)
                {
                    _ai._buffManager.AddBuff(buffData, null, false);
                }
                else
                {
                    for (int i = 0; i < list.Length; ++i)
                    {
                        var ai = list[i];
                        if (!ai.IsDead())
                        {
                            ai._buffManager.AddBuff(buffData, null, false);
                        }
                    }
                }
            }
            else
            {
                _ai._buffManager.AddBuff(buffData, null, false);
            }
        }
    }

    /// <summary>
    /// 패시브 스킬 프로세스
    /// </summary>
    /// <param name="index"></param>
    /// <param name="targetAI">타겟팩일 경우 타겟팩 정보</param>
    public void PassiveSkillProcess(int index, AI targetAI = null)
    {
        // Fires a passive's effect immediately. It rolls a critical on every use, spawns the
        // optional hit prefab, and then either hits every living opponent within range or, when
        // range is 0 or less, applies the buffs directly to targetAI. Self-type buffs are applied
        // last in either case.
        HitData skillHit;
        var isCritical = false;
        var buffCritical = 0;

        if (_ai._buffManager.IsExist(BuffType.Buff_Critical))
        {
            buffCritical = System.Convert.ToInt32(_ai._buffManager.GetBuffData(BuffType.Buff_Critical).param1 * 100);
        }
        isCritical = Random.Range(1, 101) <= passiveSkillList[index].criticalRate + buffCritical;

        if (isCritical)
        {
            skillHit = passiveSkillList[index].criticalHit;
        }
        else
        {
            skillHit = passiveSkillList[index].normalHit;
        }

        skillHit.isCritical = isCritical;
        skillHit.damageMul = passiveSkillList[index].damageMul;
        skillHit.multiTargetType = passiveSkillList[index].multiTargetType;
        // Passive hits report skill index 0, no extra target radius and no projectile, whatever
        // the passive's data holds.
        skillHit.skillIndex = 0;
        skillHit.multiTargetRange = 0;
        skillHit.projectile = false;
        skillHit.buffData = new BuffData(passiveSkillList[index].buffData);
        skillHit.buffData2 = new BuffData(passiveSkillList[index].buffData2);

        if (passiveSkillList[index].hitSoundName != null && !passiveSkillList[index].hitSoundName.Equals(string.Empty))
        {
            skillHit.hitSound = AudioClipCache.GetAudioClip(passiveSkillList[index].hitSoundName);
        }

        skillHit.hitInterval = 0;
        skillHit.ai = _ai;
        skillHit.projData = null;

        // The effect is centred on this character. It is centred on targetAI only when one is
        // given and the multi-target type is Target.
        var pos = _ai.GetPosition();
        if (targetAI != null && skillHit.multiTargetType == MultiTargetType.Target)
        {
            pos = targetAI.GetPosition();
        }

        if (passiveSkillList[index].hitPrefab != null)
        {
            // The effect is snapped to the ground below pos. When a target is given it is turned
            // to face along the flat direction from caster to target, with the height difference
            // removed. It is then registered for cleanup after 10 s.
            GameObject hitEffect = Instantiate(passiveSkillList[index].hitPrefab, Vector3.zero, Quaternion.identity) as GameObject;
            hitEffect.transform.position = LevelManager.instance.GetGroundPosition(pos);
            if (targetAI != null)
            {
                Vector3 hitDir = (targetAI.GetPosition() - _ai.GetPosition());
                hitDir.y = 0;
                hitEffect.transform.localRotation = Quaternion.LookRotation(hitDir);
            }

            hitEffList.Add(Time.time, hitEffect);
        }

        var range = passiveSkillList[index].range;
        if (range > 0)
        {
            AI[] aiList;
            // The opponent list depends on the mode: monsters or players outside PvP, and the
            // other side's list in PvP.
            if (SharedData.GetGameMode() != GameMode.PvP)
            {
                if (_ai.IsPlayer())
                {
                    aiList = LevelManager.instance.GetMonsterAIList();
                }
                else
                {
                    aiList = LevelManager.instance.GetPlayerAIList();
                }
            }
            else
            {
                if (_ai.IsPvPPlayer())
                {
                    aiList = LevelManager.instance.GetEnemyAIList();
                }
                else
                {
                    aiList = LevelManager.instance.GetPvPAIList();
                }
            }

            if(aiList != null)
            { 
                foreach (var otherAI in aiList)
                {
                    if (!otherAI.IsDead())
                    {
                        // Squared distances are compared, which avoids a square root. For example,
                        // range 3 hits anything with sqrMagnitude up to 9.
                        if ((pos - otherAI.GetPosition()).sqrMagnitude <= range * range)
                        {
                            otherAI.GotoHitState(_ai.GetRootGameObject(), skillHit);
                        }
                    }
                }
            }
        }
        else if (targetAI != null)
        {
            // Each non-self buff may bounce off a Reflection buff on the target. The roll is 0 to
            // 100 inclusive against param2 × 100, so param2 0.25 reflects on 26 of the 101
            // outcomes. A reflected buff lands on the caster; otherwise it lands on the target
            // unless the target is immune.
            if (!BuffManager.IsSelf(skillHit.buffData.type))
            {
                var isReflected = false;
                if (targetAI._buffManager.IsExist(BuffType.Reflection))
                {
                    var reflection = targetAI._buffManager.GetBuffData(BuffType.Reflection);
                    var chance = Random.Range(0, 101);
                    if (_ai != null && chance <= reflection.param2 * 100 && skillHit.buffData.type != BuffType.None)
                    {
                        targetAI.AddDamageBufText("buff_text_reflect", 0.2f);
                        _ai._buffManager.AddBuff(skillHit.buffData, skillHit, false);
                        isReflected = true;
                    }
                }

                if (!isReflected && !targetAI.isImmune(skillHit.buffData.type))
                {
                    if (skillHit.buffData.type == BuffType.Bleed || skillHit.buffData.type == BuffType.Burn || skillHit.buffData.type == BuffType.Poison)
                    {
                        // Damage-over-time strength is scaled by the caster's attack, with a
                        // minimum of 1. For example, param1 20 with atk 250 gives 250 × 20 / 100 =
                        // 50.
                        skillHit.buffData.param2 = skillHit.buffData.param1 * _ai.status.atk / 100;
                        if (skillHit.buffData.param2 < 1)
                            skillHit.buffData.param2 = 1;
                    }
                    targetAI._buffManager.AddBuff(skillHit.buffData, skillHit, false);
                }
            }

            if (!BuffManager.IsSelf(skillHit.buffData2.type))
            {
                var isReflected2 = false;
                if (targetAI._buffManager.IsExist(BuffType.Reflection))
                {
                    var reflection = targetAI._buffManager.GetBuffData(BuffType.Reflection);
                    var chance = Random.Range(0, 101);
                    if (_ai != null && chance <= reflection.param2 * 100 && skillHit.buffData2.type != BuffType.None)
                    {
                        targetAI.AddDamageBufText("buff_text_reflect", 0.2f);
                        _ai._buffManager.AddBuff(skillHit.buffData2, skillHit, false);
                        isReflected2 = true;
                    }
                }

                if (!isReflected2 && !targetAI.isImmune(skillHit.buffData2.type))
                {
                    if (skillHit.buffData2.type == BuffType.Bleed || skillHit.buffData2.type == BuffType.Burn || skillHit.buffData2.type == BuffType.Poison)
                    {
                        skillHit.buffData2.param2 = skillHit.buffData2.param1 * _ai.status.atk / 100;
                        if (skillHit.buffData2.param2 < 1)
                            skillHit.buffData2.param2 = 1;
                    }
                    targetAI._buffManager.AddBuff(skillHit.buffData2, skillHit, false);
                }
            }
        }

        // SELF 버프의 경우 targetAI.AddBuff() 처리가 되지 않기 때문에 별도의 처리가 필요하다.
        if (BuffManager.IsSelf(skillHit.buffData.type))
        {
            if (SharedData.GetGameMode() == GameMode.PvP && skillHit.buffData.maintainTag)
            {
                var list = _ai.GetPvPTeamAIList();
                if (list == null)
                {
                    _ai._buffManager.AddBuff(skillHit.buffData, skillHit, false);
                }
                else
                {
                    for (int i = 0; i < list.Length; ++i)
                    {
                        var ai = list[i];
                        if (!ai.IsDead())
                        {
                            ai._buffManager.AddBuff(skillHit.buffData, skillHit, false);
                        }
                    }
                }
            }
            else
            {
                _ai._buffManager.AddBuff(skillHit.buffData, skillHit, false);
            }
        }

        if (BuffManager.IsSelf(skillHit.buffData2.type))
        {
            if (SharedData.GetGameMode() == GameMode.PvP && skillHit.buffData2.maintainTag)
            {
                var list = _ai.GetPvPTeamAIList();
                if (list == null)
                {
                    _ai._buffManager.AddBuff(skillHit.buffData2, skillHit, false);
                }
                else
                {
                    for (int i = 0; i < list.Length; ++i)
                    {
                        var ai = list[i];
                        if (!ai.IsDead())
                        {
                            ai._buffManager.AddBuff(skillHit.buffData2, skillHit, false);
                        }
                    }
                }
            }
            else
            {
                _ai._buffManager.AddBuff(skillHit.buffData2, skillHit, false);
            }
        }
    }

    /// <summary>
    /// Starting a dash fixes its direction: toward the target at that moment, or straight ahead
    /// when there is none. It is not updated while moving. Stopping also halts the nav agent and
    /// clears the direction.
    /// </summary>
    private void SetMoveSkill(bool bEnable)
    {
        if (bEnable)
        {
            _isMoving = true;
            if (_ai._targetObject == null)
                _movingAngle = transform.parent.forward;
            else
                _movingAngle = Vector3.Normalize(_ai._targetObject.transform.position - transform.parent.position);
        }
        else
        {
            _isMoving = false;
            _ai.StopNavMeshAgent();
            _movingAngle = Vector3.zero;
        }
    }

    #region get infomation
    /// <summary>
    /// Returns the position of the first skill whose animation name matches, or -1 if none does.
    /// CancelSkill and AfterDelayRoutine use this to resolve nextAni chains.
    /// </summary>
    public int GetSkillIndexFromAniName(string aniName)
    {
        int i = 0;
        foreach (SkillData data in skillList)
        {
            if (data.aniName == aniName)
            {
                return i;
            }
            ++i;
        }
        return -1;
    }

    public ProjectileData GetProjectileData(int skillIndex)
    {
        // Projectile settings are looked up by the skill's animation name.
        return _projMgr.FindData(skillList[skillIndex].aniName);
    }

    public bool isSkillHasBuff(int skillIndex, BuffType _buffType)
    {
        return skillList[skillIndex].buffData.type == _buffType;
    }

    public bool isSkillHasMaintainBuff(int skillIndex)
    {
        return skillList[skillIndex].buffData.maintainTag;
    }
    #endregion //get infomation
    public SkillData GetSkillData(int skillIndex)
    {
        return skillList[skillIndex];
    }

    /// <summary>
    /// Checks buffData before buffData2, so when both have the requested type the first one is
    /// returned. Returns null when neither matches.
    /// </summary>
    public BuffData2 GetBuffData(int skillIndex, BuffType _buffType)
    {
        var skillData = skillList[skillIndex];
        if (skillData.buffData.type == _buffType)
        {
            return skillData.buffData;
        }
        else if (skillData.buffData2.type == _buffType)
        {
            return skillData.buffData2;
        }

        return null;
    }

    /// <summary>
    /// Returns the first skill whose animation name matches, or null if none does.
    /// </summary>
    public SkillData GetSkillData(string aniName)
    {
        foreach (SkillData data in skillList)
        {
            if (data.aniName == aniName)
            {
                return data;
            }
        }

        return null;
    }

    public void Cache()
    {
        if (null != _projMgr)
        {
            _projMgr.Cache();
        }
    }

    /// <summary>
    /// Cooldowns are cleared in CooltimeManager only for the local player while its root object is
    /// active. The local lists pick up the change the next time UpdateCooltime reloads them outside
    /// PvP.
    /// </summary>
    public void CooltimeReset()
    {
        if (null != _ai && _ai.IsMyPlayer() && _ai.GetRootGameObject().activeSelf)
        {
            CooltimeManager.instance.ResetMySkillCooltime(_ai.csn);
        }
    }
}
