/*
 * Runs one combatant (player character, PvP enemy, monster or box) through its battle lifetime.
 * Start finds the sibling components, merges equipment passives into the skill manager's list,
 * indexes them by trigger condition and creates the state objects. Each frame decays the bonus
 * score and, under auto-play or PvP, picks a target and fires skills. A hit flows from
 * SendHitMessage through HitRoutine into each victim's GotoHitState, which computes damage,
 * applies buffs and reflection, triggers passives and switches state through SetState. All HP
 * writes funnel through UpdateHP, which clamps the value and pushes it to the HP bar, HUD and
 * battle log.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The component sits on a child of the character's root object; GetRootGameObject returns that
/// parent, and the tag checks, positions and NavMeshAgent lookups all read the root rather than
/// this object.
/// </summary>
public class AI : MonoBehaviour
{
    /// <summary>
    /// Per-character configuration: state script names, scale, texture, speeds, boss type, mob
    /// group and bonus. addSpeed on it is written at run time by OnBattle and
    /// LastBattleTimerRoutine.
    /// </summary>
    public AIData data;
    public AnimationData[] aniData;
	
    /// <summary>
    /// Current PvP targeting rule; stays Default until FindTargetForPvP first copies
    /// staticTargetingType into it, after which ResetTargetingType swaps between the static and
    /// dynamic picks made by SetTargetingType.
    /// </summary>
    protected TargetingType targetingType;
    protected TargetingType staticTargetingType;
    protected TargetingType dynamicTargetingType;
    /// <summary>
    /// Each state is a component on its own child object, built by InitStates only when its script
    /// name is non-empty, so any of the four can be null and every use checks for that.
    /// </summary>
    protected State idleState;
    protected State targetedState;
    protected State hitState;
    protected State dieState;
    /// <summary>
    /// The UI pieces below are created under the root by InitUI and lifted above the model by
    /// ResetUI; each one stays null when its prefab or its mode condition is absent, and callers
    /// check for that.
    /// </summary>
    public GameObject damageTextPrefab;
    public GameObject hpBarPrefab;
    [HideInInspector]
    private DamageText _damageText;
    private BufText _damageBufText;
    private BufText _bufText;
    protected HPBar _hpBar;
    protected ProfileImage _profileImage;
    protected DamageText _scoreText;
    protected DamageText _coinText;
    /// <summary>
    /// Only filled in Survivor mode when LevelRoundData exists, otherwise it stays 0; GetScore and
    /// GetCoin pass it to the score and coin tables.
    /// </summary>
    private int round_;
    [HideInInspector]
    public int csn = -1;	// scriptable no
    [HideInInspector]
    public int partyIndex = -1;
    [HideInInspector]
    public int characterId = -1;
    [HideInInspector]
    public GameObject[] linkedObjects;
    [HideInInspector]
    public GameObject _targetObject;
    [HideInInspector]
    public GameObject _hitterObject;
    /// <summary>
    /// Backing store for bonusScore; every read and write goes through the property's Get and Set.
    /// </summary>
    private NMSSSV.NmssSvFloat bonusScore_ = new NMSSSV.NmssSvFloat(0f);
    /// <summary>
    /// Countdown in seconds before the bonus score starts draining; Start and Reset both set it to
    /// 3.
    /// </summary>
    protected float elapsedTime_;
    [HideInInspector]
    public SkillManager _skillManager;
    [HideInInspector]
    public BuffManager _buffManager;
    [HideInInspector]
    public AnimationController _aniCtrl;
    [HideInInspector]
    public HitData _hitData;
    /// <summary>
    /// Holds level, hp, maxhp, atk, def, dodge and move_speed; IsDead treats hp at or below 0 as
    /// dead and a null status as alive.
    /// </summary>
    public CharacterStatus status = new CharacterStatus();
    [HideInInspector]
    public AudioSource _audioSource;
    /// <summary>
    /// Taken from the root in AddComponents; InitStates shrinks its radius when the model is
    /// scaled.
    /// </summary>
    public NavMeshAgent _navAgent;
    /// <summary>
    /// Last state accepted by SetState; UseSkill and SendMessageToParty deliver messages to it by
    /// name.
    /// </summary>
    protected State _curState;
    [HideInInspector]
    public Dictionary<PassiveCondition, List<int>> passiveTable = new Dictionary<PassiveCondition, List<int>>();
    [HideInInspector]
    public bool _bUsedSkill;
    public bool isNoReward {
        get {
            return _isNoReward;
        }
    }
    /// <summary>
    /// Set by GotoDie; while true AddScore gives neither coins, exp nor score.
    /// </summary>
    protected bool _isNoReward;
    [HideInInspector]
    public int randomSeed;
    [HideInInspector]
    public StrategyType strategyType;
    /// <summary>
    /// Buff types that incoming hits may not apply to this AI; checked by isImmune in GotoHitState
    /// after the reflection roll.
    /// </summary>
    public BuffType[] _immuneList;
    /// <summary>
    /// When the hitter's character theme equals this theme and the rate is positive, GotoHitState
    /// adds damage times the rate.
    /// </summary>
    public OppositeTheme _weekTheme;
    /// <summary>
    /// Set by DefaultSetting or lazily by GetRootGameObject; GetPosition reads it but never fills
    /// it.
    /// </summary>
    private Transform cachedParentTransform;
    public bool m_bPartyMode;
    public AI Controll_AI;
    public AI Party_AI;

    /// <summary>
    /// Extra score granted on a kill, rounded in AddScore; it drains over time in UpdateBonusScore
    /// once the delay runs out.
    /// </summary>
    [HideInInspector]
    public float bonusScore {
        get {
            return bonusScore_.Get();
        }
        set {
            bonusScore_.Set(value);
        }
    }

    void Start() {
        // AddComponents must run first because InitStates reads _navAgent and status.setAI links
        // the status back to this AI before any stat is read.
        AddComponents();
        status.setAI(this);
        bonusScore = data.bonus;
        elapsedTime_ = 3.0f;
        GameMode mode = SharedData.GetGameMode();
        // Monsters and every PvP combatant start at full HP; story-mode players keep their carried
        // hp, which ResetUI then refills only when it is 0 or above max.
        if (!IsPlayer() || mode == GameMode.PvP) {
            if (status != null)
                status.hp = status.maxhp;
        }
        
        InitStates();
        ResetUI();

        if (SharedData.IsSurvivor() && LevelRoundData.instance != null) {
            round_ = LevelRoundData.instance.GetCurrentRound();
        }
        // 보스 모드에서 몬스터 보스는 Idle상태로 들어가지 않고 로드된 상태로 시작한다.
        if (mode != GameMode.Boss || !IsBoss())
            GotoIdleState();

        // Skill buttons are rebuilt only for the player currently in control, and never in PvP.
        if (mode != GameMode.PvP && IsPlayingPlayer()) {
            ChangeSkillIcon();
        }

        // Starts from a copy of the character's own passives and appends a common passive for
        // every equipped item ability of type PASSIVE, using its value as the index into
        // commonPassive_.passiveSkillList.
        if (IsPlayer()) {
            // 패시브 버프 스킬 합성
            CharacterData chData;
            bool isEnemy = IsEnemy();
            // True only in PvP for an Enemy-tagged root, so enemy data is looked up only there;
            // every other player reads its own character data by csn.
            if (isEnemy)
                chData = FriendManager.GetEnemyCharacterData(this.csn);    //enemy character data
            else
                chData = FriendManager.GetMyCharacterData(this.csn);    //own character data

            List<PassiveSkillData> passiveData = new List<PassiveSkillData>(_skillManager.passiveSkillList);
            EquipData eData = EquipDataManager.GetEquipData(chData.weapon_item_id);
            // Set ids are read only for weapon and armor; necklace and ring add their own passives
            // but take no part in the set check.
            int wSetId = EquipDataManager.GetSetId(chData.weapon_item_id);
            if (eData != null) {
                if (eData.type1 == EquipAbilityType.PASSIVE) {
                    passiveData.Add(SkillManager.commonPassive_.passiveSkillList[eData.value1]);
                }
                if (eData.type2 == EquipAbilityType.PASSIVE) {
                    passiveData.Add(SkillManager.commonPassive_.passiveSkillList[eData.value2]);
                }
            }

            eData = EquipDataManager.GetEquipData(chData.armor_item_id);
            int aSetId = EquipDataManager.GetSetId(chData.armor_item_id);
            if (eData != null) {
                if (eData.type1 == EquipAbilityType.PASSIVE) {
                    passiveData.Add(SkillManager.commonPassive_.passiveSkillList[eData.value1]);
                }
                if (eData.type2 == EquipAbilityType.PASSIVE) {
                    passiveData.Add(SkillManager.commonPassive_.passiveSkillList[eData.value2]);
                }
            }

            eData = EquipDataManager.GetEquipData(chData.necklace_item_id);
            if (eData != null) {
                if (eData.type1 == EquipAbilityType.PASSIVE) {
                    passiveData.Add(SkillManager.commonPassive_.passiveSkillList[eData.value1]);
                }
                if (eData.type2 == EquipAbilityType.PASSIVE) {
                    passiveData.Add(SkillManager.commonPassive_.passiveSkillList[eData.value2]);
                }
            }

            eData = EquipDataManager.GetEquipData(chData.ring_item_id);
            if (eData != null) {
                if (eData.type1 == EquipAbilityType.PASSIVE) {
                    passiveData.Add(SkillManager.commonPassive_.passiveSkillList[eData.value1]);
                }
                if (eData.type2 == EquipAbilityType.PASSIVE) {
                    passiveData.Add(SkillManager.commonPassive_.passiveSkillList[eData.value2]);
                }
            }

            // The set bonus needs both ids non-zero and equal; for example weapon set 5 with armor
            // set 5 adds the set's passive abilities, while weapon set 0 never does.
            if (wSetId != 0 && wSetId == aSetId) {
                SetAbilData sData = EquipDataManager.GetSetData(wSetId);
                if (sData.type1 == EquipAbilityType.PASSIVE) {
                    passiveData.Add(SkillManager.commonPassive_.passiveSkillList[sData.value1]);
                }
                if (sData.type2 == EquipAbilityType.PASSIVE) {
                    passiveData.Add(SkillManager.commonPassive_.passiveSkillList[sData.value2]);
                }
            }
            
            // Replacing the array here means the indices stored in passiveTable below refer to
            // this combined list, not the original one.
            _skillManager.passiveSkillList = passiveData.ToArray();
        }

        // 패시브 버프 스킬
        for (int i = 0; i < _skillManager.passiveSkillList.Length; i++) {
            // For example, if entries 0 and 2 have the Hit condition and entry 1 has Strike, the
            // table becomes Hit to [0, 2] and Strike to [1]. This runs for monsters too, on their
            // unmodified list.
            PassiveSkillData psd = _skillManager.passiveSkillList[i];
            if (passiveTable.ContainsKey(psd.condition)) {
                passiveTable[psd.condition].Add(i);
            }
            else {
                List<int> list = new List<int>();
                list.Add(i);
                passiveTable.Add(psd.condition, list);
            }
        }

        // Cached so GetPVPPlayerIndex(true) can return the slot without searching LevelManager
        // again.
        _pvpPlayerIndex = GetPVPPlayerIndex();
    }

    public void DefaultSetting() {
        // Pins the root to the current parent; afterwards GetRootGameObject and GetPosition keep
        // returning it even if this transform is moved under another parent.
        cachedParentTransform = transform.parent;
    }

    /// <summary>
    /// Recomputes stats for a new level, reinitialises the states, sets the bonus score and refills
    /// HP. Passing level 0 or below keeps the current stats and only resets the rest.
    /// </summary>
    public void Reset(int level, CharacterType characterType, int bonus) {
        // 캐릭터 레벨 등록
        if (level >= 1) {
            // 캐릭터 연관 데이터 크아스 캐릭 데이터 + 아이템 능력치 계산
            CharacterDataManager.GetStatusData(csn, characterId, level, characterType, ref status, false);
        }

        Debug.LogWarning(string.Format("[STATUS] ctype:{0} atk:{1} def:{2} hp:{3} lv:{4}", characterId, status.atk, status.def, status.hp, level));

        // Without a die state the states were never built, so the method stops here and leaves
        // bonus, level and HP untouched.
        if (null == dieState) {
            return;
        }

        // 스테이트 초기화(빌드된 경우 업데이트 된 패턴 값을 다시 읽게됨)
        if (null != idleState) {
            idleState.Init();
        }
        if (null != targetedState) {
            targetedState.Init();
        }
        if (null != hitState) {
            hitState.Init();
        }
        if (null != dieState) {
            dieState.Init();
        }
        
        // The bonus argument is a code: 1 takes the character's table score, 0 clears it, and any
        // other value is used as is, so 250 gives a bonus of 250.
        if (bonus == 1) {
            bonusScore = CharacterDataManager.GetCharacterScore(characterId);
        }
        else if (bonus == 0) {
            bonusScore = 0;
        }
        else {
            bonusScore = bonus;
        }
        elapsedTime_ = 3.0f;

        GotoIdleState();
        status.level = level;
        // HP is refilled after the level is stored, then reported to the battle log and pushed
        // through UpdateHP to the bar and HUD.
        status.hp = status.maxhp;
        BattleLogManager.HPUpdate(GetPVPPlayerIndex(), status.hp);
        UpdateHP(status.hp);
    }

    /// <summary>
    /// Reloads stats for a new level without touching states, bonus or the HP refill; whatever hp
    /// the status holds afterwards is reported and applied.
    /// </summary>
    public void ResetStatus(int level, CharacterType characterType) {
        status.level = level;
        // 캐릭터 레벨 등록
        if (level >= 1) {
            // 캐릭터 연관 데이터 크아스 캐릭 데이터 + 아이템 능력치 계산
            CharacterDataManager.GetStatusData(csn, characterId, level, characterType, ref status, false);
        }
        BattleLogManager.HPUpdate(GetPVPPlayerIndex(), status.hp);
        UpdateHP(status.hp);
    }

    public void LevelUpEffect() {
        if (_aniCtrl == null)
            return;

        // KOV-915 몬스터 힐 연출 버그(죽은자의 춤)
        if (!IsDead())
            status.hp = status.maxhp;
        BattleLogManager.HPUpdate(GetPVPPlayerIndex(), status.hp);
        UpdateHP(status.hp);
        _aniCtrl.SendEffectSignal("levelup");
    }

    /// <summary>
    /// SkillManager and AnimationController are searched anywhere under the root; BuffManager is
    /// added to this object only when none is assigned; the AudioSource is read from the animation
    /// controller's object.
    /// </summary>
    public void AddComponents() {
        _skillManager = GetRootGameObject().GetComponentInChildren<SkillManager>();
        _aniCtrl = GetRootGameObject().GetComponentInChildren<AnimationController>();
        
        if (null == _buffManager) {
            _buffManager = gameObject.AddComponent<BuffManager>();
        }
        
        _audioSource = _aniCtrl.GetComponent<AudioSource>();
        _navAgent = GetRootGameObject().GetComponent<NavMeshAgent>();
    }

    /// <summary>
    /// Adds one button per skill icon starting from index 1 and stops at the first missing icon, so
    /// index 0 never gets a button; icons at 1, 2, 3 with none at 4 give three buttons.
    /// </summary>
    public void ChangeSkillIcon() {
        if (null == _skillManager) {
            return;
        }

        LevelUIManager.instance.ClearSkillButton();

        int index = 1;
        while (true) {
            Texture tex = _skillManager.GetSkillIcon(index);
            if (null == tex) {
                break;
            }

            LevelUIManager.instance.AddSkillButton(index++, tex);
        }
    }

    /// <summary>
    /// Builds and initialises the states, then applies data scale, texture and, for non-players,
    /// link data.
    /// </summary>
    protected virtual void InitStates() {
        if (data.idleScript.Length > 0) {
            idleState = CreateState("Idle", data.idleScript);
        }
        if (data.targetedScript.Length > 0) {
            targetedState = CreateState("Targeted", data.targetedScript);
        }
        if (data.hitScript.Length > 0) {
            hitState = CreateState("Hit", data.hitScript);
        }
        if (data.dieScript.Length > 0) {
            dieState = CreateState("Die", data.dieScript);
        }
 
        if (null != idleState) {
            idleState.Init();
        }
        if (null != targetedState) {
            targetedState.Init();
        }
        if (null != hitState) {
            hitState.Init();
        }
        if (null != dieState) {
            dieState.Init();
        }
       
        // The root is scaled and the agent and controller sizes are divided by the same factor to
        // offset it; with scale 2 a local radius of 0.5 becomes 0.25.
        if (data.scale != 1) {
            GetRootGameObject().transform.localScale = new Vector3(data.scale, data.scale, data.scale);
            _navAgent.radius /= data.scale;
            CharacterController cc = GetRootGameObject().GetComponent<CharacterController>();
            cc.radius /= data.scale;
            cc.height /= data.scale;
            cc.center = new Vector3(0, cc.center.y/data.scale, 0);
        }

        if (null != data.texture) {
            SkinnedMeshRenderer[] renderers = GetRootGameObject().GetComponentsInChildren<SkinnedMeshRenderer>();
            foreach (SkinnedMeshRenderer sr in renderers) {
                // Setting mainTexture through .material gives each renderer its own material
                // instance, so only this character is retextured.
                sr.material.mainTexture = data.texture;
            }
        }

        if (!IsPlayer()) {
            GameObject[] linkData = LevelData.GetLinkData(GetRootGameObject());
            if (linkData != null)
                linkedObjects = linkData;
        }
    }

    /// <summary>
    /// The component is added by its type name; the cast yields null when the named type is not a
    /// State.
    /// </summary>
    protected State CreateState(string stateName, string scriptName) {
        var go = new GameObject(stateName);
        go.transform.parent = transform;
        return go.AddComponent(scriptName) as State;
    }

    /// <summary>
    /// Only monster HP bars are toggled; player bars keep their current visibility.
    /// </summary>
    private void ShowMobHPBar(bool show) {
        if (null != _hpBar && !IsPlayer()) {
            NGUITools.SetActive(_hpBar.uiSlider.gameObject, show);
        }
    }

    /// <summary>
    /// Creates this character's overhead UI from asset bundle prefabs, each instantiated from a
    /// pivot prefab, parented to the root and given identity rotation; heights are set later by
    /// ResetUI.
    /// </summary>
    public void InitUI() {
        GameMode mode = SharedData.GetGameMode();
        // 캐릭터 프로파일 이미지
        if (IsSummonPlayer()) {
            Object obj = AssetBundleLoader.Load("ui/ProfileTexture.prefab", typeof(GameObject));
            GameObject profileTex = obj as GameObject;

            obj = AssetBundleLoader.Load("ui/ProfilePivot.prefab", typeof(GameObject));
            GameObject pivot = obj as GameObject;
            GameObject go = Instantiate(pivot, Vector3.zero, Quaternion.identity) as GameObject;
            go.transform.parent = GetRootGameObject().transform;
            go.transform.localRotation = Quaternion.identity;
            _profileImage = go.GetComponentInChildren<ProfileImage>();
            _profileImage.Init(profileTex);

            UserData data = FriendManager.FindUserData(SharedData.friendUserId);
            if (data != null)
                SetProfile(data);
            else
                SetProfile(FriendManager.RandomFriendData);
        }
        else {
            // A boss in Boss mode gets no overhead bar; PvP enemies swap hpBarPrefab for the
            // monster bar before the bar is built.
            if (mode == GameMode.Boss && IsBoss()) {
                _hpBar = null;
            }
            else if (null != hpBarPrefab) {
                // PVP의 적인 경우 몬스터 HP바를 사용한다.
                if (mode == GameMode.PvP && IsEnemy()) {
                    Object obj = AssetBundleLoader.Load("ui/MonsterHPBar.prefab", typeof(GameObject));
                    hpBarPrefab = obj as GameObject;
                }

                Object obj2 = AssetBundleLoader.Load("ui/HPBarPivot.prefab", typeof(GameObject));
                GameObject pivot = obj2 as GameObject;

                GameObject go = Instantiate(pivot, Vector3.zero, Quaternion.identity) as GameObject;
                go.transform.parent = GetRootGameObject().transform;
                go.transform.localRotation = Quaternion.identity;
                _hpBar = go.GetComponentInChildren<HPBar>();
                // Init returns the HPBar instance that is kept and used from here on.
                _hpBar = _hpBar.Init(hpBarPrefab);
                // The bar starts hidden and is shown by ShowMobHPBar on the first hit or heal.
                _hpBar.uiSlider.autoActive = false;
                ShowMobHPBar(false);
            }
        }

        Object obj3 = AssetBundleLoader.Load("ui/TextPivot.prefab", typeof(GameObject));
        GameObject pivot2 = obj3 as GameObject;

        if (null != damageTextPrefab) {
            GameObject go = Instantiate(pivot2, Vector3.zero, Quaternion.identity) as GameObject;
            go.transform.parent = GetRootGameObject().transform;
            go.transform.localRotation = Quaternion.identity;
            _damageText = go.GetComponentInChildren<DamageText>();
            _damageText.Init(damageTextPrefab);      
        }

        // 몬스터 컨트롤러 타입에만 몬스터 처치 점수가 등록 된다!
        if (IsMob()) {
            Object obj4 = AssetBundleLoader.Load("ui/ScoreText.prefab", typeof(GameObject));
            GameObject scoreTextPrefab = obj4 as GameObject;

            GameObject go = Instantiate(pivot2, Vector3.zero, Quaternion.identity) as GameObject;
            go.transform.parent = GetRootGameObject().transform;
            go.transform.localRotation = Quaternion.identity;
            _scoreText = go.GetComponentInChildren<DamageText>();
            _scoreText.Init(scoreTextPrefab);
        }

        if (IsMob() || IsBox()) {
            Object obj5 = AssetBundleLoader.Load("ui/CoinText.prefab", typeof(GameObject));
            GameObject coinTextPrefab = obj5 as GameObject;

            GameObject go = Instantiate(pivot2, Vector3.zero, Quaternion.identity) as GameObject;
            go.transform.parent = GetRootGameObject().transform;
            go.transform.localRotation = Quaternion.identity;
            _coinText = go.GetComponentInChildren<DamageText>();
            _coinText.Init(coinTextPrefab);
        }

        Object obj6 = AssetBundleLoader.Load("ui/BufText.prefab", typeof(GameObject));
        GameObject idBufTextPrefab = obj6 as GameObject;
        Object obj7 = AssetBundleLoader.Load("ui/BufTextPivot.prefab", typeof(GameObject));
        GameObject pivot3 = obj7 as GameObject;
        if (null != idBufTextPrefab) {
            GameObject go = Instantiate(pivot3, Vector3.zero, Quaternion.identity) as GameObject;
            go.transform.parent = GetRootGameObject().transform;
            go.transform.localRotation = Quaternion.identity;
            _bufText = go.GetComponentInChildren<BufText>();
            _bufText.Init(idBufTextPrefab);
        }

        GameObject damageBufTextPrefab = AssetBundleLoader.Load("ui/DamageBufText.prefab", typeof(GameObject)) as GameObject;
        if (null != damageBufTextPrefab) {
            GameObject go = Instantiate(pivot3, Vector3.zero, Quaternion.identity) as GameObject;
            go.transform.parent = GetRootGameObject().transform;
            go.transform.localRotation = Quaternion.identity;
            _damageBufText = go.GetComponentInChildren<BufText>();
            _damageBufText.Init(damageBufTextPrefab);
        }
    }

    /// <summary>
    /// Places each UI piece above the character's height; with height 2 the bar sits at 2.2, the
    /// profile at 2.35 and the score text at 2.8. The buff text is 0.7 above except in Stage and
    /// Hell, where it is 0.5.
    /// </summary>
    private void ResetUI()
    {
        var height = GetHeight();

        if (null != _profileImage) {
            _profileImage.transform.localPosition = new Vector3(0, height + 0.35f, 0);
        }
        if (null != _hpBar) {
            _hpBar.transform.localPosition = new Vector3(0, height + 0.2f, 0);
        }

        if (null != _damageText)
        {
            _damageText.transform.localPosition = new Vector3(0, height + 0.5f, 0);
        }

        if (null != _bufText) {
            GameMode mode = SharedData.GetGameMode();
            float offset = (mode != GameMode.Stage && mode != GameMode.Hell) ? 0.7f : 0.5f;
            _bufText.transform.localPosition = new Vector3(0, height + offset, 0);
        }

        if (null != _damageBufText) {
            _damageBufText.transform.localPosition = new Vector3(0, height + 0.65f, 0);
        }

        if (null != _scoreText) {
            _scoreText.transform.localPosition = new Vector3(0, height + 0.8f, 0);
        }

        if (null != _coinText) {
            _coinText.transform.localPosition = new Vector3(0, height + 0.5f, 0);
        }

        // An hp of 0 or above max is treated as unset and refilled, which is how players that kept
        // their carried hp in Start still begin alive.
        if (status.hp == 0 || status.hp > status.maxhp) {
            status.hp = status.maxhp;
        }
        BattleLogManager.HPUpdate(GetPVPPlayerIndex(), status.hp);
        UpdateHP(status.hp);
    }

    /// <summary>
    /// Needs _profileImage, which InitUI creates only for the summoned friend.
    /// </summary>
    private void SetProfile(UserData userData)
    {
        if (userData == null)
            return;
        SetProfile(userData.data.pictureUrl, userData.data.openid);
        _profileImage.uiSprite.spriteName = userData.spriteName;
    }

    /// <summary>
    /// Loads the picture asynchronously into the profile texture, keyed by user id and character
    /// id.
    /// </summary>
    public void SetProfile(string profile_url, string userid) {
        SingletonMono<ImageCacheLoader>.Instance.LoadImage(profile_url, _profileImage.uiTexture, userid, this.characterId);
    }

    /// <summary>
    /// First counts elapsedTime_ down, then drains 30 points per second; a bonus of 90 starts
    /// draining after 3 seconds and reaches 0 three seconds later, where it is clamped.
    /// </summary>
    private void UpdateBonusScore()
    {
        if (bonusScore > 0.0f && elapsedTime_ <= 0.0f) {
            bonusScore -= 30.0f * Time.deltaTime;
            if (bonusScore <= 0.0f)
                bonusScore = 0.0f;
        } else {
            elapsedTime_ -= Time.deltaTime;
        }
    }
    
    /// <summary>
    /// Order per frame: bonus decay, hiding UI on death, auto-tag, dropping a dead target and the
    /// HUD level; everything after the LevelManager and control checks is skipped while control is
    /// disabled.
    /// </summary>
    private void Update() {
        UpdateBonusScore();
        GameMode mode = SharedData.GetGameMode();
        if (IsDead()) {
            if (null != _hpBar) {
                NGUITools.SetActive(_hpBar.uiSlider.gameObject, false);
            }
            if (null != _profileImage) {
                NGUITools.SetActive(_profileImage.uiTexture.gameObject, false);
                NGUITools.SetActive(_profileImage.uiSprite.gameObject, false);
            }
        }
        
        // AUTO 설정 중일 때 HP가 30% 미만이 되면 TAG!
        if (IsMyPlayer() && !SharedData.IsTutorial() && FriendManager.CheckTutorialCleared(TUTORIAL_STEP.TAG) && SharedData.GetAutoPlay()) {
            // For example hp 290 of 1000 gives 0.29, so CheckAndTag runs on every frame while this
            // own auto-played player stays under 30%.
            if ((float)status.hp / status.maxhp < 0.3f) {
                CheckAndTag();
            }
        }
        if (_targetObject != null) {
            // A target counts as gone when its root is inactive or its AI reports dead.
            if (!_targetObject.activeSelf || _targetObject.GetComponentInChildren<AI>().IsDead()) {
                OnTargetDead();
            }
        }

        if (mode != GameMode.PvP && IsMyPlayer()) {
            HUDManager.instance.UpdateLevel(characterId, status.level);
        }

        if (null == LevelManager.instance)
            return;

        if (!LevelManager.instance.isControlEnabled())
            return;
        
        if (mode != GameMode.Boss) {
            bool isPvP = (GameMode.PvP == mode);
            // Reads as (own player on auto-play) or any AI in PvP.
            if (IsMyPlayer() && SharedData.GetAutoPlay() || isPvP) {
                if (_targetObject == null) {
                    // First looks for a living target within the first skill's range, then widens
                    // to dashRange, where a dead body nearer than any living target yields null;
                    // in PvP both results are replaced by FindTargetForPvP.
                    _targetObject = FindClosestTargetForAutoPlay(_skillManager.skillList[0].range, false);
                }
                if (_targetObject == null) {
                    _targetObject = FindClosestTargetForAutoPlay(data.dashRange, true);
                }
                if (isPvP) {
                    _targetObject = FindTargetForPvP();
                }
                if (_targetObject != null) {
                    LevelUIManager.instance.SetMonsterTarget(_targetObject);
                    // Called every frame with a target; SetState ignores it while the targeted
                    // state is already enabled.
                    GotoTargetedState(_targetObject);
                }

                autoSkill();
            }
        }
    }

    /// <summary>
    /// Walks deck slots 1 then 0, skipping slots on tag cooldown, empty or dead. With compareRate
    /// left at 0 every living candidate passes, so slot 0 wins whenever it is eligible; slot 1 at
    /// 80% and slot 0 at 10% tags slot 0. With no candidate, a friend summon is tried.
    /// </summary>
    private void CheckAndTag()
    {
        // 뒤에서부터 검색하여 비교 조건을 to 쪽으로 통일하여 나중에 서버 체크쪽을 up 으로 전환시 쉽도록 조건 통일
        int bestIndex = -1;
        float compareRate = 0.0f;

        for (int i = 1; i >= 0; --i) {
            if (LevelManager.instance.isTagCooltime(i)) {
                continue;
            }
            AI ai = LevelManager.instance.GetDeckPlayerAI(i);
            if (ai == null) {
                continue;
            }
            if (ai.IsDead()) {
                continue;
            }
            if ((float)ai.status.hp / ai.status.maxhp >= compareRate)
                bestIndex = i;
        }

        if (bestIndex != -1) {
            LevelManager.instance.TagPlayer(bestIndex);
        }
        else if (LevelManager.instance.isFriendSummonAble) {
            CheckAndSummon();
        }
    }

    /// <summary>
    /// Summons only when a summon AI exists and no summon is already running.
    /// </summary>
    private void CheckAndSummon()
    {
        AI ai = LevelManager.instance.GetSummonAI();
        if (ai == null) {
            return;
        }
        
        if (LevelManager.instance.isSummoning())
            return;

        LevelManager.instance.SummonParty();
        AudioManager.PlaySFX("summon_friend");
    }

    /// <summary>
    /// For an own player holding the AUTOSKILL item, or any PvP AI, fires the first skill from
    /// index 1 upward that is active, usable and not blocked by a running active skill. Heal and
    /// cleanse skills are held back when not needed, and at most one skill is used per call.
    /// </summary>
    private void autoSkill()
    {
        if (_targetObject == null)
            return;

        GameMode mode = SharedData.GetGameMode();
        bool isPvP = (GameMode.PvP == mode);

        if (IsMyPlayer() && SharedData.CheckItemInfo(ONESHOT_ITEM_TYPE.AUTOSKILL) || isPvP) {
            AI targetAI = _targetObject.GetComponentInChildren<AI>();
            if (null != targetAI && !targetAI.IsBox()) {
                for (int idx = 1; idx < _skillManager.skillList.Length; idx++) {
                    if (_skillManager.IsActiveSkill(idx) && _skillManager.IsUseable(idx) &&
                        !_skillManager.IsUsingActiveSkill())
                        {
                            // Outside PvP team heals, a heal waits for this AI's own hp to be at
                            // or below half; at 600 of 1000 the ratio 0.6 skips it and the next
                            // index is tried.
                            if (_skillManager.isSkillHasBuff(idx, BuffType.Heal)) {
                                // PvP의 경우 힐 효과 범위 체크
                                if (isPvP && _skillManager.isSkillHasMaintainBuff(idx)) {
                                    // A PvP heal with a maintained buff fires only if a living
                                    // teammate is at or below 50% HP.
                                    AI[] aiList = GetPvPTeamAIList();
                                    bool isAvailHeal = false;
                                    foreach (AI ai in aiList) {
                                        if (!ai.IsDead() && ((float)ai.status.hp / ai.status.maxhp <= 0.5f)) {
                                            isAvailHeal = true;
                                            break;
                                        }
                                    }

                                    if (!isAvailHeal)
                                        continue;
                                }
                                else {
                                    if ((float)status.hp / status.maxhp > 0.5f)
                                        continue;
                                }
                            }
                            if (_skillManager.isSkillHasBuff(idx, BuffType.Cleanse)) {
                                BuffData2 buffData = _skillManager.GetBuffData(idx, BuffType.Cleanse);
                                // Only a cleanse with time 0 is gated, and it needs a debuff on
                                // the team for PvP maintained buffs or on this AI otherwise.
                                if (buffData.time == 0.0f) {
                                    // PvP의 경우 해제 효과 범위 체크
                                    bool hasDebuff = false;
                                    if (isPvP && _skillManager.isSkillHasMaintainBuff(idx)) {
                                        foreach (AI ai in GetPvPTeamAIList()) {
                                            if (ai._buffManager.HasDebuff()) {
                                                hasDebuff = true;
                                                break;
                                            }
                                        }
                                    }
                                    else {
                                        if (_buffManager.HasDebuff())
                                            hasDebuff = true;
                                    }

                                    if (!hasDebuff) {
                                        continue;
                                    }
                                }
                            }

                            UseSkill(idx);
                            break;
                        }
                }
            }
        }
    }

    // player의 state 변경
    private void SetState(State state)
    {
        if (null == state)
            return;
        
        if (state.enabled)
            return;

        // 죽었으면 상태 변경 불가
        if (dieState != null && dieState.enabled)
            return;

        if (idleState != null)
            idleState.enabled = (state == idleState);
        if (targetedState != null)
            targetedState.enabled = (state == targetedState);
        if (hitState != null)
            hitState.enabled = (state == hitState);
        if (dieState != null)
            dieState.enabled = (state == dieState);

        _curState = state;
    }

    // Idle 상태로 이동
    public void GotoIdleState()
    {
        // OnBattle runs before the state change so the Survivor speed-up timer restarts.
        OnBattle();
        SetState(idleState);
    }

    /// <summary>
    /// False when the state was never created; the same holds for the targeted and hit checks
    /// below.
    /// </summary>
    public bool IsIdleState()
    {
        if (idleState == null)
            return false;

        return idleState.enabled;
    }

    public bool IsTargetedState()
    {
        if (targetedState == null)
            return false;

        return targetedState.enabled;
    }

    public bool IsHitState()
    {
        if (null == hitState) {
            return false;
        }

        return hitState.enabled;
    }

    // Targeted 상태로 이동
    public void GotoTargetedState(GameObject targetObject)
    {
        if (null != targetObject) {
            AI targetAI = targetObject.GetComponentInChildren<AI>();
            if (targetAI == null) {
                return;
            }
            // A monster plays the caution effect only when it goes from having no target to having
            // one.
            if (_targetObject == null && !IsPlayer()) {
                _aniCtrl.SendEffectSignal("caution");
            }

            _targetObject = targetObject;

            // set multi-target
            SendMessageToParty("SetTargetObject", targetObject);
        }

        SetState(targetedState);
    }

    /// <summary>
    /// Players strike back at the hitter only when ConfigUI.autoCounterAttack is 0; monsters ignore
    /// the hitter and target the closest player.
    /// </summary>
    private void SetTargetOnHit(GameObject hitterObject)
    {
        if (IsPlayer()) {
            if (ConfigUI.autoCounterAttack == 0)
            {
                // 나를 때림다고!
                GotoTargetedState(hitterObject);
                
                if (IsMyPlayer()) {
                    LevelUIManager.instance.SetMonsterTarget(hitterObject);
                }
            }
        }
        else {
            // 근처에 있는 Player를 찾아서 Targeted상태로 이동
            GameObject targetObject = FindClosestTarget();
            GotoTargetedState(targetObject);
        }
    }

    /// <summary>
    /// Returns true when the hit must be dropped. The attacker is targeted first, so even a dodged
    /// hit starts a fight.
    /// </summary>
    private bool GotoHitStateWhenExistInvincibleOrDodge(GameObject hitterObject, HitData hitData, float dodgeRate)
    {
        if (null == _targetObject) {
            SetTargetOnHit(hitterObject);
        }

        bool dodgeResult = false;
        if (dodgeRate > 0) {
            // Range(1, 101) gives 1 to 100, so a rate of 0.25 compares against 25 and dodges 25%
            // of hits.
            dodgeResult = UnityEngine.Random.Range(1, 101) <= dodgeRate*100;
            if (dodgeResult) {
                AddDamageBufText("buff_text_dodge");
                return true;
            }
        }
        // 무적 버프가 있는 경우 Cancel 버프만 적용
        if (_buffManager.IsExistInvincible()) {
            if (hitData.buffData.type == BuffType.Cancel) {
                _buffManager.AddBuff(hitData.buffData, hitData);
            }
            if (hitData.buffData2.type == BuffType.Cancel) {
                _buffManager.AddBuff(hitData.buffData2, hitData);
            }
            return true;
        } 
        return false;
    }

    /// <summary>
    /// Applies one incoming hit: dodge or invincibility, damage and score, passives, reflection,
    /// buffs, then the death, hit or targeting reaction. Boxes skip all of this and lose 1 HP per
    /// hit.
    /// </summary>
    public void GotoHitState(GameObject hitterObject, HitData hitData)
    {
        OnBattle();
        {
            AI hitterAI = null;
            if (hitterObject != null) {
                hitterAI = hitterObject.GetComponentInChildren<AI>();
            }

            // The dodge chance adds the Dodge buff's param1 to the base status.dodge.
            float currentDodgeBuff = 0;

            if (_buffManager.IsExist(BuffType.Dodge)) {
                currentDodgeBuff = _buffManager.GetBuffData(BuffType.Dodge).param1;
            }
            currentDodgeBuff += status.dodge;

            if (_buffManager.IsExistInvincible() || currentDodgeBuff > 0) {
                if (GotoHitStateWhenExistInvincibleOrDodge(hitterObject, hitData, currentDodgeBuff)) {
                    return;
                }
            }

            GameMode mode = SharedData.GetGameMode();
            if (mode != GameMode.Boss || !IsBoss()) {
                ShowMobHPBar(true);
            }

            if (null != hitData.hitSound) {
                AudioManager.PlaySFX(_audioSource, hitData.hitSound);
            }

            int damage = 0;
            if (IsCharacter()) {
                if (hitterObject != null) {
                    if (hitterAI != null) {
                        // A hitter with no AI, such as the waterspout object, attacks with a
                        // default-constructed status.
                        damage = CharacterDataManager.GetDamage(hitterAI.status, status, hitData);
                    }
                    else {
                        CharacterStatus hitterVariableStats = new CharacterStatus();
                        damage = CharacterDataManager.GetDamage(hitterVariableStats, status, hitData);
                    }

                    // 약점 타입 체크
                    if (hitterAI != null && _weekTheme.theme == CharacterDataManager.GetCharacterTheme(hitterAI.characterId) && _weekTheme.additianalDamageRate > 0) {
                        // For example damage 100 with a rate of 0.5 becomes 150.
                        damage += (int)(damage * _weekTheme.additianalDamageRate);
                    }

                    // A boss in Boss mode never loses HP here; the damage becomes score instead,
                    // and nothing is recorded when the player is punished with ZeroProfit.
                    if (mode == GameMode.Boss && IsBoss()) {
                        if (!FriendManager.CheckPunished(Punish.ZeroProfit)) {
                            LevelManager.instance.AddScore(this, damage);
                            BattleLogManager.Damage(this, hitterAI, hitData.skillIndex, hitData.isCritical, 0, 0, damage);
                        }
                    }
                    else { 
                        if (FriendManager.IsTutorialPlaying(TUTORIAL_STEP.STAGE) && IsBoss() && hitData.skillIndex != 0)
                        {
                            // During the stage tutorial a boss takes six times the damage from
                            // skill hits, those with a skillIndex other than 0.
                            damage *= 6;
                        }
                    
                        int hp = status.hp - damage;
                        // Battle log codes: 1 means buffed, 2 debuffed, 0 neither; an attack buff
                        // is checked before attack or all-stat debuffs.
                        int atkBuffState = 0;
                        int defBuffState = 0;

                        if (null != hitterAI) {
                            if (hitterAI._buffManager.GetBuffData(BuffType.Buff_Atk) != null)
                                atkBuffState = 1;
                            else if (hitterAI._buffManager.GetBuffData(BuffType.Debuff_Atk) != null || hitterAI._buffManager.GetBuffData(BuffType.Debuff_All) != null)
                                atkBuffState = 2;
                        }
                    
                        if (_buffManager.GetBuffData(BuffType.Buff_Def) != null)
                            defBuffState = 1;
                        else if (_buffManager.GetBuffData(BuffType.Debuff_Def) != null || _buffManager.GetBuffData(BuffType.Debuff_All) != null)
                            defBuffState = 2;
                        
                        BattleLogManager.Damage(this, hitterAI, hitData.skillIndex, hitData.isCritical, atkBuffState, defBuffState, damage);
                        UpdateHP(hp);
                    }
                    
                    if (null != hitterAI) {
                        // 타겟으로 공격할 경우 발동 가능한 패시브 버프 스킬 리스트
                        hitterAI.StrikeTarget(damage, hitData.isCritical, this);
                    }
                    
                    // 맞으면 발동하는 패시브 버프 스킬 리스트
                    if (passiveTable.ContainsKey(PassiveCondition.Hit)) {
                        // Hit passives receive the attacker, which may be null when the hitter has
                        // no AI.
                        foreach (int index in passiveTable[PassiveCondition.Hit]) {
                            if (_skillManager.IsPassiveUseable(index)) {
                                _skillManager.UsePassiveSkill(index, hitterAI);
                            }
                        }
                    }

                    if (null != hitterAI && _buffManager.IsExist(BuffType.Reflection)) {
                        BuffData data = _buffManager.GetBuffData(BuffType.Reflection);
                        // Reflection returns damage times param1 to the attacker; 200 damage with
                        // param1 0.3 costs the attacker 60 HP, and it dies at 0 or below.
                        hitterAI.AddAbsoluteHp(Mathf.RoundToInt(-1 * damage * data.param1));
                        if (hitterAI.status.hp <= 0) {
                            hitterAI.GotoDie();
                        }
                    }

                    // Outside PvP the number shows only when this AI is a player, in red, or the
                    // hitter is the local player, in white. A critical adds a buff text and a
                    // leading newline that pushes the number down a line.
                    if (damage != 0 && null != _damageText) {
                        if (mode != GameMode.PvP) {
                            GameObject myPlayer = LevelManager.instance.GetMyPlayer();
                            if (IsPlayer() || myPlayer == hitterObject) {
                                Color color;
                                if (IsPlayer()) {
                                    color = Color.red;
                                }
                                else {
                                    color = Color.white;
                                }

                                string dmg = string.Empty;
                                if (hitData.isCritical) {
                                    AddDamageBufText("buff_text_critical");
                                    dmg = "\n";
                                }
                                dmg += damage.ToString();
                                AddDamageText(dmg, color, 0.2f);
                            }
                        }
                        else {
                            string dmg = string.Empty;
                            if (hitData.isCritical) {
                                AddDamageBufText("buff_text_critical");
                                dmg = "\n";
                            }
                            dmg += damage.ToString();
                            AddDamageText(dmg, Color.white, 0.2f);
                        }
                    }

                    // Wakes the rest of this monster's group against the same hitter.
                    SetGroupTarget(hitterObject);
                }

                bool reflection = false;
                
                if (!reflection) {
                    // Each buff slot is handled alike: self buffs are skipped, a debuff may be
                    // bounced back by Reflection, and otherwise it lands unless this AI is immune.
                    if (!BuffManager.IsSelf(hitData.buffData.type)) {
                        bool checkReflected = false;
                        if (_buffManager.IsExist(BuffType.Reflection) && BuffManager.IsDebuff(hitData.buffData.type))
                        {
                            BuffData reflectionData = _buffManager.GetBuffData(BuffType.Reflection);
                            // Range(0, 101) gives 0 to 100, so a param2 of 0.4 reflects when the
                            // roll is 40 or less.
                            int prob = UnityEngine.Random.Range(0, 101);
                            if (null != hitterAI && prob <= reflectionData.param2 * 100 && hitData.buffData.type != BuffType.None) {
                                AddDamageBufText("buff_text_reflect");
                                hitterAI._buffManager.AddBuff(hitData.buffData, hitData);
                                checkReflected = true;
                            }
                        }

                        if (!checkReflected && !isImmune(hitData.buffData.type)) {
                            // dot 타입일 경우 공격력 계산
                            if (BuffManager.IsDot(hitData.buffData.type)) {
                                // A damage-over-time buff scales with the attacker's atk; param1
                                // 20 with atk 350 gives 70 per tick, and any result under 1 is
                                // raised to 1.
                                hitData.buffData.param2 = hitData.buffData.param1 * hitterAI.status.atk / 100;
                                if (hitData.buffData.param2 < 1)
                                    hitData.buffData.param2 = 1;
                            }

                            _buffManager.AddBuff(hitData.buffData, hitData);
                        }
                    }
                    
                    // Same handling as the first slot, applied to the second buff.
                    if (!BuffManager.IsSelf(hitData.buffData2.type)) {
                        bool checkReflected = false;
                        if (_buffManager.IsExist(BuffType.Reflection) && BuffManager.IsDebuff(hitData.buffData2.type))
                        {
                            BuffData reflectionData = _buffManager.GetBuffData(BuffType.Reflection);
                            int prob = UnityEngine.Random.Range(0, 101);
                            if (null != hitterAI && prob <= reflectionData.param2 * 100 && hitData.buffData2.type != BuffType.None) {
                                AddDamageBufText("buff_text_reflect");
                                hitterAI._buffManager.AddBuff(hitData.buffData2, hitData);
                                checkReflected = true;
                            }
                        }

                        if (!checkReflected && !isImmune(hitData.buffData2.type)) {
                            // dot 타입일 경우 공격력 계산
                            if (BuffManager.IsDot(hitData.buffData2.type)) {
                                hitData.buffData2.param2 = hitData.buffData2.param1 * hitterAI.status.atk / 100;
                                if (hitData.buffData2.param2 < 1)
                                    hitData.buffData2.param2 = 1;
                            }

                            _buffManager.AddBuff(hitData.buffData2, hitData);
                        }
                    }
                }

                // 발사체 일 때는 별도로 타격 모션을 체크 하지 않는다.
                if (!hitData.projectile || (hitData.projData != null && hitData.projData.hitPrefab == null)) {
                    if (!hitData.isCritical) {
                        _aniCtrl.SendEffectSignal("hit");
                    }
                    else {
                        _aniCtrl.SendEffectSignal("hit_critical");
                    }
                }
                if (status.hp <= 0) {
                    if (hitterAI != null) {
                        // The killer, skill and damage are handed to the Die state only when that
                        // state is a Die component.
                        Die die = dieState as Die;
                        if (die != null) {
                            die.SetDieDamage(hitterAI, hitData.skillIndex, hitData.isCritical, damage);
                        }
                    }
                    SetState(dieState);
                }
                else {
                    // 공격자가 없어서 Targeted 상태는 아닌 경우에는 Player를 가져다가 강제로 타겟팅
                    if (null == _targetObject) {
                        // Only hits with a positive damage multiplier make an untargeted AI turn
                        // on its attacker.
                        if (hitData.damageMul > 0.0f) {
                            SetTargetOnHit(hitterObject);
                        }
                    }

                    // The hitter and hit data stay on this component for later reads.
                    _hitterObject = hitterObject;
                    _hitData = hitData;
                    if (null == hitState) {
                        _aniCtrl.Stop();
                        _aniCtrl.Play("hit01", false);
                    }
                    else {
                        // The hit state is not entered for HitType.None, while hit-ignore is
                        // active (always for players, only for basic attacks for monsters) or
                        // under SuperArmor.
                        if (hitData.hitType == HitType.None) {
                            return;
                        }
                        if (_skillManager.IsHitIgnore()) {
                            if (IsPlayer()) {
                                return;
                            }
                            else if (hitData.skillIndex == 0) {
                                return;
                            }
                        }
                        if (_buffManager.IsExist(BuffType.SuperArmor)) {
                            return;
                        }
                        // Disabling first lets SetState accept the hit state again, restarting it
                        // on every hit.
                        hitState.enabled = false;
                        SetState(hitState);
                    }
                }
            } else {
                // 박스는 맞을 때마다 hp가 1씩 줄어든다.
                UpdateHP(status.hp - 1);
                if (status.hp <= 0) {
                    SetState(dieState);
                }
                else {
                    if (!hitData.isCritical) {
                        _aniCtrl.SendEffectSignal("hit");
                    }
                    else {
                        _aniCtrl.SendEffectSignal("hit_critical");
                    }
                    if (null == hitState) {
                        _aniCtrl.Stop();
                        _aniCtrl.Play("hit01", false);
                    }
                    else {
                        hitState.enabled = false;
                        SetState(hitState);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Called on the attacker after each damaging hit; Strike passives fire on every hit and
    /// IsCritical passives only on criticals.
    /// </summary>
    public void StrikeTarget(int damage, bool isCritical, AI targetAI)
    {
        // 치명/일반 공격시 발동 가능한 패시브 버프 스킬 리스트
        if (passiveTable.ContainsKey(PassiveCondition.Strike)) {
            foreach (int index in passiveTable[PassiveCondition.Strike]) {
                if (_skillManager.IsPassiveUseable(index)) {
                    _skillManager.UsePassiveSkill(index, targetAI);
                }
            }
        }
        
        if (isCritical && passiveTable.ContainsKey(PassiveCondition.IsCritical)) {
            foreach (int index in passiveTable[PassiveCondition.IsCritical]) {
                if (_skillManager.IsPassiveUseable(index)) {
                    _skillManager.UsePassiveSkill(index, targetAI);
                }
            }
        }

        if (_buffManager.IsExist(BuffType.Vampire) && !IsDead())
        {
            BuffData data = _buffManager.GetBuffData(BuffType.Vampire);
            // The vampire heal is the damage times param1, rounded; 150 damage with 0.2 heals 30.
            AddAbsoluteHp(Mathf.RoundToInt(damage * data.param1));
        }
    }

    /// <summary>
    /// Changes HP by a percentage of max HP and returns the amount applied; returns 0 without
    /// change when dead.
    /// </summary>
    public int AddHP(float addRate, bool bParty = true)
    {
        if (IsDead()) {
            return 0;
        }
        ShowMobHPBar(true);
        
        int addHP = 0;
        if (addRate > 0) {
            if (!IsFullHP()) {
                // With maxhp 1000 and hp 900, a rate of 20 gives 200, capped to the 100 that is
                // missing.
                addHP = (int)(status.maxhp * addRate / 100);
                if (status.hp + addHP > status.maxhp) {
                    addHP = status.maxhp - status.hp;
                }

                GameMode mode = SharedData.GetGameMode();
                if (mode == GameMode.PvP || !IsPlayer() || IsPlayingPlayer()) {
                    AddDamageText(addHP.ToString(), Color.green, 0.2f);
                }
                UpdateHP(status.hp + addHP);
                _aniCtrl.SendEffectSignal("heal");
            }

            // Party members get the same rate with bParty false, so the heal spreads one level and
            // does not echo back.
            if (bParty) {
                for (int i = 0; i < linkedObjects.Length; i++) {
                    if (linkedObjects[i] == null)
                        continue;

                    AI linkedAI = linkedObjects[i].GetComponentInChildren<AI>();
                    if (linkedAI != null) {
                        linkedAI.AddHP(addRate, false);
                    }
                }
            }
        }
        else {
            // A negative rate is capped at the current hp; rate -10 on maxhp 1000 removes 100, or
            // everything if less remains.
            addHP = (int)(status.maxhp * addRate / 100);
            if (status.hp + addHP < 0) {
                addHP = -status.hp;
            }
            
            Color color;
            if (IsPlayer()) {
                color = Color.red;
            }
            else {
                color = Color.white;
            }
            AddDamageText(addHP.ToString(), color, 0.2f);
            UpdateHP(status.hp + addHP);
        }
        return addHP;
    }

    /// <summary>
    /// Changes HP by an absolute amount; heals are capped at max HP and shared with linked party
    /// members, and damage is capped at the current hp.
    /// </summary>
    public void AddAbsoluteHp(int _addHP, bool bParty = true)
    {
        int addHP = _addHP;
        if (IsDead()) {
            return;
        }

        if (null != _hpBar && !IsPlayer()) {
            NGUITools.SetActive(_hpBar.uiSlider.gameObject, true);
        }
        
        if (addHP > 0) {
            if (!IsFullHP()) {
                if (status.hp + addHP > status.maxhp) {
                    addHP = status.maxhp - status.hp;
                }

                UpdateHP(status.hp + addHP);
		
                if (SharedData.IsPvPMode() || !IsPlayer() || IsPlayingPlayer()) {
                    if (addHP != 0) {
                        AddDamageText(addHP.ToString(), Color.green, 0.2f);
                        _aniCtrl.SendEffectSignal("heal");
                    }
                }
            }

            if (bParty) {
                for (int i = 0; i < linkedObjects.Length; i++) {
                    if (linkedObjects[i] == null)
                        continue;

                    AI linkedAI = linkedObjects[i].GetComponentInChildren<AI>();
                    if (linkedAI != null) {
                        // Linked members receive the amount after capping; 50 healed at 980 of
                        // 1000 applies 20 here and passes 20 on.
                        linkedAI.AddAbsoluteHp(addHP, false);
                    }
                }
            }
        }
        else {
            if (status.hp + addHP < 0) {
                addHP = -status.hp;
            }

            GameMode mode = SharedData.GetGameMode();
            // In Boss mode, while the local player lives, the absolute damage dealt counts as
            // score.
            if (mode == GameMode.Boss && !LevelManager.instance.GetMyPlayerAI().IsDead()) {
                int bonus = Mathf.Abs(addHP);
                LevelManager.instance.AddScore(this, bonus);
                if (mode == GameMode.Boss)
                    BattleLogManager.BonusScore(bonus);
            }

            Color color;
            if (IsPlayer()) {
                color = Color.red;
            }
            else {
                color = Color.white;
            }
            if (addHP != 0) {
                AddDamageText(addHP.ToString(), color, 0.2f);
            }

            // In Boss mode the method returns before UpdateHP, so HP is never lowered through this
            // path there.
            if (mode == GameMode.Boss && IsBoss() || mode == GameMode.Boss)
                return;

            UpdateHP(status.hp + addHP);
        }
    }

    private void UpdateHPWarning()
    {
        if (!IsMyPlayer()) {
            return;
        }

        // Integer arithmetic: maxhp 1000 gives a threshold of 300, so hp 299 warns and hp 300 does
        // not.
        bool warning = status.hp < status.maxhp*3/10;
        if (null != _hpBar)
            _hpBar.ShowWarning(warning);
        
        LevelUIManager.instance.ShowWarning(warning);
    }

    public bool IsHPWarning(int percent)
    {
        // The argument counts tenths of max HP despite its name; 3 checks for below 30%.
        return status.hp < status.maxhp*percent/10;
    }

    public bool IsFullHP()
    {
        return (status.hp >= status.maxhp);
    }
    
    /// <summary>
    /// Outside PvP, every idle monster in the same mob group switches to the targeted state against
    /// the hitter.
    /// </summary>
    private void SetGroupTarget(GameObject hitterObject)
    {
        GameMode mode = SharedData.GetGameMode();
        if (mode == GameMode.PvP) 
            return;

        if (IsMob()) {
            AI[] linkedAIList = LevelRoundData.instance.GetMobGroupAIList(data.mobGroup);
            foreach (AI ai in linkedAIList) {
                if (ai.IsIdleState()) {
                    ai.GotoTargetedState(hitterObject);
                }
            }
        }
    }

    /// <summary>
    /// Contains no yield return, so StartCoroutine runs it to the end at once. A single-target hit
    /// falls back to the current target when the given one is inactive; an area hit strikes every
    /// living opponent within range.
    /// </summary>
    IEnumerator HitRoutine(HitData hitData, GameObject targetObject)
    {
        if (hitData == null) {
            yield break;
        }
        if (null == targetObject) {
            yield break;
        }

        OnBattle();

        GameObject hitterObject = GetRootGameObject();
        if (null == hitterObject) {
            yield break;
        }
        
        if (hitData.multiTargetRange <= 0 || hitData.multiTargetType == MultiTargetType.None)
        {
            // target hit only
            AI targetAI = null;
            if (null != targetObject && targetObject.activeSelf) {
                targetAI = targetObject.GetComponentInChildren<AI>();
            }
            else if (_targetObject != null) {
                targetAI = _targetObject.GetComponentInChildren<AI>();
            }
            if (targetAI != null && !targetAI.IsDead()) {
                targetAI.GotoHitState(hitterObject, hitData);
            }
            yield break;
        }

        GameMode mode = SharedData.GetGameMode();
        AI[] aiList;

        // 캐릭터가 Monster 스크립트가 붙은 객체든 Player 스크립트가 붙은 객체든 상관이 없다.
        if (GameMode.PvP != mode) {
            // Players hit monsters and monsters hit players; in PvP the Player-tagged side hits
            // the enemy list and the other side the PvP list.
            if (IsPlayer()) {
                aiList = LevelManager.instance.GetMonsterAIList();
            }
            else {
                aiList = LevelManager.instance.GetPlayerAIList();
            }
        }
        else {
            if (IsPvPPlayer()) {
                aiList = LevelManager.instance.GetEnemyAIList();
            }
            else {
                aiList = LevelManager.instance.GetPvPAIList();
            }
        }
        Vector3 pos;
        
        // 발사체인 경우
        // - 타겟을 기준으로 히트판정
        // - 스킬 타입이 타겟 기준 광역지정 타입인 경우
        //    - 타겟을 기준으로 히트판정
        // - 스킬 타입이 자신을 기준의 광역 지정 타입인 경우
        //    - 자신의 위치를 기준으로 히트판정
        if (!hitData.projectile) {
            // 타겟을 기준으로 계산 되는 경우
            if (MultiTargetType.Target == hitData.multiTargetType) {
                // 타겟을 기준으로
                pos = targetObject.transform.position;
            }
            else {
                // 자신을 기준으로
                pos = GetPosition();
            }
        }
        else {
            // 타겟을 기준으로
            pos = targetObject.transform.position;
        }

        foreach (AI ai in aiList) {
            if (!ai.IsDead()) {
                Vector3 diff = pos - ai.GetPosition();
                float multiTargetRange = hitData.multiTargetRange;
                NavMeshAgent agent = ai.GetRootGameObject().GetComponent<NavMeshAgent>();
                if (null != agent) {
                    multiTargetRange += agent.radius;
                }
                // The range is padded by each victim's agent radius; range 2 and radius 0.5 accept
                // a squared distance up to 6.25.
                if (diff.sqrMagnitude <= multiTargetRange*multiTargetRange) {
                    ai.GotoHitState(GetRootGameObject(), hitData);
                }
            }
        }
    }

    public void SendHitMessage(HitData hitData, GameObject targetObject)
    {
        bool missed = false;
        if (_buffManager.IsExist(BuffType.Blind)) {
            // Blind makes the attacker miss with chance param1; 0.3 misses when the 1 to 100 roll
            // is 30 or less, and the miss is logged with code 3 and zero damage.
            missed = UnityEngine.Random.Range(1, 101) <= _buffManager.GetBuffData(BuffType.Blind).param1 * 100;
        }

        if (missed) {
            AddDamageBufText("buff_text_missed");
            BattleLogManager.Damage(this, hitData.ai, hitData.skillIndex, hitData.isCritical, 3, 0, 0);
            return;
        }

        StartCoroutine(HitRoutine(hitData, targetObject));
    }

    public bool CheckTargetDistance(float distance)
    {
        // Infinite range needs no target and always passes.
        if (distance == float.PositiveInfinity) {
            return true;
        }
        if (null == _targetObject) {
            return false;
        }
        
        NavMeshAgent agent = _targetObject.GetComponent<NavMeshAgent>();
        if (null != agent) {
            distance += agent.radius;
        }

        // Measured from transform.parent rather than the cached root, with the range padded by the
        // target's agent radius.
        return (transform.parent.position-_targetObject.transform.position).sqrMagnitude <= distance*distance;
    }

    public GameObject GetRootGameObject()
    {
        // The first parent found is cached and returned from then on.
        if (null != cachedParentTransform) {
            return cachedParentTransform.gameObject;
        }

        cachedParentTransform = transform.parent;
        return cachedParentTransform.gameObject;
    }

    public Vector3 GetPosition()
    {
        // Tries the cached root, then the live parent, and falls back to the origin.
        Transform parent = cachedParentTransform;

        if (parent != null) {
            return parent.position;
        }
        
        Transform tf = transform;
        if (tf != null && tf.parent != null) {
            return tf.parent.position;
        }

        return Vector3.zero;
    }

    public bool IsDead()
    {
        if (status == null) {
            return false;
        }
        return status.hp <= 0;
    }

    public void GotoSkillUsableState()
    {
        // Moves out of the hit state into the targeted state; SetState still refuses while dead.
        if (!IsTargetedState() && !IsIdleState()) {
            SetState(targetedState);
        }
    }

    public bool IsPlayer()
    {
        // Enemy-tagged PvP opponents count as players too, so IsMob is false for them.
        return GetRootGameObject().CompareTag("Player") || GetRootGameObject().CompareTag("Enemy");
    }
    
    public bool IsPvPPlayer()
    {
        GameMode mode = SharedData.GetGameMode();
        return mode == GameMode.PvP && GetRootGameObject().CompareTag("Player");
    }
    
    public bool IsEnemy() {
        GameMode mode = SharedData.GetGameMode();
        return mode == GameMode.PvP && GetRootGameObject().CompareTag("Enemy");
    }
    
    public bool IsMyPlayer()
    {
        // Because IsPlayer includes Enemy-tagged roots, PvP enemies with a partyIndex other than 2
        // also pass this check.
        return (IsPlayer() && partyIndex != 2);
    }

    public bool IsPlayingPlayer() {
        return IsMyPlayer() && partyIndex == LevelManager.instance.playingIndex;
    }

    public bool IsSummonPlayer()
    {
        GameMode mode = SharedData.GetGameMode();
        // A summoned friend exists only in Stage and Hell modes.
        return (mode == GameMode.Stage || mode == GameMode.Hell) && IsPlayer() && partyIndex == 2;
    }
    
    public bool IsCharacter()
    {
        return !CharacterDataManager.IsBox(characterId);
    }

    public bool IsBox() {
        return CharacterDataManager.IsBox(characterId);
    }

    public bool IsMob()
    {
        return IsCharacter() && !IsPlayer();
    }

    public bool IsBoss()
    {
        // A boss is a monster whose data has a non-zero bossType; GetBossType below returns 0 for
        // anything that is not a monster.
        return IsMob() && data.bossType != 0;
    }
    
    public int GetBossType()
    {
        if (!IsMob()) {
            return 0;
        }
        return data.bossType;
    }

    public bool IsRecalledByBoss()
    {
        GameMode mode = SharedData.GetGameMode();
        // True for ordinary monsters in Boss mode.
        if (mode == GameMode.Boss && IsMob() && !IsBoss()) {
            return true;
        }
        return false;
    }
    
    public void SendMessageToParty(string methodName, object param)
    {
        for (int i = 0; i < linkedObjects.Length; i++) {
            if (null == linkedObjects[i]) {
                continue;
            }
            AI linkedAI = linkedObjects[i].GetComponentInChildren<AI>();
            if (null != linkedAI && null != linkedAI._curState) {
                // DontRequireReceiver keeps states without the method silent; linked AIs with no
                // current state are skipped.
                linkedAI._curState.SendMessage(methodName, param, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    /// <summary>
    /// Single path for every HP write. During the stage tutorial the own player's hp is floored at
    /// 30% of max, so with maxhp 1000 it never drops below 300; then hp is clamped at 0 and logged
    /// only when it changes.
    /// </summary>
    private void UpdateHP(int newHp) {
        if (FriendManager.IsTutorialPlaying(TUTORIAL_STEP.STAGE) && IsMyPlayer()) {
            newHp = Mathf.Max(newHp, status.maxhp*3/10);
        }
      
        // hp 가 int 형이기 때문에 hp 설정이 작은 스텝부터 차례대로 이루어진다.
        newHp = Mathf.Max(0, newHp);
        if (status.hp != newHp) {
            BattleLogManager.HPUpdate(GetPVPPlayerIndex(), newHp);
        }

        status.hp = newHp;
        
        // Set hp bar
        if (null != _hpBar) {
            // One slider step per hit point keeps the bar in whole-HP steps.
            _hpBar.uiSlider.numberOfSteps = status.maxhp;
            _hpBar.uiSlider.sliderValue = (float)status.hp/status.maxhp;
        }
        
        GameMode mode = SharedData.GetGameMode();
        // In PvP both sides update their HUD slot by partyIndex; elsewhere only the controlled
        // player updates the HUD, shared HP and warning.
        if (mode == GameMode.PvP) {
            if (IsEnemy()) {
                HUDManager.instance.UpdateEnemyHP(partyIndex, status.hp, status.maxhp);
            }
            else {
                HUDManager.instance.UpdatePvPHP(partyIndex, status.hp, status.maxhp);
            }
        }
        else if (IsPlayingPlayer()) {
            HUDManager.instance.UpdateHP(status.hp, status.maxhp);
            SharedData.UpdatePlayerHP(status.hp);
            UpdateHPWarning();
        }
    }
    
    private void OnTargetDead()
    {
        _targetObject = null;
    }

    /// <summary>
    /// Returns true only when the skill manager was told to use the skill. Dead, immobile, unusable
    /// or already running skills are refused.
    /// </summary>
    public virtual bool UseSkill(int skillIndex)
    {
        if (IsDead()) {
            return false;
        }
        if (!IsMovable()) {
            return false;
        }
        if (!_skillManager.IsUseable(skillIndex)) {
            return false;
        }
        if (_skillManager.GetUsingSkillIndex() == skillIndex) {
            return false;
        }
        
        float distance = _skillManager.GetSkillRange(skillIndex);
        // A finite range needs a target: the nearest one is picked if none is set, and when it is
        // out of range the current state receives OnUseSkill instead.
        if (distance < float.PositiveInfinity) { // 타겟을 향해서 날라 갈 때
            // Targeted 상태인지 체크 하기 위해 (타겟 찾아주기) ...
            if (null == _targetObject) {
                _targetObject = FindClosestTarget();
                LevelUIManager.instance.SetMonsterTarget(_targetObject);
            }
            GotoTargetedState(_targetObject);
            
            if (CheckTargetDistance(distance)) {
                _skillManager.UseSkill(skillIndex);
                return true;
            }
            else {
                _curState.SendMessage("OnUseSkill", skillIndex, SendMessageOptions.DontRequireReceiver);
            }

            return false;
        }
        else {
            _skillManager.UseSkill(skillIndex);
            return true;
        }
    }

    /// <summary>
    /// Nearest living non-box opponent by squared distance; sight 0 means unlimited. Once the
    /// current pick is the local player's object, the next candidate replaces it whatever its
    /// distance.
    /// </summary>
    public GameObject FindClosestTarget(float sight = 0)
    {
        AI[] findableList;
        if (IsPlayer()) {
            findableList = LevelManager.instance.GetMonsterAIList();
        }
        else {
            findableList = LevelManager.instance.GetPlayerAIList();
        }

        if (findableList == null) {
            return null;
        }

        float refValue = float.PositiveInfinity;
        if (sight != 0) {
            refValue = sight*sight;
        }
        GameObject refObject = null;
        foreach (AI ai in findableList) {
            if (ai.IsDead() || !ai.IsCharacter()) {
                continue;
            }
            float distance = (GetPosition()-ai.GetPosition()).sqrMagnitude;
            if (refObject == LevelManager.instance.GetMyPlayer() || distance < refValue) {
                refObject = ai.GetRootGameObject();
                refValue = distance;
            }
        }

        return refObject;
    }

    /// <summary>
    /// With isDead false, dead opponents are skipped and boxes are allowed. With isDead true they
    /// are measured too, and a dead one nearer than every living one leaves the result null.
    /// </summary>
    public GameObject FindClosestTargetForAutoPlay(float sight = 0, bool isDead = true)
    {
        AI[] findableList;
        if (IsPlayer()) {
            findableList = LevelManager.instance.GetMonsterAIList();
        }
        else {
            findableList = LevelManager.instance.GetPlayerAIList();
        }

        if (findableList == null)
            return null;

        float refValue = float.PositiveInfinity;
        if (sight != 0) {
            refValue = sight*sight;
        }
        GameObject refObject = null;
        foreach (AI ai in findableList) {
            if (!isDead && ai.IsDead())
                continue;

            float distance = (GetPosition()-ai.GetPosition()).sqrMagnitude;
            if (refObject == LevelManager.instance.GetMyPlayer() || distance < refValue) {
                if (isDead && ai.IsDead()) {
                    refObject = null;
                }
                else {
                    refObject = ai.GetRootGameObject();
                }                           
                refValue = distance;
            }
        }

        return refObject;
    }

    /// <summary>
    /// Picks the opponent that best fits the current targeting rule, or null for an AI outside PvP.
    /// </summary>
    public GameObject FindTargetForPvP()
    {
        AI[] findableList;
        if (IsPvPPlayer()) {
            findableList = LevelManager.instance.GetEnemyAIList();
        }
        else if (IsEnemy()) {
            findableList = LevelManager.instance.GetPvPAIList();
        }
        else {
            return null;
        }

        GameObject refObject = null;
        
        // The first call copies the static rule and starts ResetTargetingType; since the rule is
        // then no longer Default, the coroutine starts only once.
        if (targetingType == TargetingType.Default) {
            targetingType = staticTargetingType;
            StartCoroutine("ResetTargetingType");
        }
        
        float refValue = 0;
        SetTargetRefValue(out refValue);
        
        foreach (AI ai in findableList) {
            if (ai.IsDead()) {
                continue;
            }
            // Each call that improves the reference value replaces the pick, so the last improving
            // living candidate wins.
            if (CheckTargetCondition(ai, ref refValue)) {
                refObject = ai.GetRootGameObject();
            }
        }
        return refObject;
    }

    /// <summary>
    /// While alive, every 5 to 10 seconds switches to the static or the dynamic rule with equal
    /// chance; the int Range(0, 2) returns 0 or 1.
    /// </summary>
    private IEnumerator ResetTargetingType()
    {
        while (!IsDead()) {
            float retargetTime = UnityEngine.Random.Range(5.0f, 10.0f);
            yield return new WaitForSeconds(retargetTime);
            int random = UnityEngine.Random.Range(0, 2);
            if (random == 0) {
                targetingType = staticTargetingType;
            }
            else {
                targetingType = dynamicTargetingType;
            }
        }
    }

    /// <summary>
    /// Returns true and stores the value when the candidate beats the reference; comparisons are
    /// strict, so ties keep the earlier candidate.
    /// </summary>
    public bool CheckTargetCondition(AI _ai, ref float _ref)
    {
        if (targetingType == TargetingType.Default)
            return false;
        
        float value;
        // 가장 가까운 목표
        if (targetingType == TargetingType.Closest) {
            value = (GetPosition()-_ai.GetPosition()).sqrMagnitude;
            if (value < _ref) {
                _ref = value;
                return true;
            }
        }
        // 가장 높은 공격력 목표
        if (targetingType == TargetingType.HighAtk) {
            value = (float)_ai.status.atk;
            if (value > _ref) {
                _ref = value;
                return true;
            }
        }
        // 가장 높은 방어력 목표
        if (targetingType == TargetingType.HighDef) {
            value = (float)_ai.status.def;
            if (value > _ref) {
                _ref = value;
                return true;
            }
        }
        // 가장 높은 HP 목표
        if (targetingType == TargetingType.HighHP) {
            value = (float)_ai.status.hp;
            if (value > _ref) {
                _ref = value;
                return true;
            }
        }
        // 가장 높은 HP 비율 목표
        if (targetingType == TargetingType.HighHPRate) {
            value = (float)_ai.status.hp / (float)_ai.status.maxhp;
            if (value > _ref) {
                _ref = value;
                return true;
            }
        }
        // 가장 높은 최대 HP 목표
        if (targetingType == TargetingType.HighMaxHP) {
            value = (float)_ai.status.maxhp;
            if (value > _ref) {
                _ref = value;
                return true;
            }
        }
        // 가장 낮은 공격력 목표
        if (targetingType == TargetingType.LowAtk) {
            value = (float)_ai.status.atk;
            if (value < _ref) {
                _ref = value;
                return true;
            }
        }
        // 가장 낮은 방어력 목표
        else if (targetingType == TargetingType.LowDef) {
            value = (float)_ai.status.def;
            if (value < _ref) {
                _ref = value;
                return true;
            }
        }
        // 가장 낮은 HP 목표
        else if (targetingType == TargetingType.LowHP) {
            value = (float)_ai.status.hp;
            if (value < _ref) {
                _ref = value;
                return true;
            }
        }
        // 가장 낮은 HP 비율 목표
        else if (targetingType == TargetingType.LowHPRate) {
            value = (float)_ai.status.hp / (float)_ai.status.maxhp;
            if (value < _ref) {
                _ref = value;
                return true;
            }
        }
        // 가장 낮은 최대 HP 목표
        else if (targetingType == TargetingType.LowMaxHP) {
            value = (float)_ai.status.maxhp;
            if (value < _ref) {
                _ref = value;
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Closest and Low rules start from positive infinity and High rules from 0; under HighAtk,
    /// opponents that all have atk 0 never beat 0, so nothing is picked.
    /// </summary>
    public void SetTargetRefValue(out float _ref)
    {
        switch(targetingType) {
        case TargetingType.Closest:
        case TargetingType.LowHPRate:
        case TargetingType.LowHP:
        case TargetingType.LowMaxHP:
        case TargetingType.LowAtk:
        case TargetingType.LowDef:
            _ref = float.PositiveInfinity;
            break;
        default:
            _ref = 0;
            break;
        }
    }

    public void SetTargetingType()
    {
        // Seeding first makes the picks repeat for the same randomSeed.
        UnityEngine.Random.seed = randomSeed;
        // Each strategy picks one of two static rules; a strategy not listed keeps the previous
        // static rule.
        if (strategyType == StrategyType.Default) {            
            if (UnityEngine.Random.Range(0, 2) == 0) {
                staticTargetingType = TargetingType.HighDef;
            }
            else {
                staticTargetingType = TargetingType.HighMaxHP;
            }
        }
        else if (strategyType == StrategyType.Defense) {
            if (UnityEngine.Random.Range(0, 2) == 0) {
                staticTargetingType = TargetingType.HighAtk;
            }
            else {
                staticTargetingType = TargetingType.LowMaxHP;
            }
        }
        else if (strategyType == StrategyType.Support) {
            if (UnityEngine.Random.Range(0, 2) == 0) {
                staticTargetingType = TargetingType.LowAtk;
            }
            else {
                staticTargetingType = TargetingType.LowDef;
            }
        }
       
        // The int overload excludes 6, so the dynamic rule is one of enum values 1 to 5.
        dynamicTargetingType = (TargetingType)UnityEngine.Random.Range(1, 6);
    }

    /// <summary>
    /// Blocked when dead or under Stun, Freeze, Snare, Fright, Web or Holic.
    /// </summary>
    public bool IsMovable()
    {
        if (IsDead() == true) {
            return false;
        }
        if (_buffManager.IsExist(BuffType.Stun) == true) {
            return false;
        }
        if (_buffManager.IsExist(BuffType.Freeze) == true) {
            return false;
        }
        if (_buffManager.IsExist(BuffType.Snare) == true) {
            return false;
        }
        if (_buffManager.IsExist(BuffType.Fright) == true) {
            return false;
        }
        if (_buffManager.IsExist(BuffType.Web) == true) {
            return false;
        }
        if (_buffManager.IsExist(BuffType.Holic) == true) {
            return false;
        }
        return true;
    }
    
    /// <summary>
    /// Uses data.height when positive, else the agent height, else 0; ResetUI places UI relative to
    /// it.
    /// </summary>
    public float GetHeight()
    {
        if (data.height > 0) {
            return data.height;
        }
        NavMeshAgent navMesh = GetRootGameObject().GetComponent<NavMeshAgent>();
        if (null != navMesh) {
            return navMesh.height;
        }
        return 0;
    }
    
    /// <summary>
    /// The die state is switched off; monsters and boxes are handed to LevelRoundData, everything
    /// else just has its root deactivated.
    /// </summary>
    public void DestroyCharacter()
    {
        if (null != dieState) {
            dieState.enabled = false;
        }
        
        if (IsMob() || IsBox()) {
            LevelRoundData.instance.DestroyMob(this);
        }
        else {
            GetRootGameObject().SetActive(false);
        }
    }

    // 몬스터 점수 계산
    public void AddScore()
    {
        // Coins are granted in every mode first; Hell and event stages stop there, Stage adds exp,
        // and the other modes add table score plus the rounded bonus.
        if (_isNoReward || FriendManager.CheckPunished(Punish.ZeroProfit))
            return;

        AddCoin(GetCoin());
        GameMode mode = SharedData.GetGameMode();
        if (mode == GameMode.Hell) {
            return;
        }
        
        if (SharedData.IsEventStage())
            return;

        if (mode == GameMode.Stage) {
            SharedData.AddExp(GetExp());
        }
        else
        {
            int score = GetScore();
            // Score 100 with bonus 37.6 gives 100 and 38; under DoubleScore on the local player
            // both double, showing 276.
            int mscore = Mathf.RoundToInt(bonusScore);

            if (LevelManager.instance.GetMyPlayerAI()._buffManager.IsExist(BuffType.DoubleScore)) {
                score *= 2;
                mscore *= 2;
            }
            
            if (null != _scoreText) {
                _scoreText.hudText.Add(score+mscore, Color.white, 0.4f);
            }

            if (mscore > 0) {
                BattleLogManager.BonusScore(mscore);
            }

            LevelScoreData.instance.AddBaseScore(score + mscore);
        }
    }

    public void AddCoin (int addCoin) {
        ShowCoinText (addCoin);
        LevelScoreData.instance.AddCoin(addCoin);
    }

    public void ShowCoinText(int addCoin) {
        if (null != _coinText) {
            // Shown with a G+ prefix, so 15 appears as G+15.
            _coinText.hudText.Add("G+" + addCoin, Color.white, 0.4f);
        }
    }
    
    private int GetScore()
    {
        int score = CharacterDataManager.GetCharacterScore(characterId, round_);
        return score;
    }

    private int GetCoin()
    {
        return CharacterDataManager.GetCoin(characterId, data.bossType, round_);
    }

    private int GetExp()
    {
        // Exp is only granted for a dead character; otherwise it is 0.
        if (!IsDead()) {
            return 0;
        }

        int exp = CharacterDataManager.GetExp(data.level, GetBossType());
        return exp;
    }

    /// <summary>
    /// Forces hp to 0 and enters the die state; bNoReward suppresses the rewards in AddScore.
    /// </summary>
    public void GotoDie(bool bNoReward = false)
    {
        status.hp = 0;
        _isNoReward = bNoReward;
        SetState(dieState);
    }

    /// <summary>
    /// Builds a hit that deals no damage (damageMul 0) but knocks back with force 100 and stuns for
    /// 2 seconds. The waterspout object is passed as the hitter, so the damage code falls back to a
    /// default status when it carries no AI.
    /// </summary>
    public void HitWaterSpout(Waterspout _waterspout)
    {
        float multiTargetRange = 3f;
        float force = 100f;
        HitData hitData = new HitData();
        hitData.buffData = new BuffData();
        hitData.buffData2 = new BuffData();
        hitData.buffData.type = BuffType.Stun;
        hitData.buffData.time = 2.0f;
        hitData.damageMul = 0;
        hitData.hitType = HitType.KnockBack;
        hitData.hitSound = null;
        hitData.isCritical = false;
        hitData.projectile = false;
        hitData.skillIndex = 0;
        hitData.force = force;
        hitData.multiTargetType = MultiTargetType.Player;
        hitData.multiTargetRange = multiTargetRange;
        hitData.ai = this;

        GotoHitState(_waterspout.gameObject, hitData);
    }

    public void HitMeteor()
    {
        // Damage is MeteorDamage times the round's rate over 100, rounded; 500 at rate 40 removes
        // 200. In Boss mode AddAbsoluteHp lowers no HP.
        AddAbsoluteHp(Mathf.RoundToInt((float)(-1 * LevelBase.instance.MeteorDamage * LevelRoundData.instance.GetMeteorDamageRate() / 100d)));
        if (status.hp <= 0) {
            SetState(dieState);
        } else {
            _aniCtrl.SendEffectSignal("hit");
            if (null == hitState) {
                _aniCtrl.Stop();
                _aniCtrl.Play("hit01", false);
            } else {
                // Unlike GotoHitState, hit-ignore here protects only players.
                if (_skillManager.IsHitIgnore() && IsPlayer()) {
                    return;
                }
                if (_buffManager.IsExist(BuffType.SuperArmor)) {
                    return;
                }
                hitState.enabled = false;
                SetState(hitState);
            }
        }
    }

    /// <summary>
    /// Hits every living monster within 2.5 units of this AI, without the agent radius padding
    /// HitRoutine uses; null list entries are skipped.
    /// </summary>
    public void ExplodeHumanBomb() {
        float multiTargetRange = 2.5f;
        HitData hitData = new HitData();
        hitData.buffData = new BuffData();
        hitData.buffData2 = new BuffData();
        hitData.damageMul = -1000f;
        hitData.hitType = HitType.Weak;
        hitData.hitSound = null;
        hitData.isCritical = false;
        hitData.projectile = false;
        hitData.skillIndex = -1;
        hitData.force = 0;
        hitData.multiTargetType = MultiTargetType.Player;
        hitData.multiTargetRange = multiTargetRange;
        hitData.ai = this;
        
        _aniCtrl.SendEffectSignal("humanBomb");

        AI[] aiList = LevelManager.instance.GetMonsterAIList();
        if (aiList == null)
            return;
        
        Vector3 pos = GetPosition();
        foreach (AI ai in aiList) {
            if (null == ai) {
                continue;
            }
            if (!ai.IsDead()) {
                Vector3 diff = pos - ai.GetPosition();
                if (diff.sqrMagnitude <= multiTargetRange * multiTargetRange) {
                    ai.GotoHitState(GetRootGameObject(), hitData);
                }
            }
        }
    }

    /// <summary>
    /// While the power-up rate is 0 or below, the extra speed is cleared and in Survivor the
    /// speed-up timer restarts, stopped first so only one copy runs.
    /// </summary>
    public void OnBattle() {
        // KOV-1067 전투가 시작 되고 나서 파워 게이지가 활성화 됐다면 speed up 해준다.
        if (LevelManager.instance.GetPowerUpRate() <= 0) {
            data.addSpeed = 0;

            GameMode mode = SharedData.GetGameMode();
            if (mode == GameMode.Survivor) {
                StopCoroutine("LastBattleTimerRoutine");
                StartCoroutine("LastBattleTimerRoutine");
            }
        }
    }

    /// <summary>
    /// Raises addSpeed by AddSpeed each interval until dash plus extra reaches MaxSpeed; with dash
    /// 5, max 8 and step 1 it goes 1, 2, 3 and stops.
    /// </summary>
    IEnumerator LastBattleTimerRoutine()
    {
        while(true) {
            if (data.addSpeed + data.dashSpeed >= LevelBase.instance.MaxSpeed)
                break;
            
            yield return new WaitForSeconds(LevelBase.instance.AddSpeedInterval);
            data.addSpeed += LevelBase.instance.AddSpeed;
            if (data.addSpeed + data.dashSpeed > LevelBase.instance.MaxSpeed) {
                data.addSpeed = LevelBase.instance.MaxSpeed - data.dashSpeed;
            }
        }
    }

    /// <summary>
    /// True for a player on auto-play with no target in Stage, Hell or Survivor modes; false for
    /// everyone else.
    /// </summary>
    public bool isGotoNextAutoPoint() {
        switch(SharedData.GetGameMode()) {
        case GameMode.Stage:
        case GameMode.Hell:
            return IsPlayer() ? (SharedData.GetAutoPlay() && _targetObject == null) : false;
        default:
            return SharedData.IsSurvivor() ? (IsPlayer() ? (SharedData.GetAutoPlay() && _targetObject == null) : false) : false;
        }
    }

    public void StopNavMeshAgent() {
        if (null == _navAgent) {
            return;
        }

        // Nothing is done while the agent's object or this object is inactive.
        if (!_navAgent.transform.gameObject.activeSelf || !gameObject.activeSelf) {
            return;
        }

        if (null != _navAgent && _navAgent.enabled) {
            _navAgent.Stop();
            _navAgent.ResetPath();
            // After stopping, the agent is moved by the gap between the root and its own next
            // position so both agree.
            Vector3 diff = GetPosition() - _navAgent.nextPosition;
            if (!diff.Equals(Vector3.zero))
                _navAgent.Move(diff);
        }
    }

    public void GotoFright() {
        if (IsDead()) {
            return;
        }

        if (!_aniCtrl.IsPlaying("walk")) {
            _aniCtrl.Play("walk", false);
        }
        // Walks toward a point walkSpeed units away in a random horizontal direction, at walkSpeed
        // times move_speed.
        _navAgent.SetDestination(
            (GetRootGameObject().transform.position + (Quaternion.Euler(0f, UnityEngine.Random.Range(0f, 360f), 0f)*(Vector3.right*data.walkSpeed)))
            );
        _navAgent.speed = data.walkSpeed * status.move_speed;
    }

    /// <summary>
    /// Reapplies the speed that matches the running animation, dash or walk; other animations leave
    /// the speed unchanged.
    /// </summary>
    public void ResetSpeed() {
        if (_aniCtrl.IsPlaying("dash")) {
            _navAgent.speed = data.dashSpeed * status.move_speed;
        }
        else if (_aniCtrl.IsPlaying("walk")) {
            _navAgent.speed = data.walkSpeed * status.move_speed;
        }
    }

    /// <summary>
    /// Returns this AI's own side in PvP and null in other modes; callers in autoSkill only use it
    /// in PvP.
    /// </summary>
    public AI[] GetPvPTeamAIList() {
        GameMode mode = SharedData.GetGameMode();
        if (mode != GameMode.PvP)
            return null;

        if (IsEnemy())
            return LevelManager.instance.GetEnemyAIList();
         
        return LevelManager.instance.GetPvPAIList();
    }
    
    private int _pvpPlayerIndex;
    /// <summary>
    /// Slots 0 to 2 are this team and 3 to 5 the enemy team; -1 when not found or without a
    /// LevelManager. bNoneCheck returns the slot cached in Start.
    /// </summary>
    public int GetPVPPlayerIndex(bool bNoneCheck = false) {
        if (null == LevelManager.instance)
            return -1;

        if (bNoneCheck)
            return _pvpPlayerIndex;
        
        // Player
        if (!IsEnemy()) {
            for (int i = 0; i < 3; i++) {
                if (this == LevelManager.instance.GetPvPAI(i)) {
                    return i;
                }
            }
        } else { // Enemy
            for (int i = 0; i < 3; i++) {
                if (this == LevelManager.instance.GetEnemyAI(i)) {
                    return (i+3);
                }
            }
        }
        return -1;
    }
    
    public bool isImmune(BuffType buffType) {
        for (int i = 0; i < this._immuneList.Length; i++) {
            if (this._immuneList[i] == buffType) {
                return true;
            }
        }

        return false;
    }
    
    public bool IsStatic()
    {
        return data.isStatic;
    }

    /// <summary>
    /// For another player only HP and that character's cooldowns are reset, dead or not. For the
    /// own player, only the dead are revived.
    /// </summary>
    public void SetRevival(bool myPlayer) {
        if (myPlayer && !this.IsDead())
            return;

        UpdateHP(status.maxhp);
        if (!myPlayer) {
            CooltimeManager.instance.ResetMySkillCooltime(this.csn);
            return;
        }

        _skillManager.CooltimeReset();
        CharacterController cc = GetRootGameObject().GetComponent<CharacterController>();
        cc.enabled = true;
        _navAgent.enabled = true;
        _targetObject = null;
        // The die state must be off before GotoIdleState, because SetState refuses every change
        // while it is enabled.
        dieState.enabled = false;
        GotoIdleState();
        LevelManager.instance.SetControlEnabled(true);
        NGUITools.SetActive(_hpBar.uiSlider.gameObject, true);
        LevelUIManager.instance.ShowDustEffect(GetRootGameObject().transform.position);

        AudioManager.PlaySFX("summon_friend");

        // 부활 후 3초 동안 무적
        BuffData buffData = new BuffData();
        buffData.type = BuffType.Invincible;
        buffData.time = 3.0f;
        buffData.maintainTag = true;
        _buffManager.AddBuff(buffData, null, true);
    }

    public void AddBufText(string buf) {
        _bufText.Add(buf, 1f, 40f);
    }

    /// <summary>
    /// Lingers 0.2 seconds by default.
    /// </summary>
    public void AddDamageBufText(string damage, float stayDuration = 0.2f) {
        _damageBufText.Add(damage, stayDuration, 45f);
    }
    
    public void AddDamageText(string damage, Color color, float stayDuration) {
        _damageText.hudText.Add(damage, color, stayDuration);
    }
}
