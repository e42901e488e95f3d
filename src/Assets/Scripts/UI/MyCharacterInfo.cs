/*
 * Shows one CharacterData in a detail panel: level and name, grade, enchant, attack type, stats,
 * experience, skills, equipment, a 3D view and action buttons. OnEnable and Refresh only raise the
 * update_ flag, and the next Update does the redraw through UpdateUI. UpdateUI calls UpdateStatus,
 * which calls UpdateEquipment, and then one of the two button-state methods. Team membership is
 * judged by comparing data_.csn with the three slot csn values in FriendManager.myData. Listeners
 * registered in Start call UpdateStatus on equip changes and UpdateSlotIndex on slot selection.
 */
using UnityEngine;
using Privetor;

public class MyCharacterInfo : MonoBehaviour {
    /// <summary>
    /// At -1 the character view keeps its own layer; any other value is applied to characterView
    /// before the model is loaded.
    /// </summary>
    public int characterLayer = -1;

    public UILabel uiLabelLevel;
    public UILabel uiLabelName;
    public UIImageGauge gradeGauge;
    public UILabel enchantLabel;
    public UILabel atkTypeLabel;
    public UILabel hpLabel;
    public UILabel atkLabel;
    public UILabel defLabel;
    public UISlider expGauge;
    public UILabel expLabel;
	public UIButton uiButtonEquip;
	public UIButton uiButtonEnhance;
	public UIButton uiButtonEvolve;
	public UIButton selectBtn;
	public UIButton changeBtn;
	public UIButton unselectBtn;
	public GameObject selectedObject;
	public GameObject maxLevelObject;
	public MyCharacterSkillIcons skillIcons;
	public EquipmentSlot weaponSlot;
	public EquipmentSlot armorSlot;
	public EquipmentSlot necklaceSlot;
	public EquipmentSlot ringSlot;
	public LobbyCharacterView characterView;
	public MyTeamPanel teamPanel;	
	public Transform closeButton;

	/// <summary>
	/// UpdateUI reads it throughout, so it must be set before the next Update in the equipment
	/// scene; in the monster info scene a null value is filled from slot 1.
	/// </summary>
	protected CharacterData data_;
	/// <summary>
	/// Set by Refresh and cleared in Update, so any number of Refresh calls within one frame lead
	/// to a single UpdateUI.
	/// </summary>
	private bool update_ = false;

	/// <summary>
	/// Taken from the slotIndex argument of the UI_SELECT_CHARACTER_SLOT event; starts at 0.
	/// </summary>
	private int slotIndex_ = 0;
	//============================================================
	// public interfaces
	//============================================================

	public CharacterData data {
		get { return data_; }
		set { data_ = value; }
	}

	//============================================================

	// MONOBEHAVIOUR METHODS
	//============================================================
	protected virtual void Start() {
		// Listeners are given as method names on this GameObject, so these strings have to match
		// UpdateStatus and UpdateSlotIndex.
		SingletonMono<EventManager>.Instance.addEventListener( CustomEventObj.UI_EQUIP, gameObject, "UpdateStatus");
		SingletonMono<EventManager>.Instance.addEventListener( CustomEventObj.UI_SELECT_CHARACTER_SLOT, gameObject, "UpdateSlotIndex");



        // While accessories are locked, the necklace and ring slots are hidden once at Start.
        if (!UnlockManager.isOpenAccessory())
        {
            if (!UnlockManager.isOpenAccessory())
            {
                HideAccessorySlot();
            }
        }
	}

	/// <summary>
	/// Deactivates the GameObject of the nearest UICamera among the parents, which hides that whole
	/// UI rather than only this panel.
	/// </summary>
	public void Close() {
		UICamera dungeonUI = NGUITools.FindInParents<UICamera>(gameObject);
		dungeonUI.gameObject.SetActive(false);
	}
	

	protected virtual void OnEnable() {
		Refresh ();
	}

	/// <summary>
	/// The redraw waits for Update; the max-level marker is hidden now, and UpdateUI shows it again
	/// if the character is at max level.
	/// </summary>
	public void Refresh() {
		update_ = true;
		
		if (null != maxLevelObject) {
			maxLevelObject.gameObject.SetActive (false);
		}
	}

	/// <summary>
	/// The model is unloaded here and loaded again by the next UpdateUI after re-enabling.
	/// </summary>
	protected virtual void OnDisable() {
		characterView.Unload();
	}

	/// <summary>
	/// Returns the slot that holds this character: 1 for myData.csn, then 2 and 3. Otherwise it
	/// returns the first empty slot among 2 and 3, and 1 when both are filled; e.g. a character not
	/// in the team with slot2csn 0 gives 2.
	/// </summary>
	private int GetDefaultCharacterSlotIndex() {
		if (data_.csn == FriendManager.myData.csn) {
			return 1;
		}
		
		if (data_.csn == FriendManager.myData.slot2csn) {
			return 2;
		}
		
		if (data_.csn == FriendManager.myData.slot3csn) {
			return 3;
		}
		
		if (FriendManager.myData.slot2csn == 0) {
			return 2;
		}
		
		if (FriendManager.myData.slot3csn == 0) {
			return 3;
		}
		
		return 1;
	}
	
	protected virtual void Update() {
		// In the equipment scene the back key is checked every frame, before the update_ flag and
		// apart from it.
		if( CommonUtil.IsEquipmentSettingScene() && CommonUtil.IsBackKeyPressed(gameObject) ) {
			Close();
		}

		if (! update_) { return; }
		update_ = false;
		
		// In the equipment scene the character must be found by FriendManager.IsExistCharacter, or
		// the growth tutorial must be running; otherwise the panel closes instead of drawing.
		if (CommonUtil.IsEquipmentSettingScene()) {
            teamPanel.SendMessage("HideSelectButtons");
            if (data_ != null && (FriendManager.IsExistCharacter(data_.csn) || FriendManager.IsTutorialPlaying(TUTORIAL_STEP.GROWTH)))
            {
                UpdateUI();
            }
            else {
                Close();
            }
		}
		else if (LobbySceneBase.IsCurrentScene(LobbyScene.UserMonsterInfo)) {
			if (data_ == null) {
                data_ = UserInfoMain.instance.GetCharacterDataBySlotIndex(1);
			}
			UpdateUI();
		}
	}

    protected void UpdateUI() {
		if (null == uiLabelLevel) {
			// Without a separate level label the level goes into the name label, using NGUI colour
			// codes: the level in [EEAC4D], then the name in white.
			uiLabelName.text = "[EEAC4D]" + Localization.Localize( "PRIVETOR_COMMON_LEVEL" ) + data_.level + "[FFFFFF] " + CharacterDataManager.GetCharacterName(data_.character);
		}
		else {
			int maxLevel = CharacterDataManager.GetMaxLevel(data_.character);
			
			// Below max level the label adds the max level, e.g. level 12 with max 40 shows level
			// 12 followed by the localized max text and 40.
			if (data_.level < maxLevel) {
				uiLabelLevel.text = string.Format("[EEAC4D]{0}{1} [A4DF09]({2} {3})", Localization.Localize( "PRIVETOR_COMMON_LEVEL" ), data_.level, Localization.Localize( "PRIVETOR_COMMON_EXP_MAX" ), maxLevel);
			}
			else {
				uiLabelLevel.text = string.Format("[EEAC4D]{0}{1}", Localization.Localize( "PRIVETOR_COMMON_LEVEL" ), data_.level);
			}
			
			uiLabelName.text = CharacterDataManager.GetCharacterName(data_.character);
		}
		
		gradeGauge.SetCharacter(data_.character);
		
		if (null != enchantLabel) {
			bool flag = data_.enchant_lv > 0;
			enchantLabel.transform.parent.gameObject.SetActive(flag);
			
			// Label_none sits beside the enchant label's parent and is shown exactly when there is
			// no enchant.
			Transform noEnchantTransform = enchantLabel.transform.parent.parent.FindChild("Label_none");
			if (null != noEnchantTransform) {
				noEnchantTransform.gameObject.SetActive(!flag);
			}
			
			if (data_.enchant_lv > 0) {
				enchantLabel.text = Localization.Localize( "PRIVETOR_COMMON_ENCHANT_LEVEL" ) + data_.enchant_lv;
			}
		}
		
		atkTypeLabel.text = CommonUtil.GetAtkTypeText(CharacterDataManager.GetAttackType(data_.character));
		
		UpdateStatus();
		
		if (null != expGauge) {
			// At max level the gauge is full and shows the max text instead of a percentage.
			if (data_.level == CharacterDataManager.GetMaxLevel(data_.character)) {
				expGauge.sliderValue = 1.0f;
				expLabel.text = Localization.Localize( "PRIVETOR_COMMON_EXP_MAX" );
			}
			else {
				// Progress is measured within the current level, from the exp total of the
				// previous level up to the exp total of this one. Example: 100 and 300 with exp
				// 250 give a rate of 0.75 and the label 75%; level 1 starts from 0.
				int curLvExp = 0;
				if (data_.level > 1) {
					curLvExp = CharacterDataManager.GetMaxExpByLevel(data_.level - 1, data_.grade);
				}
				int toLvExp = CharacterDataManager.GetMaxExpByLevel(data_.level, data_.grade);
				float rate = (float)(data_.exp - curLvExp) / (toLvExp - curLvExp);
				
				expGauge.sliderValue = rate;
				// FloorToInt never rounds up, so 99.9 percent shows as 99%.
				expLabel.text = System.Convert.ToString(Mathf.FloorToInt(rate * 100)) + "%";
			}
		}
		
		if (null != selectedObject) {
			selectedObject.gameObject.SetActive( IsUsingCharacter() );
		}
		
		if (null != maxLevelObject) {
			maxLevelObject.gameObject.SetActive (CharacterDataManager.GetMaxLevel (data.character) == data.level);
		}
		
		skillIcons.UpdateUI(data_.character);

		// The layer is set before LoadCharacter is called.
		if (characterLayer != -1) {
			characterView.layer = characterLayer;
		}		
		characterView.LoadCharacter(1, data_.character, false);
        // During the growth tutorial the buttons follow the tutorial step instead of the
        // character's own state.
        if (FriendManager.IsTutorialPlaying(TUTORIAL_STEP.GROWTH))
        {
            UpdateTutorialButtonState();
        }
        else {
            UpdateButtonState();
        }
	}

	protected virtual void UpdateStatus()
	{
		// Stats come from csn, character and level; the equipment slots are refreshed afterwards,
		// so an UI_EQUIP event updates both.
		sStatusData status = CharacterDataManager.GetStatusData(data_.csn, data_.character, data_.level);
		
		hpLabel.text = status.hp.ToString();
		atkLabel.text = status.atk.ToString();
		defLabel.text = status.def.ToString();
		
		UpdateEquipment();
	}
	
	private void UpdateTutorialButtonState()
	{
		// Each branch handles one tutorial step number and changes only the buttons it names;
		// other steps leave them as they were, apart from the select and unselect visibility
		// below.
		if (TutorialUI.instance.currentStep_ == 598)
		{
			uiButtonEquip.hover = UnityEngine.Color.white;
			uiButtonEquip.defaultColor = UnityEngine.Color.white;
			uiButtonEquip.UpdateColor(true, true);
			uiButtonEvolve.hover = UnityEngine.Color.white;
			uiButtonEvolve.defaultColor = UnityEngine.Color.white;
			uiButtonEvolve.UpdateColor(true, true);
			uiButtonEnhance.isEnabled = true;
			uiButtonEnhance.transform.FindChild("Label").GetComponent<UILabel>().text = Localization.Localize("ENCHANT2");
			uiButtonEvolve.isEnabled = false;
			uiButtonEvolve.transform.FindChild("Label").GetComponent<UILabel>().text = Localization.LocalizeStaticCDN("ENCHANT6");
			uiButtonEquip.isEnabled = false;
			changeBtn.isEnabled = false;
			unselectBtn.isEnabled = false;
		}
		else if (TutorialUI.instance.currentStep_ == 608)
		{
			uiButtonEvolve.isEnabled = true;
			uiButtonEvolve.transform.FindChild("Label").GetComponent<UILabel>().text = Localization.LocalizeStaticCDN("ENCHANT6");
		}
		else if (TutorialUI.instance.currentStep_ == 609)
		{
			uiButtonEnhance.isEnabled = false;
			uiButtonEnhance.transform.FindChild("Label").GetComponent<UILabel>().text = Localization.LocalizeStaticCDN("COMMON38");
		}
		else if (TutorialUI.instance.currentStep_ == 710)
		{
			uiButtonEquip.isEnabled = true;
		}

		// Throughout the tutorial the select button is shown and unselect is hidden, whatever the
		// team holds.
		if (null != selectBtn) {
			selectBtn.gameObject.SetActive (true);
		}
		
		if (null != unselectBtn) {
			unselectBtn.gameObject.SetActive (false);
		}
	}

	private void UpdateButtonState()
	{
		// Turns change and unselect back on, since the tutorial path may have turned them off.
		if (changeBtn != null) {
			changeBtn.isEnabled = true;
		}
		
		if (unselectBtn != null) {
			unselectBtn.isEnabled = true;
		}
		
		if (null != selectBtn) {
			selectBtn.gameObject.SetActive (! IsUsingCharacter());
		}
		
		if (null != unselectBtn) {
			// The slot 1 character cannot be unselected; unselect appears only for characters in
			// slots 2 and 3.
			unselectBtn.gameObject.SetActive (IsUsingCharacter () && ! (GetSlotIndex () == 1));
		}
		
		if (null != changeBtn) {
			if (! IsUsingCharacter()) {
				changeBtn.gameObject.SetActive (false);
			}
			else if (GetSlotIndex () == 1 && FriendManager.myData.slot2csn == 0 && FriendManager.myData.slot3csn == 0) {
				changeBtn.gameObject.SetActive (false);
			}
			else {
				changeBtn.gameObject.SetActive (true);
			}
		}
		
		if (null != uiButtonEnhance) {
			// At or above the max enhance level the button is disabled and relabelled.
			if (data_.enchant_lv >= CharacterDataManager.GetMaxEnhance(data_.character)) {
				uiButtonEnhance.isEnabled = false;
				uiButtonEnhance.transform.FindChild("Label").GetComponent<UILabel>().text = Localization.LocalizeStaticCDN("COMMON38");
			} 
			else {
				uiButtonEnhance.isEnabled = true;
				uiButtonEnhance.transform.FindChild("Label").GetComponent<UILabel>().text = Localization.Localize("ENCHANT2");
			}
		}
		
		if (null != uiButtonEvolve) {
			if (data_.grade >= CharacterDataManager.MAX_GRADE) {
				uiButtonEvolve.isEnabled = false;
				uiButtonEvolve.transform.FindChild("Label").GetComponent<UILabel>().text = Localization.Localize("COMMON67");
			} 
			else {
				uiButtonEvolve.isEnabled = true;
				// Until the growth tutorial is cleared, the evolve and equip buttons stay enabled
				// but are drawn gray.
				uiButtonEvolve.hover = !FriendManager.CheckTutorialCleared(TUTORIAL_STEP.GROWTH) ? UnityEngine.Color.gray : UnityEngine.Color.white;
				uiButtonEvolve.defaultColor = !FriendManager.CheckTutorialCleared(TUTORIAL_STEP.GROWTH) ? UnityEngine.Color.gray : UnityEngine.Color.white;
				uiButtonEvolve.UpdateColor(FriendManager.CheckTutorialCleared(TUTORIAL_STEP.GROWTH), true);
				uiButtonEvolve.transform.FindChild("Label").GetComponent<UILabel>().text = Localization.LocalizeStaticCDN("ENCHANT6");
			}
		}
		
		if (null != uiButtonEquip) {
            uiButtonEquip.isEnabled = true;
			uiButtonEquip.hover = !FriendManager.CheckTutorialCleared(TUTORIAL_STEP.GROWTH) ? UnityEngine.Color.gray : UnityEngine.Color.white;
			uiButtonEquip.defaultColor = !FriendManager.CheckTutorialCleared(TUTORIAL_STEP.GROWTH) ? UnityEngine.Color.gray : UnityEngine.Color.white;
			uiButtonEquip.UpdateColor(FriendManager.CheckTutorialCleared(TUTORIAL_STEP.GROWTH), true);
		}
	}

	/// <summary>
	/// Slots are filled first, then set bonuses. Weapon pairs with armor and necklace with ring,
	/// and each pair is flagged when both set ids match.
	/// </summary>
	private void UpdateEquipment() {
		if (null != weaponSlot) {
			weaponSlot.SetItem(data.weapon_item_id, data.weapon_enchant_lv);
		}
		
		if (null != armorSlot) {
			armorSlot.SetItem(data.armor_item_id, data.armor_enchant_lv);
		}
		
		if (null != necklaceSlot) {
			necklaceSlot.SetItem(data.necklace_item_id, data.necklace_enchant_lv);
		}
		
		if (null != ringSlot) {
			ringSlot.SetItem(data.ring_item_id, data.ring_enchant_lv);
		}
		
		int weaponSetID = EquipDataManager.GetSetId(data.weapon_item_id);
		int armorSetID = EquipDataManager.GetSetId(data.armor_item_id);
		int necklaceSetID = EquipDataManager.GetSetId(data.necklace_item_id);
		int ringSetID = EquipDataManager.GetSetId(data.ring_item_id);
		
		if (null != weaponSlot) {
			weaponSlot.SetSetAbil(weaponSetID, weaponSetID == armorSetID);
		}
		
		if (null != armorSlot) {
			armorSlot.SetSetAbil(armorSetID, weaponSetID == armorSetID);
		}
		
		if (null != necklaceSlot) {
			necklaceSlot.SetSetAbil(necklaceSetID, necklaceSetID == ringSetID);
		}
		
		if (null != ringSlot) {
			ringSlot.SetSetAbil(ringSetID, necklaceSetID == ringSetID);
		}
	}
	
	//============================================================
	// private methods
	//============================================================
	
	private bool IsSameSlotIndex() {
		return GetSelectedSlotIndex() == GetSlotIndex();
	}
	
	private bool IsUsingCharacter() {
		// A character counts as in use when its csn matches any of the three team slots.
		if (data.csn == FriendManager.myData.csn || data.csn == FriendManager.myData.slot2csn || data.csn == FriendManager.myData.slot3csn) {
			return true;
		}
		
		return false;
	}
	
	//============================================================
	// button event listener
	//============================================================

	public void ClickSelect() {        
		// Closes first, then passes the csn to the team panel's ClickSelectCharacter.
		Close();
		teamPanel.SendMessage("ClickSelectCharacter", data_.csn);
	}
	
	private void ClickUnselect() {
		Close();
		teamPanel.SendMessage("ClickUnselectCharacter", data_.csn);
	}

	/// <summary>
	/// Matches slots the same way as GetDefaultCharacterSlotIndex, but returns -1 when the
	/// character is in no slot.
	/// </summary>
	private int GetSlotIndex() {
		if (data.csn == FriendManager.myData.csn) {
			return 1;
		}
		
		if (data.csn == FriendManager.myData.slot2csn) {
			return 2;
		}
		
		if (data.csn == FriendManager.myData.slot3csn) {
			return 3;
		}
		
		return -1;
	}
	
	private void UpdateSlotIndex(CustomEventObj evt) {
		// The event's slotIndex argument must hold a boxed int for this cast.
		slotIndex_ = (int) evt.arguments [ "slotIndex" ];
		
		UpdateButtonState();
	}
	
	private int GetSelectedSlotIndex() {
		return slotIndex_;
	}

	/// <summary>
	/// Moves weapon and armor to where necklace and ring stood, then hides necklace and ring, so
	/// the two remaining slots take the accessory positions.
	/// </summary>
	protected virtual void HideAccessorySlot() {
		CommonUtil.SetLocalPositionX(weaponSlot.gameObject, necklaceSlot.transform.localPosition.x);
		CommonUtil.SetLocalPositionX(armorSlot.gameObject, ringSlot.transform.localPosition.x);
		
		necklaceSlot.gameObject.SetActive(false);
		ringSlot.gameObject.SetActive(false);
	}

	private void OnClickEvolve () {
	}
}
