/*
 * Loads round definitions from JSON and then spawns, tracks and clears each round's monsters and
 * gimmicks for the current level. LoadJson appends one array of RoundData per level, and
 * LoadJsonRound parses each round's mob and gimmick entries. CreateCache pre-creates inactive mob
 * instances and preloads the first round's immediate mobs. StartMobRegen advances the round and
 * starts MobRegenRoutine, which enables play and calls RegenMob and RegenGimmick. RegenRoutine
 * coroutines then place each mob, while the wait counters and roundMobList_ let the IsAll...Dead
 * queries tell whether key mobs, gate keepers, switch keepers or trigger masters are still alive
 * or still pending.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using NMSSSV;

public class LevelRoundData : MonoBehaviour {
    /// <summary>
    /// One RoundData array per loaded level, indexed by currentLevel, so the order of LoadJson
    /// calls sets the level numbers.
    /// </summary>
    private List<RoundData[]> roundDataList = new List<RoundData[]>();

    /// <summary>
    /// Inactive mob instances made by CreateCache, keyed by mob id; CreateMob takes them from the
    /// front of each list before it creates new ones.
    /// </summary>
    private MultiMap<int, GameObject> mobCache_;	
    /// <summary>
    /// Scene "Respawn" objects keyed by the number in their name, stored as a string and filled
    /// lazily by GetRegenPoint.
    /// </summary>
    private Dictionary<string, GameObject> regenTable_ = new Dictionary<string, GameObject>();
	/// <summary>
	/// Regen entries grouped by trigger number; they spawn only when RegenTrigger fires that
	/// number.
	/// </summary>
	private Dictionary<int, List<MobRegenData>> trigTable_ = new Dictionary<int, List<MobRegenData>>();
	private List<AI> roundMobList_;
	private List<AI> preloadedMobList_;
    private List<AI> roundMobGroupList;
    private Dictionary<string, GameObject> gimmickTable_ = new Dictionary<string, GameObject>();
	/// <summary>
	/// Trigger state per number: -1 armed (set by RegenMob), 0 fired (RegenTrigger), 1 disabled
	/// (DisableTrigger, allowed only from 0).
	/// </summary>
	private Dictionary<int, int> trigStateTable_ = new Dictionary<int, int>();
    private NmssSvInt accumulatedRound_ = new NmssSvInt(0);
    /// <summary>
    /// Round index within the current level; -1 means no round has started yet, and StartMobRegen
    /// increments it before each round.
    /// </summary>
    private NmssSvInt currentRound_ = new NmssSvInt(-1);
	/// <summary>
	/// Mobs placed so far this round; IsMobRegenEnded compares it with roundMobTotalCount_.
	/// </summary>
	private int roundMobCount_;
	private int roundMeteorCount_;
	private int roundMobTotalCount_;
	private int waitKeyMonsterCount_;
	
	/// <summary>
	/// Per-number counts of entries scheduled by RegenMob and not yet handled by RegenRoutine; a
	/// positive count makes the matching IsAll...Dead query return false.
	/// </summary>
	private Dictionary<int, int> waitTrigMasterCount_ = new Dictionary<int, int>();
	private Dictionary<int, int> waitGateKeeperCount_ = new Dictionary<int, int>();
	private Dictionary<int, int> waitSwitchKeeperCount_ = new Dictionary<int, int>();
	
	/// <summary>
	/// Stays false until RegenMob has run, and every IsAll...Dead query returns false until then.
	/// </summary>
	bool bRegenMob = false;
	/// <summary>
	/// nRoundKeyMobTotalCount is recounted per round by UpdateRoundKeyMobCount; nRoundKeyMobCount
	/// is raised by GotoDieAllMonster.
	/// </summary>
	int nRoundKeyMobTotalCount = 0;
	int nRoundKeyMobCount = 0;
	
	public static LevelRoundData instance;
	
	void Awake () {
		instance = this;
	}
	
	void OnDestroy () {
        if (mobCache_ != null) {
            // Only instances still in the cache are destroyed here; instances already taken by
            // CreateMob are no longer in these lists.
            foreach (List<GameObject> value in mobCache_.Values) {
			    foreach (GameObject mob in value) {
				    Destroy(mob);
			    }
            }
        }
		instance = null;
	}
	
	/// <summary>
	/// Reuses the cache object if one exists and empties the spawn-point and gimmick-point tables
	/// so that the next lookups rebuild them from the newly loaded scene.
	/// </summary>
	public void Reset () {
        if (mobCache_ == null) {
		    mobCache_ = new MultiMap<int, GameObject>();
        } else {
            mobCache_.Clear();
        }

		roundMobList_ = new List<AI>();
		roundMobGroupList = new List<AI>();
		preloadedMobList_ = new List<AI>();
		regenTable_.Clear();
		trigTable_.Clear();
		trigStateTable_.Clear();
		gimmickTable_.Clear();
        currentRound_.Set(-1);
		roundMobCount_ = 0;
		roundMobTotalCount_ = 0;
		
		GimmickManager.instance.Reset();
	}
	
    /// <summary>
    /// Reads tokens until the array that holds this round closes, and counts array and object depth
    /// to tell entry objects from container objects. A "mobs" key starts a mob section; each
    /// gimmick key sets gt and, for keys ending in "_loop", isLoop. Objects opened at depth
    /// currentArrayLevel become one MobRegenData or GimmickRegenData. When a round holds several
    /// mob lists, each finished list becomes one alternative in regenDatas, and one alternative is
    /// chosen at random on return.
    /// </summary>
    private RoundData LoadJsonRound (JsonReader reader) {
        RoundData rdata = new RoundData();
        rdata.gates = new List<int>();
        rdata.switchs = new List<int>();

        List<List<MobRegenData>> regenDatas = new List<List<MobRegenData>>();
        List<MobRegenData> tmpRegenDatas = new List<MobRegenData>();
        List<GimmickRegenData> gimmicks = new List<GimmickRegenData>();

        int levelOfArrayDepth = 0;
        int levelOfObjectDepth = 0;
        int currentArrayLevel = 0;
        GimmickType gt = GimmickType.None;
        bool isLoop = false;
        int nonLoopGimmickCount = 0;
        MobRegenData regenData = null;
        GimmickRegenData gimmickData = null;

        while (reader.Read()) {
            // Tokens are compared by the name of the reader's token enum value.
            if (reader.Token.ToString() == "ArrayStart") {
                levelOfArrayDepth++;
            } else if (reader.Token.ToString() == "ArrayEnd") {
                // The first ArrayStart read raises the depth to 1, so returning to 0 means this
                // round's array has closed.
                if (--levelOfArrayDepth == 0) {
                    break;
                }
            } else if (reader.Token.ToString() == "ObjectStart") {
                // The comparison runs before the increment, so an object counts as an entry when
                // it opens while exactly currentArrayLevel objects are open. A new entry is
                // created only in that case; deeper or outer objects create nothing new.
                if (currentArrayLevel == levelOfObjectDepth++) {
                    if (gt == GimmickType.None) {
                        regenData = new MobRegenData();
                        // Survivor rounds default every mob to first-attack key mobs, and event
                        // survivor rounds default them only to first-attack; "keymob" or
                        // "firstattack" keys read later in the entry override these values.
                        if (SharedData.GetGameMode() == GameMode.Survivor) {
                            regenData.firstAttack = true;
                            regenData.isKeyMob = true;
                        } else if (SharedData.IsEventSurvivor()) {
                            regenData.firstAttack = true;
                        }
                    } else {
                        gimmickData = new GimmickRegenData();
                        if (!isLoop) {
                            // Counted once per non-loop gimmick entry; GetNonLoopGimmickCount
                            // returns this total.
                            nonLoopGimmickCount++;
                        }
                    }
                }
            } else if (reader.Token.ToString() == "ObjectEnd") {
                if (currentArrayLevel == --levelOfObjectDepth) {	// mobs/meteors
                    if (gt == GimmickType.None) {
                        tmpRegenDatas.Add(regenData);
                    } else {
                        gimmicks.Add(gimmickData);
                    }
                } else if (tmpRegenDatas.Count != 0) {	// mobs in array
                    regenDatas.Add(tmpRegenDatas);
                    tmpRegenDatas = new List<MobRegenData>();
                }
            } else if (reader.Token.ToString() == "PropertyName") {
                if (JsonUtil.IsPropertyName(reader, "mobs")) {
                    // A second "mobs" key also stores the list built so far, so two "mobs" lists
                    // in one round give two alternatives.
                    if (tmpRegenDatas.Count != 0) {	// mobs in array
                        regenDatas.Add(tmpRegenDatas);
                        tmpRegenDatas = new List<MobRegenData>();
                    }
                    currentArrayLevel = 1;
                    gt = GimmickType.None;
                } else if (JsonUtil.IsPropertyName(reader, "meteors")) {
                    currentArrayLevel = 1;
                    gt = GimmickType.Meteor;
                    isLoop = false;
                } else if (JsonUtil.IsPropertyName(reader, "meteors_loop")) {
                    currentArrayLevel = 1;
                    gt = GimmickType.Meteor;
                    isLoop = true;
                } else if (JsonUtil.IsPropertyName(reader, "slow")) {
                    currentArrayLevel = 1;
                    gt = GimmickType.Slow;
                    isLoop = false;
                } else if (JsonUtil.IsPropertyName(reader, "poison")) {
                    currentArrayLevel = 1;
                    gt = GimmickType.Poison;
                    isLoop = false;
                } else if (JsonUtil.IsPropertyName(reader, "flame")) {
                    currentArrayLevel = 1;
                    gt = GimmickType.Flame;
                    isLoop = false;
                } else if (JsonUtil.IsPropertyName(reader, "flame_loop")) {
                    currentArrayLevel = 1;
                    gt = GimmickType.Flame;
                    isLoop = true;
                } else if (JsonUtil.IsPropertyName(reader, "waterspout")) {
                    currentArrayLevel = 1;
                    gt = GimmickType.Waterspout;
                    isLoop = false;
                } else if (JsonUtil.IsPropertyName(reader, "waterspout_loop")) {
                    currentArrayLevel = 1;
                    gt = GimmickType.Waterspout;
                    isLoop = true;
				} else if (JsonUtil.IsPropertyName(reader, "giftbox")) {
					currentArrayLevel = 1;
					gt = GimmickType.GiftBox;
					isLoop = false;
				} else if (JsonUtil.IsPropertyName(reader, "giftbox_loop")) {
					currentArrayLevel = 1;
					gt = GimmickType.GiftBox;
					isLoop = true;
				} else if (JsonUtil.IsPropertyName(reader, "awakebox")) {
					currentArrayLevel = 1;
					gt = GimmickType.AwakeBox;
					isLoop = false;
				} else if (JsonUtil.IsPropertyName(reader, "awake_loop")) {
					currentArrayLevel = 1;
					gt = GimmickType.AwakeBox;
					isLoop = true;
                } else if (gt == GimmickType.None) {
                    if (JsonUtil.IsPropertyName(reader, "point")) {
                        // "3-4,7" becomes [[3,4],[7]]; at spawn GetPatrolPoints picks one inner
                        // list, spawns at its first point and patrols over the whole list.
                        string[] points = JsonUtil.GetValue(reader).Split(new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries);
                        List<List<int>> genPoints = new List<List<int>>();
                        foreach (string p in points) {
                            string[] ps = p.Split(new string[] { "-" }, System.StringSplitOptions.RemoveEmptyEntries);
                            List<int> tmp = new List<int>();
                            foreach (string target in ps) {
                                tmp.Add(System.Convert.ToInt32(target));
                            }
                            genPoints.Add(tmp);                        
                        }
                        regenData.regenPoint = genPoints;
                    } else if (JsonUtil.IsPropertyName(reader, "mob" )) {
                        List<int> mobs = CommonUtil.ParseStrToIntList(",", JsonUtil.GetValue(reader));
                        // When several ids are listed, such as "12,15", one is picked at load
                        // time, so every spawn of this entry uses the same id until the JSON is
                        // loaded again.
                        regenData.mob = CommonUtil.GetRandomValue(mobs);
                    } else if (JsonUtil.IsPropertyName(reader, "level" )) {
                        regenData.level = JsonUtil.GetValueInt(reader);
                    } else if (JsonUtil.IsPropertyName(reader, "delay")) {
                        regenData.regenDelay = CommonUtil.ParseStrToFloatArray("-", JsonUtil.GetValue(reader));
					} else if (JsonUtil.IsPropertyName(reader, "boss" )) {
						regenData.bossType = JsonUtil.GetValueInt(reader);
					} else if (JsonUtil.IsPropertyName(reader, "keymob" )) {
						regenData.isKeyMob = JsonUtil.GetValueBoolean(reader);
					} else if (JsonUtil.IsPropertyName(reader, "group" )) {
						regenData.mobGroup = JsonUtil.GetValueInt(reader);
					} else if (JsonUtil.IsPropertyName(reader, "firstattack" )) {
						regenData.firstAttack = JsonUtil.GetValueBoolean(reader);
					} else if (JsonUtil.IsPropertyName(reader, "sight" )) {
						regenData.sight = JsonUtil.GetValueFloat(reader);
					} else if (JsonUtil.IsPropertyName(reader, "coin" )) {
						regenData.coin = JsonUtil.GetValueInt(reader);
					} else if (JsonUtil.IsPropertyName(reader, "bonus" )) {
						regenData.bonus = JsonUtil.GetValueInt(reader);
					} else if (JsonUtil.IsPropertyName(reader, "scale" )) {
						regenData.scale = JsonUtil.GetValueFloat(reader);
					} else if (JsonUtil.IsPropertyName(reader, "trigger" )) {
						regenData.trigger = JsonUtil.GetValueInt(reader);
					} else if (JsonUtil.IsPropertyName(reader, "patroltime" )) {
						regenData.patrolInterval = CommonUtil.ParseStrToFloatArray("-", JsonUtil.GetValue(reader));
					} else if (JsonUtil.IsPropertyName(reader, "patroldist" )) {
						regenData.patrolDist = JsonUtil.GetValueFloat(reader);
					} else if (JsonUtil.IsPropertyName(reader, "keeper" )) {
						regenData.gateNo = JsonUtil.GetValueInt(reader);
						// Gate and switch numbers are collected once per round for GetGates and
						// GetSwitchs, and duplicates are skipped.
						if (!rdata.gates.Contains(regenData.gateNo)) {
							rdata.gates.Add(regenData.gateNo);
						}
					} else if (JsonUtil.IsPropertyName(reader, "switch" )) {
						regenData.switchNo = JsonUtil.GetValueInt(reader);
						if (!rdata.switchs.Contains(regenData.switchNo)) {
							rdata.switchs.Add(regenData.switchNo);
						}
					} else if (JsonUtil.IsPropertyName(reader, "trigmaster" )) {
						regenData.trigMaster = JsonUtil.GetValueInt(reader);
					} else if (JsonUtil.IsPropertyName(reader, "hidehp" )) {
						regenData.hideHP = JsonUtil.GetValueBoolean(reader);
					}
                } else {
					// Type and loop flag are written on every property, so an entry takes the
					// section that was active when its properties were read.
					gimmickData.type = gt;
					gimmickData.isLoop = isLoop;
                    if (JsonUtil.IsPropertyName(reader, "random")) {
                        gimmickData.isRandom = JsonUtil.GetValueBoolean(reader);
                    } else if (JsonUtil.IsPropertyName(reader, "warning")) {
                        gimmickData.warningTime = JsonUtil.GetValueFloat(reader);
                    } else if (JsonUtil.IsPropertyName(reader, "dist")) {
                        gimmickData.distance = JsonUtil.GetValueFloat(reader);
                    } else if (JsonUtil.IsPropertyName(reader, "delay")) {
                        gimmickData.regenDelay = CommonUtil.ParseStrToFloatArray("-", JsonUtil.GetValue(reader));
                    } else if (JsonUtil.IsPropertyName(reader, "point")) {
						gimmickData.startPoint = new List<int>();
						gimmickData.endPoint = new List<int>();

                        string points = JsonUtil.GetValue(reader);
						string[] strResult = points.Split(new string [] {","}, System.StringSplitOptions.RemoveEmptyEntries);
						foreach (string item in strResult) {
							string[] itemResult = item.Split(new string [] {"-"}, System.StringSplitOptions.RemoveEmptyEntries);

							// "1-5,2" yields startPoint [1,2] and endPoint [5]; a point without
							// "-" adds nothing to endPoint, so the two lists can differ in length.
							int p1 = System.Convert.ToInt32(itemResult[0]);
							gimmickData.startPoint.Add(p1);
							if (itemResult.Length > 1) {
								int p2 = System.Convert.ToInt32(itemResult[1]);
								gimmickData.endPoint.Add(p2);
							}
						}
                    } else if (JsonUtil.IsPropertyName(reader, "interval")) {
                        gimmickData.intervalTime = CommonUtil.ParseStrToFloatArray("-", JsonUtil.GetValue(reader));
                    } else if (JsonUtil.IsPropertyName(reader, "wave")) {
                        gimmickData.waveCooltime = CommonUtil.ParseStrToFloatArray("-", JsonUtil.GetValue(reader));
                    } else if (JsonUtil.IsPropertyName(reader, "count")) {
                        gimmickData.maxCount = JsonUtil.GetValueInt(reader);
                    } else if (JsonUtil.IsPropertyName(reader, "wavecount")) {
                        gimmickData.waveCount = JsonUtil.GetValueInt(reader);
                    }
                }
            }
        }

        List<MobRegenData> mrd;
        // With stored alternatives one is chosen at random; otherwise the single list still being
        // built is used.
        if (regenDatas.Count > 0) {
            int n = Random.Range(0, regenDatas.Count);
            mrd = regenDatas[n];
        } else {
            mrd = tmpRegenDatas;
        }

        rdata.regenData = mrd.ToArray();
        rdata.gimmickData = gimmicks.ToArray();
        rdata.nonLoopGimmickCount = nonLoopGimmickCount;

        return rdata;
    }
    
    /// <summary>
    /// Collects every "round" value until an ArrayEnd reaches this level; LoadJsonRound consumes
    /// each round's inner arrays, so the ArrayEnd seen here closes the rounds list.
    /// </summary>
    public void LoadJson(JsonReader reader) {
        List<RoundData> round = new List<RoundData>();
        while (reader.Read()) {
            if (reader.Token.ToString() == "ArrayEnd") {
                break;
            }
            if (reader.Token.ToString() == "PropertyName") {
                     if (JsonUtil.IsPropertyName(reader, "round")) {
                    round.Add(LoadJsonRound(reader));
                }
            }
        }

        // In Survivor mode only the latest loaded level is kept, so index 0 always holds it.
        if (SharedData.GetGameMode() == GameMode.Survivor) {
            roundDataList.Clear();
        }
        roundDataList.Add(round.ToArray());
    }

	/// <summary>
	/// Creates, for each mob id, as many inactive instances as the largest count of that id in any
	/// single round of the level. For example, 3 of mob 5 in one round and 2 in another gives 3
	/// instances, not 5. Gift boxes are not cached. Reset runs first, and PreloadMobs must follow
	/// because it draws on this cache.
	/// </summary>
	public void CreateCache () {
		Reset();

        Dictionary<int, int> tmpCache = new Dictionary<int, int>();
		Dictionary<int, int> mergedCache = new Dictionary<int, int>();

        foreach (RoundData data in roundDataList[currentLevel]) {
            foreach (MobRegenData mrd in data.regenData) {
                if (!tmpCache.ContainsKey(mrd.mob)) {
                    tmpCache.Add(mrd.mob, 1);
                } else {
                    int count = tmpCache[mrd.mob];
                    tmpCache[mrd.mob] = count + 1;
                }
            }

            foreach (int key in tmpCache.Keys) {
                int count = tmpCache[key];
                if (!mergedCache.ContainsKey(key)) {
                    mergedCache.Add(key, count);
                } else {
                    if (count > mergedCache[key]) {
                        mergedCache[key] = count;
                    }
                }
            }
            tmpCache.Clear();
        }

		GameObject temp = GameObject.Find("StartPoint");
        foreach (int key in mergedCache.Keys) {
            int count = mergedCache[key];
            for (int i = 0; i < count; i++) {
				if (CharacterDataManager.IsGiftBox(key))
					continue;
				
                // Cached instances are made at level 1 at the "StartPoint" object; CreateMob later
                // moves them and resets them to the entry's level and bonus.
                GameObject mob = LevelLoader.instance.CreateMob(key, 1, temp);
                mob.SetActive(false);
                mobCache_.Add(key, mob);
            }
        }

		PreloadMobs();
	}
	
	/// <summary>
	/// Takes a cached instance for the id if one is left, otherwise creates a new one. Boxes are
	/// dropped onto the ground by a downward ray from height 100 against layer mask 1 &lt;&lt; 9.
	/// Non-static AIs get a NavMeshAgent attached. When the id has no cache key, LevelLoader's
	/// result is returned with none of these steps.
	/// </summary>
	GameObject CreateMob (MobRegenData regenData, GameObject regenPoint) {
		GameObject mob;
		if (!mobCache_.ContainsKey(regenData.mob)) {
			mob = LevelLoader.instance.CreateMob(regenData.mob, regenData.level, regenPoint);
		} else {
			List<GameObject> lstGameObj = mobCache_[regenData.mob];
			if (lstGameObj.Count == 0) {
				mob = LevelLoader.instance.CreateMob(regenData.mob, regenData.level, regenPoint);
				
				if (CharacterDataManager.IsBox (regenData.mob)) {
					Vector3 origin = regenPoint.transform.position;
					origin.y = 100f;
					RaycastHit hit;
					if (Physics.Raycast(origin, Vector3.down, out hit, float.PositiveInfinity, 1 << 9)) {
						mob.transform.position = hit.point;
					}
					LevelManager.instance.terrainY_ = hit.point.y;
				} else {
					AI ai = mob.GetComponentInChildren<AI>();
					if (ai != null && !ai.IsStatic()) {
						LevelLoader.AttachNavMeshAgent(mob);
					}
				}
			} else {
				// Taking index 0 and removing it consumes each cached instance once.
				mob = lstGameObj[0];
				mob.SetActive(true);
				mob.transform.position = regenPoint.transform.position;
				mob.transform.rotation = regenPoint.transform.rotation;
				lstGameObj.RemoveAt(0);
				
				if (CharacterDataManager.IsBox (regenData.mob)) {
					Vector3 origin = regenPoint.transform.position;
					origin.y = 100f;
					RaycastHit hit;
					if (Physics.Raycast(origin, Vector3.down, out hit, float.PositiveInfinity, 1 << 9)) {
						mob.transform.position = hit.point;
					}
				} else {
					AI ai = mob.GetComponentInChildren<AI>();
					if (ai != null && !ai.IsStatic()) {
						LevelLoader.AttachNavMeshAgent(mob);
					}					
				}
				
				// Cached non-box instances are reset to the entry's level and bonus as monsters,
				// because they were created at level 1.
				if (!CharacterDataManager.IsGiftBox(regenData.mob)) {
					AI tmp = mob.GetComponentInChildren<AI>();
					tmp.Reset(regenData.level, CharacterType.Monster, regenData.bonus);
				}
			}
		}		
		return mob;
	}

	public GameObject CreateBox (GameObject regenPoint) {
		return LevelLoader.instance.CreateBox(regenPoint);
	}
	
	public void AddMob (AI ai) {
		roundMobList_.Add(ai);
	}
	
	/// <summary>
	/// Removes the first list entry that is the same object, refreshes LevelManager's AI list and
	/// destroys the mob's root object.
	/// </summary>
	public void DestroyMob (AI ai) {
		int index = roundMobList_.FindIndex( v => { return ai == v; } );
		if (index >= 0) roundMobList_.RemoveAt(index);
        LevelManager.instance.resetMobAIList();
		Destroy(ai.GetRootGameObject());
	}
	
	/// <summary>
	/// Spawns at load time the round-0 mobs that would appear at once: those with no delay, no
	/// trigger and no gift box. RegenMob skips the same entries in round 0, so both filters must
	/// stay in step or these mobs would spawn twice or not at all.
	/// </summary>
	void PreloadMobs () {
		// preload mob
		foreach (MobRegenData mrd in roundDataList[currentLevel][0].regenData) {
			if (mrd.regenDelay != null && mrd.regenDelay.Length > 0)
				continue;
			
			if (mrd.trigger != -1)
				continue;
			
			if (CharacterDataManager.IsGiftBox(mrd.mob))
				continue;

			int[] pts = GetPatrolPoints (mrd.regenPoint);

			GameObject regenPoint = GetRegenPoint(pts[0]);
			GameObject mob = CreateMob (mrd, regenPoint);
			AI ai = mob.GetComponentInChildren<AI>();

			// scale is multiplied, not set, so the entry's scale is applied on top of the AI's own
			// scale.
			ai.data.level = mrd.level;
			ai.data.firstAttack = mrd.firstAttack;
			ai.data.sight = mrd.sight;
			ai.data.mobGroup = mrd.mobGroup;
			ai.data.isKeyMob = mrd.isKeyMob;
			ai.data.bossType = mrd.bossType;
			ai.data.coin = mrd.coin;
			ai.data.bonus = mrd.bonus;
			ai.data.scale *= mrd.scale;
			ai.data.patrolDist = mrd.patrolDist;
			ai.data.patrolInterval = mrd.patrolInterval;
			ai.data.patrolPoints = pts;
			ai.data.gateNo = mrd.gateNo;
			ai.data.switchNo = mrd.switchNo;
			ai.data.trigMaster = mrd.trigMaster;
			ai.data.hideHP = mrd.hideHP;
            preloadedMobList_.Add(ai);
		}
	}

	/// <summary>
	/// Runs once per scheduled entry: waits a delay taken by CommonUtil.GetRandomValue from the
	/// entry's delay values, then one frame. It stops if the entry's trigger was disabled in the
	/// meantime, and otherwise spawns while LevelManager updates are enabled. The wait counters
	/// fall by one even when the spawn is skipped for the final round, so the IsAll...Dead checks
	/// can still complete.
	/// </summary>
	IEnumerator RegenRoutine (MobRegenData regenData) {
		if (regenData.regenDelay != null && regenData.regenDelay.Length > 0) {
			yield return new WaitForSeconds(CommonUtil.GetRandomValue(regenData.regenDelay));
		}
		
		// wait for one frame
		yield return null;
		
		// check trigger state
		if (regenData.trigger != -1) {
			if (trigStateTable_.ContainsKey(regenData.trigger)) {
				// State 1 (disabled) ends the routine before any counter is decremented.
				if (trigStateTable_[regenData.trigger] != 0) {
					yield break;
				}
			}
		}

		// When updates are off nothing is spawned and no counter is decremented.
		if (LevelManager.instance.IsUpdateEnabled()) {
			int[] pts = GetPatrolPoints (regenData.regenPoint);

			GameObject regenPoint = GetRegenPoint(pts[0]);
			
            // Gift boxes go through CreateBox and are not added to roundMobList_ or
            // roundMobCount_.
            if (CharacterDataManager.IsGiftBox(regenData.mob)) {
                //GiftBox 생성
                CreateBox(regenPoint);
            } else {
                // 마지막 라운드에서는 키몬스터 부활시 생성하지 않음
				if (GetCurrentRound() == GetTotalRound() && IsAllKeyMonsterDeadFromDataList()) {
					// do nothing
				} else {
					GameObject mob = CreateMob (regenData, regenPoint);
					AI ai = mob.GetComponentInChildren<AI>();
					ai.data.level = regenData.level;
					ai.data.firstAttack = regenData.firstAttack;
					ai.data.sight = regenData.sight;
					ai.data.mobGroup = regenData.mobGroup;
					ai.data.isKeyMob = regenData.isKeyMob;
					ai.data.bossType = regenData.bossType;
					ai.data.coin = regenData.coin;
					ai.data.bonus = regenData.bonus;
					ai.data.scale *= regenData.scale;
					ai.data.patrolDist = regenData.patrolDist;
					ai.data.patrolInterval = regenData.patrolInterval;
					ai.data.patrolPoints = pts;
					ai.data.gateNo = regenData.gateNo;
					ai.data.switchNo = regenData.switchNo;
					ai.data.trigMaster = regenData.trigMaster;
					ai.data.hideHP = regenData.hideHP;
					roundMobList_.Add(ai);
					roundMobCount_++;
				}
            }
			// Each counter was incremented for this entry in RegenMob, so it drops back toward 0
			// as the entry resolves.
			if (regenData.trigMaster != -1) {
				waitTrigMasterCount_[regenData.trigMaster] -= 1;
			}
			if (regenData.isKeyMob) {
				waitKeyMonsterCount_ -= 1;
			}
			if (regenData.gateNo != -1) {
				waitGateKeeperCount_[regenData.gateNo] -= 1;
			}
			if (regenData.switchNo != -1) {
				waitSwitchKeeperCount_[regenData.switchNo] -= 1;
			}

			// The spawn effect component is added to the spawn point the first time and reused
			// after that.
			CustomEffectComponent effect = regenPoint.GetComponentInChildren<CustomEffectComponent>();
			if (null == effect) {
				effect = regenPoint.AddComponent<CustomEffectComponent>();
				effect.prefab = LevelBase.instance.regenEffectPrefab;
			}
			if (null != effect) {
				effect.Play();
			}
		}
	}
	
	/// <summary>
	/// Returns null for a number with no matching "Respawn" object. Names are reduced to their
	/// number by CommonUtil.GetNumberFromString, and a later object with the same number replaces
	/// an earlier one.
	/// </summary>
	public GameObject GetRegenPoint (int regenPoint) {
		if (regenTable_.Count == 0) {
			GameObject[] regenPoints = GameObject.FindGameObjectsWithTag("Respawn");
			for	(int i = 0; i < regenPoints.Length; i++) {
				int number = CommonUtil.GetNumberFromString(regenPoints[i].name);
				regenTable_[number.ToString()] = regenPoints[i];
			}
		}
		
		if (regenTable_.ContainsKey(regenPoint.ToString())) {
			return (GameObject)regenTable_[regenPoint.ToString()];
		}
		return null;		
	}

	GameObject GetRegenPoint (List<int> regenPoints) {
		int index = Random.Range(0, regenPoints.Count);
		return GetRegenPoint(regenPoints[index]);
	}

	GameObject GetRegenPoint (List<List<int>> regenPoints) {
		int index = Random.Range(0, regenPoints.Count);
		return GetRegenPoint(regenPoints[index][0]);
	}

	/// <summary>
	/// Picks one point list at random; its first element is the spawn point and the whole array
	/// becomes the mob's patrol route.
	/// </summary>
	int[] GetPatrolPoints (List<List<int>> regenPointArrs) {
		int index = Random.Range(0, regenPointArrs.Count);
		return regenPointArrs[index].ToArray ();
	}

	/// <summary>
	/// Same lazy lookup as GetRegenPoint, but for objects tagged "Gimmick".
	/// </summary>
	public GameObject GetGimmickPoint (int gimmickPoint) {
		if (gimmickTable_.Count == 0) {
			GameObject[] regenPoints = GameObject.FindGameObjectsWithTag("Gimmick");
			for	(int i = 0; i < regenPoints.Length; i++) {
				int number = CommonUtil.GetNumberFromString(regenPoints[i].name);
				gimmickTable_[number.ToString()] = regenPoints[i];
			}
		}
		
		if (gimmickTable_.ContainsKey(gimmickPoint.ToString())) {
			return (GameObject)gimmickTable_[gimmickPoint.ToString()];
		}
		return null;
	}

    public GameObject GetGimmickPoint(List<int> gimmickPoints) {
        if (gimmickPoints == null || gimmickPoints.Count == 0) {
            return null;
        }

        int index = Random.Range(0, gimmickPoints.Count);
        return GetGimmickPoint(gimmickPoints[index]);
    }

	public AI[] GetMobAIList () {
		return roundMobList_.ToArray();
	}

	public void ClearMobAIList () {
		roundMobList_.Clear();
	}
	
    /// <summary>
    /// Reuses one buffer list and returns a copy; group -1 means no group and yields an empty
    /// array.
    /// </summary>
    public AI[] GetMobGroupAIList (int mobGroup) {
        roundMobGroupList.Clear();
        if (mobGroup != -1) {
		    foreach (AI roundMob in roundMobList_) {
			    if (roundMob.data.mobGroup == mobGroup) {
				    roundMobGroupList.Add(roundMob);
			    }
		    }
        }
		return roundMobGroupList.ToArray();
	}
	
	/// <summary>
	/// In multi-round levels it shows the round panel (accumulated 5 and current 0 shows round 6)
	/// and waits a second longer for every round but the first. Single-round levels show the start
	/// panel only on level 0. Control and updates are enabled before RegenMob so that the spawn
	/// routines pass the IsUpdateEnabled check.
	/// </summary>
	IEnumerator MobRegenRoutine () {
        if (GetTotalRound() > 1) {
           	yield return new WaitForSeconds(0.5f);
			LevelUIManager.instance.ShowRoundPanel(accumulatedRound_.Get() + currentRound_.Get() + 1);
            if (currentRound_.Get() != 0) {
           		yield return new WaitForSeconds(1.0f);            
            }
            LevelScoreData.instance.OnStartRound();
        } else {
            if (currentLevel == 0) {
                yield return new WaitForSeconds(0.5f);
                LevelUIManager.instance.ShowStartPanel();
                yield return new WaitForSeconds(1.5f);
            }
        }
		
		LevelManager.instance.SetControlEnabled(true);
		LevelManager.instance.SetUpdateEnabled(true);

		RegenMob();
		RegenGimmick();
	}

	/// <summary>
	/// Schedules the current round: boxes are removed from the round total, entries preloaded for
	/// round 0 are skipped, and the wait counters are raised for every other entry. Triggered
	/// entries are grouped and armed (-1) instead of started. Coroutines are started by name so
	/// that StopCoroutine("RegenRoutine") in StartMobRegen can stop pending ones.
	/// </summary>
	public void RegenMob () {
		trigTable_.Clear();
		trigStateTable_.Clear();
		foreach (MobRegenData regenData in roundDataList[currentLevel][currentRound_.Get()].regenData) {
			if (CharacterDataManager.IsBox(regenData.mob))
				roundMobTotalCount_--;

			if (regenData.trigger == -1) {
				if (currentRound_.Get() == 0 &&
                    (regenData.regenDelay == null || regenData.regenDelay.Length == 0) &&
                    !CharacterDataManager.IsGiftBox(regenData.mob)) {
					continue;
				}
			}

			if (regenData.trigMaster != -1) {
				if (!waitTrigMasterCount_.ContainsKey(regenData.trigMaster))
					waitTrigMasterCount_.Add(regenData.trigMaster, 0);
				
				waitTrigMasterCount_[regenData.trigMaster] += 1;
			}			

			if (regenData.isKeyMob) {
				waitKeyMonsterCount_ += 1;
			}
			
			if (regenData.gateNo != -1) {
				if (!waitGateKeeperCount_.ContainsKey(regenData.gateNo))
					waitGateKeeperCount_.Add(regenData.gateNo, 0);
				
				waitGateKeeperCount_[regenData.gateNo] += 1;
			}
			
			if (regenData.switchNo != -1) {
				if (!waitSwitchKeeperCount_.ContainsKey(regenData.switchNo))
					waitSwitchKeeperCount_.Add(regenData.switchNo, 0);
				
				waitSwitchKeeperCount_[regenData.switchNo] += 1;
			}
			
			if (regenData.trigger != -1) {
				List<MobRegenData> trigArray;
				if (trigTable_.ContainsKey(regenData.trigger)) {
					trigArray = trigTable_[regenData.trigger];
				} else {
					trigArray = new List<MobRegenData>();
				}

				trigArray.Add(regenData);
				trigTable_[regenData.trigger] = trigArray;
				
				if (!trigStateTable_.ContainsKey(regenData.trigger)) {
					trigStateTable_.Add(regenData.trigger, -1);
				}
			} else {
				StartCoroutine("RegenRoutine", regenData);
			}
		}
		bRegenMob = true;
	}
	
	/// <summary>
	/// Fires a trigger only once: an unknown, already fired or disabled trigger is ignored. It
	/// marks the trigger as fired (0) and starts a spawn routine for every entry grouped under it.
	/// </summary>
	public void RegenTrigger (int trigNo) {
		if (!trigTable_.ContainsKey(trigNo))
			return;
		
		if (!trigStateTable_.ContainsKey(trigNo))
			return;
		
		if (trigStateTable_[trigNo] != -1)
			return;
		
		List<MobRegenData> lstRegenData = trigTable_[trigNo];
		trigStateTable_[trigNo] = 0;
		
		foreach (MobRegenData regenData in lstRegenData) {
			StartCoroutine("RegenRoutine", regenData);
		}
	}
	
	/// <summary>
	/// Only a fired trigger can be disabled; spawn routines of that trigger still waiting on their
	/// delay then stop at the state check.
	/// </summary>
	public void DisableTrigger (int trigNo) {
		if (!trigTable_.ContainsKey(trigNo))
			return;
		
		if (!trigStateTable_.ContainsKey(trigNo))
			return;
		
		if (trigStateTable_[trigNo] != 0)
			return;
		
		trigStateTable_[trigNo] = 1;
	}

	public void RegenGimmick () {
		if (roundDataList[currentLevel][currentRound_.Get()].gimmickData != null) {
			foreach (GimmickRegenData gimmickData in roundDataList[currentLevel][currentRound_.Get()].gimmickData) {
				GimmickManager.instance.AddGimmickList(gimmickData);
			}
		}
	}

    /// <summary>
    /// Queues only the gimmicks read from sections without the "_loop" suffix.
    /// </summary>
    public void RegenNonLoopGimmick () {
		if (roundDataList[currentLevel][currentRound_.Get()].gimmickData != null) {
			foreach (GimmickRegenData gimmickData in roundDataList[currentLevel][currentRound_.Get()].gimmickData) {
                if (!gimmickData.isLoop) {
				    GimmickManager.instance.AddGimmickList(gimmickData);
                }
			}
		}
	}

	/// <summary>
	/// Advances the round and returns with nothing started once the index passes the last round. A
	/// round without mob entries also returns early, so its gimmicks are not queued here. Otherwise
	/// the mobs preloaded by CreateCache become the start of the round's mob list, which is only
	/// non-empty for the first round after CreateCache, and the round coroutine starts.
	/// </summary>
	public void StartMobRegen () {
        currentRound_.Set(currentRound_.Get() + 1);

        // after last round and after clear gimmicks
        if (IsFinalRound())
			return;

        // 현재 스테이지의 총 키몬스터 개 수 파악
        UpdateRoundKeyMobCount();

		roundMobTotalCount_ = roundDataList[currentLevel][currentRound_.Get()].regenData.Length;
		roundMeteorCount_ = roundDataList[currentLevel][currentRound_.Get()].gimmickData.Length;

		if (roundMobTotalCount_ == 0)
			return;
			
		roundMobList_.Clear();
		roundMobList_.AddRange(preloadedMobList_);
		preloadedMobList_.Clear();
		roundMobCount_ = roundMobList_.Count;

		StopCoroutine("RegenRoutine");
		StartCoroutine("MobRegenRoutine");
	}
	
	public void NextTheme () {
		NextThemeRoutine();
	}
	
	void NextThemeRoutine () {
		// Adds the current round index to the running total so that round numbers continue into
		// the next level.
		accumulatedRound_.Set(accumulatedRound_.Get() + currentRound_.Get());
		LevelManager.instance.NextLevel();
	}
	
	/// <summary>
	/// roundMobTotalCount_ excludes boxes (RegenMob) and roundMobCount_ includes preloaded mobs, so
	/// this becomes true once every non-box entry has been placed.
	/// </summary>
	public bool IsMobRegenEnded () {
		return roundMobCount_ >= roundMobTotalCount_;
	}
	
	public int GetTotalMeteorCount () {
		return roundMeteorCount_;
	}
		
	public bool IsFirstRound () {
        return accumulatedRound_.Get() == 0 && currentRound_.Get() == -1;
	}
	
	/// <summary>
	/// True once StartMobRegen has moved the index to the level's round count or beyond.
	/// </summary>
	public bool IsFinalRound () {
        return currentRound_.Get() >= roundDataList[currentLevel].Length;
	}
	
	/// <summary>
	/// Works in blocks of five rounds: from index -1 with skipRound 7, currentRound_ becomes
	/// (−1+7+1)%5−1 = 1 and accumulatedRound_ becomes 7/5*5 = 5, so GetCurrentRound reports 7.
	/// </summary>
	public void SkipRound (int skipRound) {
        currentRound_.Set((currentRound_.Get() + skipRound + 1) % 5 - 1);
        accumulatedRound_.Set(skipRound / 5 * 5);
	}

	public int GetNonLoopGimmickCount () {
		return roundDataList[currentLevel][currentRound_.Get()].nonLoopGimmickCount;
	}
	
	/// <summary>
	/// True only after RegenMob has run, no key-mob spawn is still pending, and every key mob in
	/// the round list is dead.
	/// </summary>
	public bool IsAllKeyMonsterDead () {
		if (!bRegenMob)
			return false;

		if (waitKeyMonsterCount_ > 0)
			return false;
		
		foreach (AI roundMob in roundMobList_) {
			if (roundMob.data.isKeyMob && !roundMob.IsDead())
				return false;
		}
		return true;
	}
	
	/// <summary>
	/// A round with no key mobs gives 0 &gt;= 0, so this is true from the start of that round.
	/// </summary>
	public bool IsAllKeyMonsterDeadFromDataList () {
		return (nRoundKeyMobCount >= nRoundKeyMobTotalCount) ? true : false;
	}
	
	public bool IsAllGateKeeperDead (int gateNo) {
		if (!bRegenMob)
			return false;
		
		if (waitGateKeeperCount_.ContainsKey(gateNo) && waitGateKeeperCount_[gateNo] > 0)
			return false;

		foreach (AI roundMob in roundMobList_) {
			if (roundMob.data.gateNo == gateNo && !roundMob.IsDead())
				return false;
		}
		return true;
	}

	public bool IsAllSwitchKeeperDead (int switchNo) {
		if (!bRegenMob)
			return false;
		
		if (waitSwitchKeeperCount_.ContainsKey(switchNo) && waitSwitchKeeperCount_[switchNo] > 0)
			return false;
		
		foreach (AI roundMob in roundMobList_) {
			if (roundMob.data.switchNo == switchNo && !roundMob.IsDead())
				return false;
		}
		return true;
	}

	public bool IsAllMonsterDead () {
		if (!bRegenMob)
			return false;

		foreach (AI roundMob in roundMobList_) {
			if (!roundMob.IsDead())
				return false;
		}
		return true;
	}

	public bool isAllTrigMasterDead (int trigNo) {
		if (!bRegenMob)
			return false;

		if (waitTrigMasterCount_.ContainsKey(trigNo) && waitTrigMasterCount_[trigNo] > 0)
			return false;
			
		foreach (AI roundMob in roundMobList_) {
			if (roundMob.data.trigMaster == trigNo && !roundMob.IsDead())
				return false;
		}
		return true;
	}

    /// <summary>
    /// One-based round number across levels: accumulated 5, index 2 and 5 rounds give 8; after the
    /// last round (index 5) the Min keeps it at 10.
    /// </summary>
    public int GetCurrentRound () {
        return accumulatedRound_.Get() + Mathf.Min(currentRound_.Get() + 1, roundDataList[currentLevel].Length);
	}
	
	public double GetMeteorDamageRate () {
        int round = GetCurrentRound();
		// Integer math in ten-round bands: round 1 gives 10, round 7 gives 10+0+2*5 = 20, round 10
		// gives 30 (since (0−1)/3 is 0 in C#), round 14 gives 10+20+5 = 35.
		return 10 + (round / 10) * 20 + ((round % 10 - 1) / 3) * 5;
	}
	
	public int GetTotalRound () {
		return roundDataList[currentLevel].Length;
	}

	public int GetTotalMap () {
		return roundDataList.Count;
	}

	/// <summary>
	/// Returns null in Survivor mode and before the first round has started.
	/// </summary>
	public int[] GetGates () {
		if (SharedData.GetGameMode() == GameMode.Survivor)
			return null;
		
        if (currentRound_.Get() == -1) {
            return null;
        }
		return roundDataList[currentLevel][currentRound_.Get()].gates.ToArray();
	}
	
	public int[] GetSwitchs () {
		if (SharedData.GetGameMode() == GameMode.Survivor)
			return null;

        if (currentRound_.Get() == -1) {
            return null;
        }
		return roundDataList[currentLevel][currentRound_.Get()].switchs.ToArray();
	}
	
	/// <summary>
	/// Read from LevelManager on each access, so every roundDataList lookup follows LevelManager's
	/// current level.
	/// </summary>
	public int currentLevel {
		get {
			return LevelManager.instance.currentLevel;
		}
	}
	
	public HashSet<int> GetMobList () {
		var mobList = new HashSet<int>();
		foreach (RoundData data in roundDataList[currentLevel]) {
            foreach (MobRegenData mrd in data.regenData) {
				mobList.Add(mrd.mob);
			}
		}
		return mobList;
	}

	
	/// <summary>
	/// Raises nRoundKeyMobCount once per call, not once per mob, then sends every living character
	/// in the round list to GotoDie(true) and refreshes LevelManager's AI list.
	/// </summary>
	public void GotoDieAllMonster () {
		// check roundMobList_
		if (roundMobList_ == null)
			return;

        nRoundKeyMobCount++;
		// for all monster goto die
		for (int i = 0; i < roundMobList_.Count; i++) {
			AI ai = roundMobList_[i];
			if (ai != null && !ai.IsDead() && ai.IsCharacter()) {
				ai.GotoDie(true);
			}
		}

		LevelManager.instance.resetMobAIList();
	}

	/// <summary>
	/// Resets the kill counter and counts the key-mob entries of the current round; StartMobRegen
	/// calls it after advancing the round.
	/// </summary>
	void UpdateRoundKeyMobCount () {
		nRoundKeyMobTotalCount = nRoundKeyMobCount = 0;

		for (int i = 0; i < roundDataList[currentLevel][currentRound_.Get()].regenData.Length; i++) {
			MobRegenData regenData = roundDataList[currentLevel][currentRound_.Get()].regenData[i];
			if (regenData.isKeyMob) {
				nRoundKeyMobTotalCount++;
			}
		}
	}
}
