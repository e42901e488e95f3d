/*
 * Tracks the timed status effects on one battle unit and drives their visual signals, damage and
 * heal loops and battle log entries; the table is keyed by BuffType, so each type is held at most
 * once. AddBuff stores a clone of the incoming data and passes control to OnAddBuff for effects.
 * Update counts each entry down every frame and, once it runs out, removes it and calls
 * OnRemoveBuff. Several types share one effect name, so both handlers check which other types are
 * present first. Cleanse, Cancel and Awake purge whole groups, split by IsSelf.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BuffManager : MonoBehaviour
{
    /// <summary>
    /// Unit this manager acts on: it receives HP changes, death, effect signals and the indices
    /// written to the battle log. Found on this same GameObject in Start.
    /// </summary>
    private AI ai_;
    /// <summary>
    /// May be null; AddBuff checks that before halting movement.
    /// </summary>
    private NavMeshAgent navAgent_;
    /// <summary>
    /// Live effects, with at most one entry per type. Entries are clones, so Update's countdown
    /// never changes the caller's data. The table is null until Start runs, which is why most
    /// readers check it.
    /// </summary>
    private BetterDictionary<BuffType, BuffData> bufTable_;
    /// <summary>
    /// Shared by every BuffManager instance. Expired or purged types are gathered here first and
    /// removed afterwards, so bufTable_ is not changed while it is being walked. Each pass leaves
    /// the list empty.
    /// </summary>
    private static List<BuffType> removeList_ = new List<BuffType>();

    void Start()
    {
        ai_ = GetComponent<AI>();
        // The agent is taken from the parent object, not this one.
        navAgent_ = transform.parent.gameObject.GetComponent<NavMeshAgent>();
        bufTable_ = new BetterDictionary<BuffType, BuffData>();
    }

    void OnDestroy()
    {
        // The list is static, so clearing it here empties it for every instance.
        removeList_.Clear();
    }

    void Update()
    {
        // BuffData is a reference type, so subtracting from data.time updates the stored entry
        // itself. For example, an entry with time 3.0 at 60 frames per second expires after
        // roughly 180 frames.
        for (int i = 0, icnt = bufTable_.Count; i < icnt; i++)
        {
            BuffData data = bufTable_.Values[i];
            {
                data.time -= Time.deltaTime;
                if (data.time <= 0.0f)
                {
                    // Only queued here; removing now would alter the table inside the loop over
                    // its values.
                    removeList_.Add(data.type);
                }
            }
        }

        for (int i = 0; i < removeList_.Count; i++)
        {
            // The entry is removed before OnRemoveBuff runs, so the IsExist checks there already
            // see this type as gone. A shared effect is then stopped only when no other live type
            // still needs it.
            bufTable_.Remove(removeList_[i]);
            OnRemoveBuff(removeList_[i]);
        }
        removeList_.Clear();
    }

    /// <summary>
    /// Returns the live entries whose maintainTag is set, not copies. The result is null before
    /// Start and an empty array when nothing matches.
    /// </summary>
    public BuffData[] GetMainTainBuff()
    {
        if (bufTable_ == null)
            return null;

        List<BuffData> list = new List<BuffData>();

        for (int i = 0, icnt = bufTable_.Count; i < icnt; i++)
        {
            BuffData data = bufTable_.Values[i];
            if (data.maintainTag == true)
                list.Add(data);
        }

        return list.ToArray();
    }

    /// <summary>
    /// Adds each entry with no hit data, so none of them is written to the battle log. DoubleScore
    /// entries are skipped here and can only arrive through the single-entry overload. A null array
    /// does nothing.
    /// </summary>
    public void AddBuff(BuffData[] buffList, bool isTag = false)
    {
        if (buffList == null)
            return;

        for (int i = 0; i < buffList.Length; i++)
        {
            if (buffList[i].type == BuffType.DoubleScore)
                continue;

            AddBuff(buffList[i], null, isTag);
        }
    }

    /// <summary>
    /// Adds or refreshes one effect. If the type is already held, the stored entry is replaced by a
    /// fresh clone and flagged as extended, so OnAddBuff skips the start-up effects.
    /// </summary>
    public void AddBuff(BuffData buffData, HitData hitData, bool isTag = false)
    {
        if (buffData.type == BuffType.None)
            return;

        // While Cleanse is held, every type that IsSelf rejects, debuffs and Cancel alike, is
        // refused outright.
        if (IsExist(BuffType.Cleanse) && IsSelf(buffData.type) == false)
            return;

        // Logged only when a hit caused the effect; this unit's index is passed first and the
        // attacker's second.
        if (hitData != null)
            BattleLogManager.AddBuff(ai_.GetPVPPlayerIndex(false), hitData.ai.GetPVPPlayerIndex(false), hitData.skillIndex);

        // The second if is the body of this one. The agent is halted only when the root object is
        // active and the agent is enabled, and this happens for every accepted buff, whatever its
        // type.
        if(ai_.GetRootGameObject().activeSelf == true)
        if (null != navAgent_ && navAgent_.enabled == true)
        {
            navAgent_.Stop();
            // Clearing the path as well leaves the agent with no destination to return to.
            navAgent_.ResetPath();
        }

        bool bExtended;
        if (IsExist(buffData.type) == true)
        {
            // A Heal that arrives while one is running, with tick equal to time, heals param1 once
            // and returns; the running entry and its timer stay as they were. Example: an incoming
            // tick 2, time 2, param1 50 gives this unit 50 HP at once.
            if (buffData.type == BuffType.Heal && buffData.tick == buffData.time)
            {
                int callHp = ai_.AddHP((int)buffData.param1, true);

                // Outside PvP, on the player's own unit, a maintain-tagged heal also reaches deck
                // slots 0 and 1, updating their shared HP and tag bars; empty slots are skipped.
                // The bar gets param1 divided by 100, so 50 becomes 0.5.
                if (buffData.maintainTag == true && SharedData.GetGameMode() != GameMode.PvP && ai_.IsMyPlayer() == true)
                {
                    for (int i = 0; i < 2; ++i)
                    {
                        AI partyAI = LevelManager.instance.GetDeckPlayerAI(i);
                        if (partyAI == null)
                            continue;

                        callHp = partyAI.AddHP((int)buffData.param1, true);

                        SharedData.UpdatePartyHP(i, partyAI.status.hp);
                        LevelUIManager.instance.AddTagHPbar(i, buffData.param1 / 100.0f);
                    }
                }

                return;
            }
            else
            {
                // The new clone's full time replaces whatever was left. A 5-second re-add with 1
                // second remaining gives 5 seconds, not 6.
                bufTable_.Remove(buffData.type);
                bufTable_.Add(buffData.type, buffData.Clone() as BuffData);
                bExtended = true;
            }
        }
        else
        {
            // First application: the entry is stored as a clone and flagged as new, so every
            // start-up effect fires.
            bufTable_.Add(buffData.type, buffData.Clone() as BuffData);
            bExtended = false;
        }

        // Runs after the table is updated, so the handlers' IsExist checks see the new type as
        // present.
        OnAddBuff(buffData.type, bExtended, isTag);
    }

    public void ClearAllBuff()
    {
        if (bufTable_ == null)
            return;

        // OnRemoveBuff fires for each entry before the table is cleared, so its presence checks
        // still see every other entry.
        for (int i = 0, icnt = bufTable_.Count; i < icnt; ++i)
        {
            OnRemoveBuff(bufTable_.Values[i].type);
        }

        bufTable_.Clear();
    }

    public bool IsExist(BuffType type)
    {
        if (bufTable_ == null)
            return false;

        return bufTable_.ContainsKey(type);
    }

    public bool IsExistInvincible()
    {
        if (bufTable_ == null)
            return false;

        // Awake counts here as well as Invincible.
        if (bufTable_.ContainsKey(BuffType.Invincible) == true || bufTable_.ContainsKey(BuffType.Awake) == true)
            return true;

        return false;
    }

    /// <summary>
    /// Returns the stored entry itself, so changes a caller makes to it persist. Returns null when
    /// the type is absent or Start has not run.
    /// </summary>
    public BuffData GetBuffData(BuffType type)
    {
        if (bufTable_ == null)
            return null;

        if (IsExist(type) == false)
            return null;

        return bufTable_[type];
    }

    public List<BuffData> GetBuffList()
    {
        // A new list on each call, holding the live entries.
        List<BuffData> list = new List<BuffData>();

        for (int i = 0, icnt = bufTable_.Count; i < icnt; ++i)
        {
            list.Add(bufTable_.Values[i]);
        }

        return list;
    }

    /// <summary>
    /// Starts the visuals and side effects of a type that was just stored. isDuplicated is true for
    /// an extension or a tag add. The _txt signal shows only when it is false, while the main
    /// effect starts whenever bExtended is false. Example: a new Stun added with isTag true sends
    /// stun but not stun_txt; a refreshed Stun sends neither.
    /// </summary>
    private void OnAddBuff(BuffType type, bool bExtended, bool isTag = false)
    {
        bool isDuplicated = isTag ? true : bExtended;
        switch (type)
        {
            case BuffType.Stun:
                {
                    if (!isDuplicated)
                    {
                        ai_._aniCtrl.SendEffectSignal("stun_txt");
                    }
                    if (!bExtended)
                    {
                        ai_._aniCtrl.SendEffectSignal("stun");
                    }
                    break;
                }
            case BuffType.Bleed:
                {
                    if (!bExtended)
                    {
                        ai_._aniCtrl.SendEffectSignal("bleed");
                        // Stopped by name before starting, so only one Bleed loop ticks at a time.
                        // Heal, Burn and Poison do the same.
                        StopCoroutine("Bleed");
                        StartCoroutine("Bleed");
                    }
                    break;
                }
            case BuffType.Heal:
                {
                    if (!isDuplicated)
                    {
                        ai_._aniCtrl.SendEffectSignal("heal_txt");
                    }
                    if (!bExtended)
                    {
                        ai_._aniCtrl.SendEffectSignal("heal");
                        StopCoroutine("Heal");
                        StartCoroutine("Heal");
                    }
                    break;
                }
            case BuffType.Buff_Atk:
                {
                    if (!isDuplicated)
                    {
                        ai_._aniCtrl.SendEffectSignal("buff_atk_txt");
                    }
                    if (!bExtended)
                    {
                        // BloodLust already plays buff_atk, so the effect is not started twice.
                        if (!IsExist(BuffType.BloodLust))
                            ai_._aniCtrl.SendEffectSignal("buff_atk");
                    }
                    break;
                }
            case BuffType.Buff_Def:
                {
                    if (!isDuplicated)
                    {
                        ai_._aniCtrl.SendEffectSignal("buff_def_txt");
                    }
                    if (!bExtended)
                    {
                        ai_._aniCtrl.SendEffectSignal("buff_def");
                    }
                    break;
                }
            case BuffType.Buff_MoveSpeed:
                {
                    if (!isDuplicated)
                    {
                        ai_._aniCtrl.SendEffectSignal("buff_movespeed_txt");
                    }
                    if (!bExtended)
                    {
                        // Buff_Speed already plays buff_movespeed.
                        if (!IsExist(BuffType.Buff_Speed))
                            ai_._aniCtrl.SendEffectSignal("buff_movespeed");
                    }
                    break;
                }
            case BuffType.Buff_AtkSpeed:
                {
                    if (!isDuplicated)
                    {
                        ai_._aniCtrl.SendEffectSignal("buff_atkspeed_txt");
                    }
                    if (!bExtended)
                    {
                        // buff_atkspeed is also driven by Buff_Speed and BloodLust.
                        if (!IsExist(BuffType.Buff_Speed) && !IsExist(BuffType.BloodLust))
                            ai_._aniCtrl.SendEffectSignal("buff_atkspeed");
                    }
                    break;
                }
            case BuffType.Debuff_Atk:
                {
                    if (!isDuplicated)
                    {
                        ai_._aniCtrl.SendEffectSignal("debuff_atk_txt");
                    }
                    if (!bExtended)
                    {
                        ai_._aniCtrl.SendEffectSignal("debuff_atk");
                    }
                    break;
                }
            case BuffType.Debuff_Def:
                {
                    if (!isDuplicated)
                    {
                        ai_._aniCtrl.SendEffectSignal("debuff_def_txt");
                    }
                    if (!bExtended)
                    {
                        ai_._aniCtrl.SendEffectSignal("debuff_def");
                    }
                    break;
                }
            case BuffType.Debuff_MoveSpeed:
                {
                    if (!isDuplicated)
                    {
                        ai_._aniCtrl.SendEffectSignal("debuff_movespeed_txt");
                    }
                    if (!bExtended)
                    {
                        if (!IsExist(BuffType.Debuff_Speed))
                            ai_._aniCtrl.SendEffectSignal("debuff_movespeed");
                    }
                    break;
                }
            case BuffType.Debuff_AtkSpeed:
                {
                    if (!isDuplicated)
                    {
                        ai_._aniCtrl.SendEffectSignal("debuff_atkspeed_txt");
                    }
                    if (!bExtended)
                    {
                        if (!IsExist(BuffType.Debuff_Speed))
                            ai_._aniCtrl.SendEffectSignal("debuff_atkspeed");
                    }
                    break;
                }
            case BuffType.Fright:
                {
                    if (!isDuplicated)
                    {
                        ai_._aniCtrl.SendEffectSignal("panic_txt");
                    }
                    if (!bExtended)
                    {
                        ai_._aniCtrl.SendEffectSignal("panic");
                        // Started without a prior StopCoroutine, unlike the heal and damage loops.
                        StartCoroutine("Fright");
                    }
                    break;
                }
            case BuffType.BloodLust:
                {
                    if (!isDuplicated)
                    {
                        ai_._aniCtrl.SendEffectSignal("bloodlust_txt");
                    }
                    if (!bExtended)
                    {
                        // BloodLust plays three shared effects, each only if its other owner is
                        // absent; the matching removal case mirrors these checks.
                        if (!IsExist(BuffType.Buff_Atk)) ai_._aniCtrl.SendEffectSignal("buff_atk");
                        if (!IsExist(BuffType.Buff_AtkSpeed) && !IsExist(BuffType.Buff_Speed)) ai_._aniCtrl.SendEffectSignal("buff_atkspeed");
                        if (!IsExist(BuffType.Buff_Critical)) ai_._aniCtrl.SendEffectSignal("buff_cri");
                    }
                    break;
                }
            case BuffType.DoubleScore:
                {
                    if (!isDuplicated)
                    {
                        ai_._aniCtrl.SendEffectSignal("doubleScore_txt");
                    }
                    if (!bExtended)
                    {
                        ai_._aniCtrl.SendEffectSignal("doubleScore");
                    }
               
                    // Called on every add, extensions included, and switched off in OnRemoveBuff.
                    BattleLogManager.DoubleScore(true);
                    break;
                }
            case BuffType.Invincible:
                {
                    if (!isDuplicated)
                    {
                        ai_._aniCtrl.SendEffectSignal("invincible_txt");
                    }
                    if (!bExtended)
                    {
                        ai_._aniCtrl.SendEffectSignal("invincible");
                    }
                    break;
                }
            case BuffType.Freeze:
                {
                    if (!isDuplicated)
                    {
                        ai_._aniCtrl.SendEffectSignal("freeze_txt");
                    }
                    if (!bExtended)
                    {
                        ai_._aniCtrl.SendEffectSignal("freeze");
                        StartCoroutine("Freeze");
                    }
                    break;
                }
            case BuffType.Snare:
                {
                    if (!isDuplicated)
                    {
                        ai_._aniCtrl.SendEffectSignal("snare_txt");
                    }
                    if (!bExtended)
                    {
                        ai_._aniCtrl.SendEffectSignal("snare");
                    }
                    break;
                }
            case BuffType.Reflection:
                {
                    if (!isDuplicated)
                    {
                        ai_._aniCtrl.SendEffectSignal("reflection_txt");
                    }
                    if (!bExtended)
                    {
                        ai_._aniCtrl.SendEffectSignal("reflection");
                    }
                    break;
                }
            case BuffType.Web:
                {
                    if (!isDuplicated)
                    {
                        ai_._aniCtrl.SendEffectSignal("web_txt");
                    }
                    if (!bExtended)
                    {
                        ai_._aniCtrl.SendEffectSignal("web");
                    }
                    break;
                }
            case BuffType.Burn:
                {
                    if (!bExtended)
                    {
                        ai_._aniCtrl.SendEffectSignal("burn");
                        StopCoroutine("Burn");
                        StartCoroutine("Burn");
                    }
                    break;
                }
            case BuffType.Poison:
                {
                    if (!bExtended)
                    {
                        ai_._aniCtrl.SendEffectSignal("poison");
                        StopCoroutine("Poison");
                        StartCoroutine("Poison");
                    }
                    break;
                }
            case BuffType.Holic:
                {
                    if (!isDuplicated)
                    {
                        ai_._aniCtrl.SendEffectSignal("holic_txt");
                    }
                    if (!bExtended)
                    {
                        ai_._aniCtrl.SendEffectSignal("holic");
                    }
                    break;
                }
            case BuffType.Dodge:
                {
                    if (!isDuplicated)
                    {
                        ai_._aniCtrl.SendEffectSignal("dodge_txt");
                    }
                    if (!bExtended)
                    {
                        ai_._aniCtrl.SendEffectSignal("dodge");
                    }
                    break;
                }
            case BuffType.Blind:
                {
                    if (!isDuplicated)
                    {
                        ai_._aniCtrl.SendEffectSignal("blind_txt");
                    }
                    if (!bExtended)
                    {
                        ai_._aniCtrl.SendEffectSignal("blind");
                    }
                    break;
                }
            case BuffType.Cleanse:
                {
                    if (!isDuplicated)
                    {
                        ai_._aniCtrl.SendEffectSignal("cleanse_txt");
                    }
                    if (!bExtended)
                    {
                        ai_._aniCtrl.SendEffectSignal("cleanse");
                    }

                    // Purges every non-self entry at once. Cleanse is itself a self type, so it
                    // stays, and until it expires AddBuff refuses non-self types.
                    RemoveBuff(false);
                    break;
                }
            case BuffType.Cancel:
                {
                    if (!isDuplicated)
                    {
                        ai_._aniCtrl.SendEffectSignal("cancel_txt");
                    }
                    if (!bExtended)
                    {
                        ai_._aniCtrl.SendEffectSignal("cancel");
                    }

                    // Purges every self-side entry. Cancel is not a self type, so it survives its
                    // own purge.
                    RemoveBuff(true);
                    break;
                }
            case BuffType.Boss_Fury:
                {
                    // Scales the stats directly rather than through the table: atk grows by
                    // param3, and atk_speed and move_speed by param4. Example: atk 100 with param3
                    // 0.5 becomes 150. Convert.ToInt32 rounds halves to even, so 101 gives 151.5
                    // and then 152. Each add, extensions included, multiplies again.
                    ai_.status.atk = System.Convert.ToInt32(ai_.status.atk * (1.0f + GetBuffParam(BuffType.Boss_Fury, 3)));
                    ai_.status.atk_speed = ai_.status.atk_speed * (1.0f + GetBuffParam(BuffType.Boss_Fury, 4));
                    ai_.status.move_speed = ai_.status.move_speed * (1.0f + GetBuffParam(BuffType.Boss_Fury, 4));

                    break;
                }
            case BuffType.Vampire:
                {
                    break;
                }
            case BuffType.SuperArmor:
                {
                    if (!isDuplicated)
                    {
                        ai_._aniCtrl.SendEffectSignal("superarmor_txt");
                    }
                    if (!bExtended)
                    {
                        ai_._aniCtrl.SendEffectSignal("superarmor");
                    }

                    break;
                }
            case BuffType.Boss_ProjReduceDamage:
                {
                    if (!bExtended)
                    {
                        ai_._aniCtrl.SendEffectSignal("projReduce");
                    }
                    break;
                }
            case BuffType.Buff_Speed:
                {
                    if (!isDuplicated)
                    {
                        ai_._aniCtrl.SendEffectSignal("buff_speed_txt");
                    }
                    if (!bExtended)
                    {
                        // buff_movespeed is shared with Buff_MoveSpeed, and buff_atkspeed with
                        // Buff_AtkSpeed and BloodLust; each effect starts only if no other owner
                        // is present.
                        if (!IsExist(BuffType.Buff_MoveSpeed)) ai_._aniCtrl.SendEffectSignal("buff_movespeed");
                        if (!IsExist(BuffType.Buff_AtkSpeed) && !IsExist(BuffType.BloodLust)) ai_._aniCtrl.SendEffectSignal("buff_atkspeed");

                    }
                    break;
                }
            case BuffType.Debuff_Speed:
                {
                    if (!isDuplicated)
                    {
                        ai_._aniCtrl.SendEffectSignal("debuff_speed_txt");
                    }
                    if (!bExtended)
                    {
                        if (!IsExist(BuffType.Debuff_MoveSpeed))
                            ai_._aniCtrl.SendEffectSignal("debuff_movespeed");

                        if (!IsExist(BuffType.Debuff_AtkSpeed))
                            ai_._aniCtrl.SendEffectSignal("debuff_atkspeed");
                    }
                    break;
                }
            case BuffType.Silence:
                {
                    if (!isDuplicated)
                    {
                        ai_._aniCtrl.SendEffectSignal("silence_txt");
                    }
                    if (!bExtended)
                    {
                        ai_._aniCtrl.SendEffectSignal("silence");
                    }
                    break;
                }
            case BuffType.Buff_Critical:
                {
                    if (!isDuplicated)
                    {
                        ai_._aniCtrl.SendEffectSignal("buff_cri_txt");
                    }
                    if (!bExtended)
                    {
                        if (!IsExist(BuffType.BloodLust))
                            ai_._aniCtrl.SendEffectSignal("buff_cri");
                    }
                    break;
                }
            case BuffType.Buff_All:
                {
                    if (!isDuplicated)
                    {
                        ai_._aniCtrl.SendEffectSignal("buff_all_txt");
                    }
                    if (!bExtended)
                    {
                        if (!IsExist(BuffType.BloodLust))
                            ai_._aniCtrl.SendEffectSignal("buff_all");
                    }
                    break;
                }
            case BuffType.Suicide:
                {
                    // Kills the unit as soon as the buff is applied.
                    ai_.GotoDie(true);
                    break;
                }
            case BuffType.Awake:
                {
                    if (!isDuplicated)
                    {
                        ai_._aniCtrl.SendEffectSignal("awake_txt");
                    }
                    if (!bExtended)
                    {
                        ai_._aniCtrl.SendEffectSignal("awake");
                    }

                    // Clears all debuffs and turns on the level UI fever mode; removing Awake
                    // turns it off again.
                    RemoveBuff(false);
                    LevelUIManager.instance.OnFevermode(true);
                    break;
                }
        }
    }

    /// <summary>
    /// Stops what OnAddBuff started. It runs after the entry has left the table, so for shared
    /// effects the presence checks decide whether another live type still needs the effect.
    /// </summary>
    private void OnRemoveBuff(BuffType type)
    {
        // Every removal is logged, whatever its type.
        BattleLogManager.RemoveBuff(ai_.GetPVPPlayerIndex(true), (int)type);
        switch (type)
        {
            case BuffType.Stun:
                {
                    ai_._aniCtrl.SendEffectStopSignal("stun");
                    break;
                }
            case BuffType.Buff_Atk:
                {
                    if (!IsExist(BuffType.BloodLust))
                        ai_._aniCtrl.SendEffectStopSignal("buff_atk");

                    break;
                }
            case BuffType.Buff_Def:
                {
                    ai_._aniCtrl.SendEffectStopSignal("buff_def");
                    break;
                }
            case BuffType.Buff_MoveSpeed:
                {
                    if (!IsExist(BuffType.Buff_Speed))
                        ai_._aniCtrl.SendEffectStopSignal("buff_movespeed");

                    break;
                }
            case BuffType.Buff_AtkSpeed:
                {
                    if (!IsExist(BuffType.Buff_Speed) && !IsExist(BuffType.BloodLust))
                        ai_._aniCtrl.SendEffectStopSignal("buff_atkspeed");

                    break;
                }
            case BuffType.Debuff_AtkSpeed:
                {
                    if (!IsExist(BuffType.Debuff_Speed))
                        ai_._aniCtrl.SendEffectStopSignal("debuff_atkspeed");

                    break;
                }
            case BuffType.Debuff_Atk:
                {
                    ai_._aniCtrl.SendEffectStopSignal("debuff_atk");
                    break;
                }
            case BuffType.Debuff_Def:
                {
                    ai_._aniCtrl.SendEffectStopSignal("debuff_def");
                    break;
                }
            case BuffType.Debuff_MoveSpeed:
                {
                    if (!IsExist(BuffType.Debuff_Speed))
                        ai_._aniCtrl.SendEffectStopSignal("debuff_movespeed");

                    break;
                }
            case BuffType.Fright:
                {
                    ai_._aniCtrl.SendEffectStopSignal("panic");
                    break;
                }
            case BuffType.BloodLust:
                {
                    if (!IsExist(BuffType.Buff_Atk)) 
                        ai_._aniCtrl.SendEffectStopSignal("buff_atk");
                    if (!IsExist(BuffType.Buff_AtkSpeed) && !IsExist(BuffType.Buff_Speed)) 
                        ai_._aniCtrl.SendEffectStopSignal("buff_atkspeed");
                    if (!IsExist(BuffType.Buff_Critical)) 
                        ai_._aniCtrl.SendEffectStopSignal("buff_cri");
                    break;
                }
            case BuffType.DoubleScore:
                {
                    ai_._aniCtrl.SendEffectStopSignal("doubleScore");
                    BattleLogManager.DoubleScore(false);
                    break;
                }
            case BuffType.Invincible:
                {
                    ai_._aniCtrl.SendEffectStopSignal("invincible");
                    break;
                }
            case BuffType.Freeze:
                {
                    ai_._aniCtrl.SendEffectStopSignal("freeze");
                    break;
                }
            case BuffType.Snare:
                {
                    ai_._aniCtrl.SendEffectStopSignal("snare");
                    break;
                }
            case BuffType.Reflection:
                {
                    ai_._aniCtrl.SendEffectStopSignal("reflection");
                    break;
                }
            case BuffType.Web:
                {
                    ai_._aniCtrl.SendEffectStopSignal("web");
                    break;
                }
            case BuffType.Bleed:
                {
                    ai_._aniCtrl.SendEffectStopSignal("bleed");
                    break;
                }
            case BuffType.Burn:
                {
                    ai_._aniCtrl.SendEffectStopSignal("burn");
                    break;
                }
            case BuffType.Poison:
                {
                    ai_._aniCtrl.SendEffectStopSignal("poison");
                    break;
                }
            case BuffType.Holic:
                {
                    ai_._aniCtrl.SendEffectStopSignal("holic");
                    break;
                }
            case BuffType.Dodge:
                {
                    ai_._aniCtrl.SendEffectStopSignal("dodge");
                    break;
                }
            case BuffType.Blind:
                {
                    ai_._aniCtrl.SendEffectStopSignal("blind");
                    break;
                }
            case BuffType.Cleanse:
                {
                    ai_._aniCtrl.SendEffectStopSignal("cleanse");
                    break;
                }
            case BuffType.Cancel:
                {
                    ai_._aniCtrl.SendEffectStopSignal("cancel");
                    break;
                }
            case BuffType.Vampire:
                {
                    break;
                }
            case BuffType.SuperArmor:
                {
                    ai_._aniCtrl.SendEffectStopSignal("superarmor");
                    break;
                }
            case BuffType.Boss_ProjReduceDamage:
                {
                    ai_._aniCtrl.SendEffectStopSignal("projReduce");
                    break;
                }
            case BuffType.Buff_Speed:
                {
                    if (!IsExist(BuffType.Buff_MoveSpeed)) ai_._aniCtrl.SendEffectStopSignal("buff_movespeed");
                    if (!IsExist(BuffType.Buff_AtkSpeed) && !IsExist(BuffType.BloodLust)) ai_._aniCtrl.SendEffectStopSignal("buff_atkspeed");

                    break;
                }
            case BuffType.Debuff_Speed:
                {
                    if (!IsExist(BuffType.Debuff_MoveSpeed))
                        ai_._aniCtrl.SendEffectStopSignal("debuff_movespeed");

                    if (!IsExist(BuffType.Debuff_AtkSpeed))
                        ai_._aniCtrl.SendEffectStopSignal("debuff_atkspeed");

                    break;
                }
            case BuffType.Silence:
                {
                    ai_._aniCtrl.SendEffectStopSignal("silence");
                    break;
                }
            case BuffType.Buff_Critical:
                {
                    if (!IsExist(BuffType.BloodLust))
                        ai_._aniCtrl.SendEffectStopSignal("buff_cri");

                    break;
                }
            case BuffType.Buff_All:
                {
                    ai_._aniCtrl.SendEffectStopSignal("buff_all");
                    break;
                }
            case BuffType.Awake:
                {
                    ai_._aniCtrl.SendEffectStopSignal("awake");
                    LevelUIManager.instance.OnFevermode(false);
                    break;
                }
        }

        // Sent after every removal, whichever type ended.
        ai_._aniCtrl.SendEffectStopSignal("bigHeal_txt");
        ai_._aniCtrl.SendEffectStopSignal("bigHeal");
        ai_._aniCtrl.SendEffectStopSignal("humanBomb_txt");
        ai_._aniCtrl.SendEffectStopSignal("humanBomb");
    }

    /// <summary>
    /// isSelfBuff picks the side to purge: true removes every type that IsSelf accepts, and false
    /// removes all the others. Collecting first and removing second keeps the table unchanged while
    /// it is walked.
    /// </summary>
    private void RemoveBuff(bool isSelfBuff)
    {
        if (bufTable_ == null)
            return;

        for (int i = 0, icnt = bufTable_.Count; i < icnt; ++i)
        {
            BuffData data = bufTable_.Values[i];
            if (IsSelf(data.type) == isSelfBuff)
                removeList_.Add(data.type);
        }

        for (int i = 0; i < removeList_.Count; ++i)
        {
            bufTable_.Remove(removeList_[i]);
            OnRemoveBuff(removeList_[i]);
        }
        removeList_.Clear();
    }

    /// <summary>
    /// True if any entry is not a self type. Cancel counts here, even though IsDebuff excludes it.
    /// </summary>
    public bool HasDebuff()
    {
        if (bufTable_ == null)
            return false;

        for (int i = 0, icnt = bufTable_.Count; i < icnt; ++i)
        {
            if (IsSelf(bufTable_.Values[i].type) == false)
                return true;
        }

        return false;
    }

    public bool HasBuff()
    {
        if (bufTable_ == null)
            return false;

        for (int i = 0, icnt = bufTable_.Count; i < icnt; ++i)
        {
            if (IsSelf(bufTable_.Values[i].type) == true)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Heals param1 at once and then once per tick while Heal stays in the table. The entry is read
    /// again on each pass, so a refreshed Heal's param1 and tick take effect.
    /// </summary>
    private IEnumerator Heal()
    {
        BuffData 
            buffData = GetBuffData(BuffType.Heal);
        // Checked after each wait, so the loop ends on the first check after Update removes the
        // entry.
        while (buffData != null && IsExist(BuffType.Heal) == true)
        {
            buffData = GetBuffData(BuffType.Heal);
            int callHp = ai_.AddHP((int)buffData.param1, true);

            if (buffData.maintainTag == true && SharedData.GetGameMode() != GameMode.PvP && ai_.IsMyPlayer() == true)
            {
                for (int i = 0; i < 2; ++i)
                {
                    AI partyAI = LevelManager.instance.GetDeckPlayerAI(i);
                    if (partyAI == null)
                        continue;

                    callHp = partyAI.AddHP((int)buffData.param1, true);

                    SharedData.UpdatePartyHP(i, partyAI.status.hp);
                    LevelUIManager.instance.AddTagHPbar(i, buffData.param1 / 100.0f);
                }
            }

            // With tick 1 and time 5, heals land near 0, 1, 2, 3 and 4 seconds, plus one near 5 if
            // this check runs before Update drops the entry.
            yield return new WaitForSeconds(buffData.tick);
        }
    }

    /// <summary>
    /// Takes param2 from HP as an absolute loss each tick and kills the unit once HP is zero or
    /// below. Burn and Poison follow the same pattern. Example: param2 12.5 becomes -12 through
    /// Convert.ToInt32's round-half-to-even.
    /// </summary>
    private IEnumerator Bleed()
    {
        BuffData 
            buffData = GetBuffData(BuffType.Bleed);
        while (buffData != null && IsExist(BuffType.Bleed) == true)
        {
            buffData = GetBuffData(BuffType.Bleed);
            ai_.AddAbsoluteHp(System.Convert.ToInt32(-buffData.param2), true);
            if (ai_.status.hp <= 0)
            {
                ai_.GotoDie(false);
            }

            yield return new WaitForSeconds(buffData.tick);
        }
    }

    private IEnumerator Poison()
    {
        BuffData 
            buffData = GetBuffData(BuffType.Poison);
        while (buffData != null && IsExist(BuffType.Poison) == true)
        {
            buffData = GetBuffData(BuffType.Poison);
            ai_.AddAbsoluteHp(System.Convert.ToInt32(-buffData.param2), true);
            if (ai_.status.hp <= 0)
            {
                ai_.GotoDie(false);
            }

            yield return new WaitForSeconds(buffData.tick);
        }
    }

    private IEnumerator Burn()
    {
        BuffData 
            buffData = GetBuffData(BuffType.Burn);
        while (buffData != null && IsExist(BuffType.Burn) == true)
        {
            buffData = GetBuffData(BuffType.Burn);
            ai_.AddAbsoluteHp(System.Convert.ToInt32(-buffData.param2), true);
            if (ai_.status.hp <= 0)
            {
                ai_.GotoDie(false);
            }

            yield return new WaitForSeconds(buffData.tick);
        }
    }

    /// <summary>
    /// Puts the unit into the fright state once a second while Fright is held; the tick field is
    /// not used.
    /// </summary>
    private IEnumerator Fright()
    {
        BuffData 
            buffData = GetBuffData(BuffType.Fright);
        while (buffData != null && IsExist(BuffType.Fright) == true)
        {
            ai_.GotoFright();

            yield return new WaitForSeconds(1.0f);
        }
    }

    /// <summary>
    /// Waits a tenth of a second, then halts the animator only if the unit is in its hit state at
    /// that moment.
    /// </summary>
    private IEnumerator Freeze()
    {
        yield return new WaitForSeconds(0.1f);
        if (ai_.IsHitState() == true)
        {
            ai_._aniCtrl.Stop();
        }
    }

    /// <summary>
    /// Splits types into the unit's own side (true) and everything else (false); Stun, Silence, the
    /// damage loops and Cancel all return false. Cleanse, Cancel, Awake, HasBuff and HasDebuff all
    /// rely on this split.
    /// </summary>
    public static bool IsSelf(BuffType type)
    {
        switch (type)
        {
            case BuffType.Buff_AtkSpeed:
            case BuffType.Buff_Atk:
            case BuffType.Buff_Def:
            case BuffType.Heal:
            case BuffType.Reflection:
            case BuffType.Invincible:
            case BuffType.DoubleScore:
            case BuffType.BloodLust:
            case BuffType.Buff_MoveSpeed:
            case BuffType.Dodge:
            case BuffType.Cleanse:
            case BuffType.SuperArmor:
            case BuffType.Vampire:
            case BuffType.Boss_ProjReduceDamage:
            case BuffType.Boss_Fury:
            case BuffType.Buff_Speed:
            case BuffType.Buff_Critical:
            case BuffType.Buff_All:
            case BuffType.Suicide:
            case BuffType.Awake:
                return true;
        }

        return false;
    }

    /// <summary>
    /// Everything that is not a self type, except Cancel, which is neither.
    /// </summary>
    public static bool IsDebuff(BuffType type)
    {
        if (type == BuffType.Cancel)
            return false;

        if (IsSelf(type))
            return false;

        return true;
    }

    /// <summary>
    /// The three types whose coroutines take HP over time.
    /// </summary>
    public static bool IsDot(BuffType type)
    {
        return type == BuffType.Bleed || type == BuffType.Burn || type == BuffType.Poison;
    }

    /// <summary>
    /// Picks param1 to param3 by number; any other value, 4 included, returns param4. Returns 0
    /// when the type is absent.
    /// </summary>
    public float GetBuffParam(BuffType buffType, int param = 1)
    {
        BuffData data = GetBuffData(buffType);

        if (data == null)
            return 0f;

        if (param == 1)
        {
            return data.param1;
        }
        else if (param == 2)
        {
            return data.param2;
        }
        else if (param == 3)
        {
            return data.param3;
        }

        return data.param4; 
    }
}
