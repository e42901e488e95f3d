/*
 * Drives the lobby's enchant scene. According to the static mode and target data set before the
 * scene opens, it enhances or evolves a character or enhances an equipment item. Click events from
 * the lists add or remove sources through the slot containers and info panels, then broadcast a
 * select update so the lists redraw. The start handlers check the selection and coin, ask for
 * confirmation when the success rate is below 100, then send a query string of serial numbers.
 * Success handlers update coin, clear the sources and show the result panel. Tutorial step
 * callbacks replay clicks and substitute placeholder data.
 */
using UnityEngine;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using TutorialDic;
using NetMessages;
using GrowthDefine;

[SceneMainAttribute(LobbyScene.Enchant)]
public class EnchantMain : SceneMain<EnchantMain> {
    /// <summary>
    /// ENHANCE, NORMAL and SINGLE share ENCHANT's value, so comparing against any of them tests the
    /// same mode.
    /// </summary>
    public enum ENCHANT_MODE
    {
        ENCHANT,
        EVOLVE,
        MIX,
        ULTIMATE_ENCHANT,
        EQUIPMENT,
        ENHANCE = ENCHANT, NORMAL = ENCHANT, SINGLE = ENCHANT,	// 강화의 다른 이름
    }

    public UILabel coinLabel;
    public UILabel cashLabel;
    public EnchantCharacterList enchantCharacterList;
    public EnchantCharacterList evolveCharacterList;
    public GameObject enchantResultParent;
    public EnchantResultPanel enchantResultPanel;

    /// <summary>
    /// These are static so a caller can pick the mode and target before this object exists.
    /// OnDestroy clears the two targets but keeps the mode.
    /// </summary>
    public static ENCHANT_MODE mode = ENCHANT_MODE.ENCHANT;
    public static CharacterData TargetCharacterData = null;
    public static InventoryData TargetEquipmentData = null;

    public EnhanceInfo enhanceInfo;
    public EvolveInfo evolveInfo;
    public EquipEnhanceInfo equipEnhanceInfo;

    public UILabel uiLabelSubTitle;
    public UILabel uiLabelTitleFront;
    public UILabel uiLabelTitleBack;


    public GameObject objCharTab;
    public GameObject objEquipmentTab;

    public SourceCharacterSlotContainer sourceCharacterSlots;
    public SourceEquipmentSlotContainer sourceEquipmentSlots;

    /// <summary>
    /// Any mode other than ENCHANT, EQUIPMENT included, returns the evolve list.
    /// </summary>
    public EnchantCharacterList GetCharacterList() {
        if (mode == ENCHANT_MODE.ENCHANT) {
            return enchantCharacterList;
        } else {
            return evolveCharacterList;
        }
    }

    /// <summary>
    /// Set in Awake and nulled in OnDestroy, so readers between scenes get null.
    /// </summary>
    public static EnchantMain instance {
        get;
        private set;
    }

    protected override void Awake() {
        base.Awake();
        instance = this;
    }

    void Start() {
        SingletonMono<EventManager>.Instance.addEventListener(CustomEventObj.UI_CLICK_CHARACTER, this.gameObject, "ClickCharacter");
        SingletonMono<EventManager>.Instance.addEventListener(CustomEventObj.UI_CLICK_ENHANCE_EQUIP, this.gameObject, "ClickEquipment");
    }

    /// <summary>
    /// Resets both accumulated point totals each time the scene shows, then redraws the coin labels
    /// and the mode's panels.
    /// </summary>
    protected override void OnEnable() {
        if (FriendManager.IsTutorialPlaying(TUTORIAL_STEP.GROWTH)) {
            ProgressUI.instance.Hide();
        }

        base.OnEnable();
        this.enhanceInfo.TotalAddPoint = 0;
        this.equipEnhanceInfo.TotalAddPoint = 0;
        UpdateTopUI();
    }

    void OnDisable() {
    }

    void OnBack() {
    }

    /// <summary>
    /// Clearing the static targets keeps a later visit from reusing the old selection.
    /// </summary>
    void OnDestroy() {
        instance = null;
        TargetCharacterData = null;
        TargetEquipmentData = null;
    }

    private void UpdateTopUI() {
        MyData _myData = FriendManager.myData;
        // A negative cash value is shown as a dash instead of a number.
        if (_myData.cash >= 0) {
            cashLabel.text = CommonUtil.GetNumFromLanguage(_myData.cash);
        } else {
            cashLabel.text = "-";
        }

        coinLabel.text = CommonUtil.GetNumFromLanguage(_myData.coin);

        UpdateContentUI();
    }

    public void ClickCharacter(CustomEventObj evt) {
        // The event must carry a CharacterData under the key data, or the cast throws.
        CharacterData _data = (CharacterData)evt.arguments["data"];

        if ((!LobbySceneBase.IsCurrentScene(LobbySceneBase.GetCurrentScene()))) {
            return;
        }

        bool isAddSlot = false;
        // In enchant mode a click toggles: AddAble decides whether the character is added or
        // removed. Adding is refused when the slots are full or TotalAddPoint has reached 100.
        if (mode == ENCHANT_MODE.ENCHANT) {
            isAddSlot = sourceCharacterSlots.AddAble(_data);
            if (isAddSlot) {
                if (sourceCharacterSlots.isFullSlot()) {
                    PopupUI.instance.ShowOk(Localization.Localize("ENHANCE1"));
                    return;
                }

                if (this.enhanceInfo.TotalAddPoint >= 100) {
                    PopupUI.instance.ShowOk(Localization.Localize("ENHANCE4"), null, string.Empty);
                    return;
                }

                sourceCharacterSlots.AddCharacterSlot(_data);
                this.enhanceInfo.AddEnhanceSourceData(_data);
            } else {
                sourceCharacterSlots.RemoveCharacterSlot(_data);
                this.enhanceInfo.RemoveEnhanceSourceData(_data);
            }
        } else {
            // Evolve keeps a single sacrifice. An empty selection takes the clicked character,
            // clicking the same one removes it, and clicking a different one replaces it.
            if (evolveInfo.isSacrificeEmpty()) {
                evolveInfo.AddEvolveSourceData(_data);
            } else {
                if (evolveInfo.isSacrificeSame(_data)) {
                    evolveInfo.RemoveEvolveSourceData(_data);
                } else {
                    evolveInfo.RemoveEvolveSourceData(evolveInfo.getCurrentSacrificeData());
                    evolveInfo.AddEvolveSourceData(_data);
                }
            }
            evolveInfo.SetUpdateUI();
        }

        // Reached only after a change; the refusal popups above return before it.
        CustomEventObj updateObj = new CustomEventObj(EnchantCharacterList.UPDATE_SELECT);
        SingletonMono<EventManager>.Instance.dispatchEvent(updateObj);
    }

    void ClickEquipment(CustomEventObj evt) {
        InventoryData _data = (InventoryData)evt.arguments["data"];

        if ((!LobbySceneBase.IsCurrentScene(LobbySceneBase.GetCurrentScene()))) {
            return;
        }

        bool isAddSlot = false;
        // Follows the same toggle rules as characters, with its own point total and message.
        // Outside EQUIPMENT mode nothing changes, but the update is still dispatched.
        if (mode == ENCHANT_MODE.EQUIPMENT) {
            isAddSlot = sourceEquipmentSlots.AddAble(_data);
            if (isAddSlot) {
                if (sourceEquipmentSlots.isFullSlot()) {
                    PopupUI.instance.ShowOk(Localization.Localize("ENHANCE1"));
                    return;
                }

                if (this.equipEnhanceInfo.TotalAddPoint >= 100) {
                    PopupUI.instance.ShowOk(Localization.Localize("ENHANCE7"), null, string.Empty);
                    return;
                }

                sourceEquipmentSlots.AddCharacterSlot(_data);
                this.equipEnhanceInfo.AddEnhanceSourceData(_data);
            } else {
                sourceEquipmentSlots.RemoveCharacterSlot(_data);
                this.equipEnhanceInfo.RemoveEnhanceSourceData(_data);
            }
        }

        CustomEventObj updateObj = new CustomEventObj(EnchantCharacterList.UPDATE_SELECT);
        SingletonMono<EventManager>.Instance.dispatchEvent(updateObj);
    }

    /// <summary>
    /// Replaces the target with a new placeholder character. Evolve mode gives it level 30 and
    /// enchant level 2.
    /// </summary>
    private void EnchantTutorialReady() {
        TargetCharacterData = new CharacterData();

        if (mode == ENCHANT_MODE.ENCHANT) {
            TargetCharacterData.character = CharacterId.TutorialTargetEnchant;
            TargetCharacterData.level = 0;
        } else {
            TargetCharacterData.character = CharacterId.TutorialTargetEvolve;
            TargetCharacterData.level = 30;
            TargetCharacterData.enchant_lv = 2;
        }
    }

    void SetTitleLabel(string text) {
        this.uiLabelTitleFront.text = text;
        this.uiLabelTitleBack.text = text;
    }

    /// <summary>
    /// Acts only while the enchant scene is current. Each handled mode shows one of the three info
    /// panels, sets titles and tabs, and passes the static target. MIX and ULTIMATE_ENCHANT match
    /// no branch and leave the UI as it was.
    /// </summary>
    private void UpdateContentUI() {
        if (!LobbySceneBase.IsCurrentScene(LobbyScene.Enchant)) {
            return;
        }

        if (mode == ENCHANT_MODE.ENCHANT) {
            this.uiLabelSubTitle.text = Localization.LocalizeStaticCDN("KB_ENCHANT2");
            SetTitleLabel(Localization.LocalizeStaticCDN("TOP2"));

            // During the growth tutorial the list is rebuilt and the placeholder target is created
            // before SetData below reads TargetCharacterData.
            if (FriendManager.IsTutorialPlaying(TUTORIAL_STEP.GROWTH)) {
                GetCharacterList().ResetList();
                EnchantTutorialReady();
                TutorialUI.Show(600, this.gameObject);
            }
            
            this.enhanceInfo.gameObject.SetActive(true);
            this.evolveInfo.gameObject.SetActive(false);
            this.equipEnhanceInfo.gameObject.SetActive(false);
            this.enhanceInfo.SetData(TargetCharacterData);
            this.objCharTab.gameObject.SetActive(true);
            this.objEquipmentTab.gameObject.SetActive(false);
        } else if (mode == ENCHANT_MODE.EVOLVE) {
            this.uiLabelSubTitle.text = Localization.LocalizeStaticCDN("KB_ENCHANT1");
            SetTitleLabel(Localization.LocalizeStaticCDN("TOP3"));

            if (FriendManager.IsTutorialPlaying(TUTORIAL_STEP.GROWTH)) {
                GetCharacterList().ResetList();
                EnchantTutorialReady();
                TutorialUI.Show(700, this.gameObject);
            }

            this.enhanceInfo.gameObject.SetActive(false);
            this.evolveInfo.gameObject.SetActive(true);
            this.equipEnhanceInfo.gameObject.SetActive(false);
            this.evolveInfo.SetData(TargetCharacterData);
            this.objCharTab.gameObject.SetActive(false);
            this.objEquipmentTab.gameObject.SetActive(false);
        } else if (mode == ENCHANT_MODE.EQUIPMENT) {
            this.uiLabelSubTitle.text = Localization.LocalizeStaticCDN("EQUIP_ENHANCE1");
            SetTitleLabel(Localization.LocalizeStaticCDN("TOP2"));
            this.enhanceInfo.gameObject.SetActive(false);
            this.evolveInfo.gameObject.SetActive(false);
            this.equipEnhanceInfo.gameObject.SetActive(true);
            this.equipEnhanceInfo.SetData(TargetEquipmentData);
            this.objCharTab.gameObject.SetActive(false);
            this.objEquipmentTab.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Tutorial path: empties both source containers and shows the result panel with tutorial data
    /// instead of calling the server.
    /// </summary>
    private void OnStartEnhanceCharacterTutorial() {
        this.sourceCharacterSlots.RemoveAllCharacterSlot();
        this.sourceEquipmentSlots.RemoveAllCharacterSlot();

        this.enchantResultPanel.SetTutorialData();
        this.enchantResultParent.SetActive(true);
    }

    void OnStartEnhanceCharacter() {
        if (sourceCharacterSlots.SourceCharacterDataList.Count == 0) {
            PopupUI.instance.ShowOk("character select");
            return;
        }

        // The coin check is skipped during the growth tutorial. Otherwise a shortfall offers a
        // trip to the coin shop.
        if ((FriendManager.myData.coin < this.enhanceInfo.EnhancePrice) && (!FriendManager.IsTutorialPlaying(TUTORIAL_STEP.GROWTH))) {
            PopupUI.instance.ShowOkCancel(Localization.Localize("SHOP1"), this.gameObject, "MoveToCoinShop");
            return;
        }

        // Below 100 percent the player must confirm, and the popup calls StartEnhanceCharacter by
        // name when accepted. A value such as 72.5 appears as 72 after the int cast.
        if (this.enhanceInfo.EnhancePercent < 100) {
            int _percent = (this.enhanceInfo.EnhancePercent > 100) ? 100 : (int)this.enhanceInfo.EnhancePercent;

            PopupUI.instance.ShowOkCancel(string.Format(Localization.Localize("EHANCEWARNING2"), _percent), this.gameObject, "StartEnhanceCharacter");
        } else
            StartEnhanceCharacter();
    }

    void StartEnhanceCharacter() {
        StringBuilder sb = new StringBuilder();

        // For target 12 and sources 34 and 56 this builds
        // enhancecharacter?csn=12&m_csn=34&m_csn=56. The tutorial sends a single m_csn of 0.
        sb.Append("enhancecharacter?csn=");
        sb.Append(TargetCharacterData.csn);

        if (!FriendManager.IsTutorialPlaying(TUTORIAL_STEP.GROWTH)) {
            for (int i = 0; i < sourceCharacterSlots.SourceCharacterDataList.Count; i++) {
                sb.Append("&m_csn=");
                sb.Append(sourceCharacterSlots.SourceCharacterDataList[i].csn);
            }
        } else {
            sb.Append("&m_csn=");
            sb.Append(0);
        }

        // Handlers are given as method names, so those methods must keep them.
        WWWUtil.instance.Get(sb.ToString(), this.gameObject, "OnSuccessEnhance", "LoadTitle", true, false);
    }

    void OnSuccessEnhance(string text) {
        EnhanceSeverData _EnhanceSeverData = new EnhanceSeverData(new JSONObject(text));
        EnhanceSeverCharacterData _EnhanceSeverCharacterData = new EnhanceSeverCharacterData(_EnhanceSeverData.character);

        // Computed before coin is overwritten: with 5000 coin before and 3800 returned, 1200 is
        // logged as spent.
        int Deccoin = FriendManager.myData.coin - _EnhanceSeverData.coin;
        NMLog.EnchantChar(_EnhanceSeverData, _EnhanceSeverCharacterData, sourceCharacterSlots, Deccoin);
        FriendManager.myData.coin = _EnhanceSeverData.coin;

        UpdateTopUI();

        // Sources are cleared only after logging, since NMLog.EnchantChar is handed the slot
        // container.
        sourceCharacterSlots.RemoveAllCharacterSlot();

        enchantResultPanel.SetData(text);
        enchantResultParent.SetActive(true);
    }

    void OnStartEvolveCharacter() {
        StringBuilder sb = new StringBuilder();

        // The endpoint and the result panel's status are both set from isEvolve before the request
        // is sent.
        if (this.evolveInfo.isEvolve()) {
            sb.Append("evolvecharacter?csn=");
            enchantResultPanel.SetEvolveStatus(EnchantResultPanel.eEVOLVE_STATUS.EVOLVESTATUS_EVOLVE);
        } else {
            sb.Append("composecharacter?csn=");
            enchantResultPanel.SetEvolveStatus(EnchantResultPanel.eEVOLVE_STATUS.EVOLVESTATUS_COMPOSE);
        }

        sb.Append(TargetCharacterData.csn);

        // Every current sacrifice is appended as an m_csn parameter.
        foreach (CharacterData d in evolveInfo.SacrificeCharacterDataList) {
            sb.Append("&m_csn=");
            sb.Append(d.csn);
        }

        WWWUtil.instance.Get(sb.ToString(), this.gameObject, "OnSuccessEvolve", "LoadTitle", true, false);
    }

    void OnSuccessEvolve(string text) {
        enchantResultPanel.SetData(text);
        enchantResultParent.SetActive(true);
    }

    private void LoadTable() {
    }

    /// <summary>
    /// Runs at each tutorial step start. The handled steps dim the screen and cut out a region over
    /// the left background or over the first or second list item. Steps 602 and 603 need at least
    /// one and two items in the grid.
    /// </summary>
    private void OnStepStart(TutorialData data) {
        Debug.Log("START STEP: " + data.step);

        switch (data.step) {
            case 605:
                TutorialUI.OnDim(true, false);
                TutorialUI.OnCutout0(true, new Vector3(420.0f, 404.0f, 1f), GameObject.Find("LeftBackground").transform.position, "Black_16by16");
                break;
            case 602:
                TutorialUI.OnDim(true, false);
                TutorialUI.OnCutout0(true, new Vector3(105.0f, 140.0f, 1f), GetCharacterList().GetComponent<UIGrid>().GetItem(0).transform.FindChild("Button").position, "Black_16by16");
                break;
            case 603:
                TutorialUI.OnDim(true, false);
                TutorialUI.OnCutout0(true, new Vector3(105.0f, 140.0f, 1f), GetCharacterList().GetComponent<UIGrid>().GetItem(1).transform.FindChild("Button").position, "Black_16by16");
                break;
        }
    }

    private void OnStepEnd(TutorialData data) {
        Debug.Log("END STEP: " + data.step);

        CharacterData _data = null;
        CustomEventObj characterObj;

        // Cases come in pairs: the first pair clicks list slot 0, the second slot 1, and the third
        // starts the tutorial enhance. Clicks go through the normal event, so ClickCharacter
        // applies its usual add and remove rules.
        switch (data.step) {
            case 602:
            case 705:
                _data = GetCharacterList().GetCharacterSlot(0);
                if (_data != null) {
                    characterObj = new CustomEventObj(CustomEventObj.UI_CLICK_CHARACTER);
                    characterObj.arguments.Add("data", _data);
                    SingletonMono<EventManager>.Instance.dispatchEvent(characterObj);
                }
                break;

            case 603:
            case 702:
                _data = GetCharacterList().GetCharacterSlot(1);
                if (_data != null) {
                    characterObj = new CustomEventObj(CustomEventObj.UI_CLICK_CHARACTER);
                    characterObj.arguments.Add("data", _data);
                    SingletonMono<EventManager>.Instance.dispatchEvent(characterObj);
                }
                break;

            case 605:
            case 707:
                OnStartEnhanceCharacterTutorial();
                break;
        }
    }

    private void TutorialEnchantOrMixReady() {
    }

    private void TutorialMixReady() {
        CharacterData _data = new CharacterData();
        _data.character = 1007;
        _data.level = CharacterDataManager.GetMaxLevel(_data.character); //maxlevel
        _data.enchant_lv = CharacterDataManager.GetMaxEnhance(_data.character); //max enchant
    }

    private void TutorialSendEnchantCharacter() {
    }

    private void onSuccessMixTutorial(string text) {
        SingletonMono<EventManager>.Instance.dispatchEvent(new CustomEventObj(CustomEventObj.UI_UPDATE));
    }

    /// <summary>
    /// Scans the JSON tokens for a coin property, then records and stores it. It then shows a coin
    /// reward whose callback returns to the previous scene. UI_UPDATE is dispatched whether or not
    /// coin was found.
    /// </summary>
    private void onSuccessEnchantTutorial(string text) {
        JsonReader jsonReader = new JsonReader(text);
        while (jsonReader.Read()) {
            if (JsonUtil.IsPropertyName(jsonReader, "coin")) {
                Plugins.thirdparty.trackCoin(JsonUtil.GetValueInt(jsonReader));
                FriendManager.myData.coin = JsonUtil.GetValueInt(jsonReader);
                RewardItemUI.ShowCoin(2000, Localization.Localize("LOBBY23"), this.gameObject, "SwitchToPrevScene");
            }
        }

        SingletonMono<EventManager>.Instance.dispatchEvent(new CustomEventObj(CustomEventObj.UI_UPDATE));
    }

    /// <summary>
    /// Same as the enchant handler, but the reward display uses 5000 instead of 2000.
    /// </summary>
    private void onSuccessComposeTutorial(string text) {
        JsonReader jsonReader = new JsonReader(text);
        while (jsonReader.Read()) {
            if (JsonUtil.IsPropertyName(jsonReader, "coin")) {
                Plugins.thirdparty.trackCoin(JsonUtil.GetValueInt(jsonReader));
                FriendManager.myData.coin = JsonUtil.GetValueInt(jsonReader);
                RewardItemUI.ShowCoin(5000, Localization.Localize("LOBBY23"), this.gameObject, "SwitchToPrevScene");
            }
        }

        SingletonMono<EventManager>.Instance.dispatchEvent(new CustomEventObj(CustomEventObj.UI_UPDATE));
    }

    /// <summary>
    /// Used by name as the reward popup callback above.
    /// </summary>
    void SwitchToPrevScene() {
        LobbySceneBase.instance.SwitchToPrevScene();
    }

    private void TutorialShowMixResult() {
        TutorialUI.Show(3507, this.gameObject);
    }

    /// <summary>
    /// Turns off collision on every UICamera so input is blocked, waits 1.5 seconds, then shows the
    /// tutorial; collision is not turned back on here.
    /// </summary>
    IEnumerator TutorialShowEnchantResultRoutine() {
        UICamera[] cameraList = FindObjectsOfType(typeof(UICamera)) as UICamera[];

        for (int i = 0; i < cameraList.Length; i++) {
            cameraList[i].EnableCollision(false);
        }

        yield return new WaitForSeconds(1.5f);

        TutorialUI.Show(3211, this.gameObject);
    }

    /// <summary>
    /// Gives 5 per full 10 points: 47 gives 4*5 = 20 and 99 gives 45. 100 or more gives 100, and
    /// negatives give 0, so the value jumps from 45 straight to 100.
    /// </summary>
    private int GetAddProbByPoint(int point) {
        if (point >= 100) {
            return 100;
        } else if (point < 0) {
            return 0;
        }

        return (point / 10) * 5;
    }

    /// <summary>
    /// In evolve mode a character counts as selected when it is the sacrifice; otherwise when it is
    /// in the source character slots.
    /// </summary>
    public bool IsSelectSlot(CharacterData _data) {
        if (mode == ENCHANT_MODE.EVOLVE)
            return (evolveInfo.IsSelectSlot(_data));
        else
            return (sourceCharacterSlots.IsSelectSlot(_data));
    }

    /// <summary>
    /// Equipment counts as selected only in EQUIPMENT mode.
    /// </summary>
    public bool IsSelectSlot(InventoryData data) {
        if (mode == ENCHANT_MODE.EQUIPMENT)
            return sourceEquipmentSlots.IsSelectSlot(data);
        else
            return false;
    }

    /// <summary>
    /// Same order as the character flow: empty selection, then coin shortfall, then confirmation
    /// below 100 percent.
    /// </summary>
    void OnStartEnhanceEquipment() {
        if (sourceEquipmentSlots.SourceEquipmentDataList.Count == 0) {
            PopupUI.instance.ShowOk("character select");
            return;
        }

        if ((FriendManager.myData.coin < this.enhanceInfo.EnhancePrice)) {
            PopupUI.instance.ShowOkCancel(Localization.Localize("SHOP1"), this.gameObject, "MoveToCoinShop");
            return;
        }

        if (this.equipEnhanceInfo.EnhancePercent < 100) {
            int _percent = (this.equipEnhanceInfo.EnhancePercent > 100) ? 100 : (int)this.equipEnhanceInfo.EnhancePercent;
            PopupUI.instance.ShowOkCancel(string.Format(Localization.Localize("EHANCEWARNING2"), _percent), this.gameObject, "StartEnhanceEquipment");
        } else
            StartEnhanceEquipment();
    }

    void StartEnhanceEquipment() {
        StringBuilder sb = new StringBuilder();

        // For target 7 and sources 8 and 9 this builds enhanceitem?isn=7&m_isn=8&m_isn=9.
        sb.Append("enhanceitem?isn=");
        sb.Append(TargetEquipmentData.isn);

        for (int i = 0; i < sourceEquipmentSlots.SourceEquipmentDataList.Count; i++) {
            sb.Append("&m_isn=");
            sb.Append(sourceEquipmentSlots.SourceEquipmentDataList[i].isn);
        }

        // Failures here go to OnFailEnquipmentEnhance, which handles a money error separately.
        WWWUtil.instance.Get(sb.ToString(), this.gameObject, "OnSuccessEquipmentEnhance", "OnFailEnquipmentEnhance", true, false);
    }

    void OnSuccessEquipmentEnhance(string text) {
        EquipmentEnhanceSeverData _EnhanceSeverData = new EquipmentEnhanceSeverData(new JSONObject(text));
        NMLog.EnchantItem(_EnhanceSeverData);

        FriendManager.myData.coin = _EnhanceSeverData.coin;

        UpdateTopUI();

        sourceEquipmentSlots.RemoveAllCharacterSlot();
        enchantResultPanel.SetEquipmentData(text);
        enchantResultParent.SetActive(true);
    }

    /// <summary>
    /// A not-enough-money error offers the coin shop. Any other error becomes a code whose absolute
    /// value picks the message key, so -3 reads ERROR_COMMENT3 with the signed code formatted in,
    /// and LoadTitle is the popup callback.
    /// </summary>
    void OnFailEnquipmentEnhance(string error) {
        if (error == "not-enough-money") {
            PopupUI.instance.ShowOkCancel(Localization.Localize("SHOP1"), this.gameObject, "MoveToCoinShop");
        } else {
            int code = Error.StringToCode(error);
            PopupUI.instance.ShowOk(string.Format(Localization.Localize(string.Format("ERROR_COMMENT{0}", Mathf.Abs(code))), code), this.gameObject, "LoadTitle");
        }
    }
}
