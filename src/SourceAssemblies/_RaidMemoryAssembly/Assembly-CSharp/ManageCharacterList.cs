/*
 * Runs the character-list screen. It listens for click events from the list and the summons
 * entries, opens the matching info panel under one of its UI cameras, and carries out the actions
 * chosen there: enchant, evolve, ultimate enchant, mix, equip, level up, sell and history. The
 * clicked character is kept in data_, and every action reads it, so a character must have been
 * clicked, or built by the tutorial, before an action runs. Growth actions check tutorial state
 * and character limits first. Each then either shows a message or sets EnchantMain's static mode
 * and target before switching to the Enchant scene.
 */
using LitJson;
using UnityEngine;

public class ManageCharacterList : MonoBehaviour
{
	public UICamera equipCamera;

	public UICamera infoCamera;

	public UICamera infoSummonCamera;

	public UICamera setCamera;

	public UICustomCheckbox[] sortCheckBoxes;

	/// <summary>
	/// Character whose info panel is open. ClickCharacter or the tutorial setup methods set it, and
	/// every Run action, the csn property and the sell request read it, so it is null until one of
	/// those has run.
	/// </summary>
	private CharacterData data_;

	/// <summary>
	/// Index from the last summons character click; RunSummonCharacter looks its data up again when
	/// the summon button is used.
	/// </summary>
	private int characterSummonIdx_;

	private int equipmentSummonIdx_;

	/// <summary>
	/// Set on each enable so that the next Update ticks every sort checkbox once.
	/// </summary>
	private bool update_;

	public int csn
	{
		get
		{
			return data_.csn;
		}
	}

	private void Start()
	{
		// Handlers are registered by method name, so renaming one of these methods silently stops
		// its event. A party change and an explicit close event both hide the character info
		// panel.
		SingletonMono<EventManager>.Instance.addEventListener(CustomEventObj.UI_CLICK_CHARACTER, base.gameObject, "ClickCharacter");
		SingletonMono<EventManager>.Instance.addEventListener(CustomEventObj.UI_PARTY_CHANGED, base.gameObject, "CloseCharacterInfo");
		SingletonMono<EventManager>.Instance.addEventListener(CustomEventObj.UI_SUMMONS_CHARACTER_CLICK, base.gameObject, "ClickSummonCharacter");
		SingletonMono<EventManager>.Instance.addEventListener(CustomEventObj.UI_SUMMONS_EQUIPMENT_CLICK, base.gameObject, "ClickSummonEquipment");
		SingletonMono<EventManager>.Instance.addEventListener(CustomEventObj.UI_CLOSE_CHARINFO, base.gameObject, "CloseCharacterInfo");
		SingletonMono<EventManager>.Instance.addEventListener(CustomEventObj.UI_OPEN_SET_POPUP, base.gameObject, "OpenSetPopup");
	}

	private void OnEnable()
	{
		update_ = true;
		if (FriendManager.IsTutorialPlaying(TUTORIAL_STEP.GROWTH))
		{
			TutorialUI.instance.SetEventListener(base.gameObject);
		}
	}

	private void Update()
	{
		if (update_)
		{
			update_ = false;
			for (int i = 0; i < sortCheckBoxes.Length; i++)
			{
				sortCheckBoxes[i].isChecked = true;
			}
		}
	}

	private void OnBack()
	{
	}

	private void ClickCharacter(CustomEventObj evt)
	{
		data_ = (CharacterData)evt.arguments["data"];
		RunCharacterInfo();
	}

	private void ClickSummonCharacter(CustomEventObj evt)
	{
		characterSummonIdx_ = (int)evt.arguments["character"];
		RunSummonCharacterInfo();
	}

	private void ClickSummonEquipment(CustomEventObj evt)
	{
		equipmentSummonIdx_ = (int)evt.arguments["equipment"];
		RunSummonEquipmentInfo();
	}

	private void OpenSetPopup(CustomEventObj evt)
	{
		// The camera is activated before the child lookup because GetComponentInChildren skips
		// inactive children by default; the same order is used in the other Run info methods.
		setCamera.gameObject.SetActive(true);
		setCamera.GetComponentInChildren<SetItemList>().setItemId = (int)evt.arguments["item"];
	}

	private void CloseCharacterInfo()
	{
		infoCamera.gameObject.SetActive(false);
	}

	private void RunCharacterInfo()
	{
		infoCamera.gameObject.SetActive(true);
		MyCharacterInfo componentInChildren = infoCamera.GetComponentInChildren<MyCharacterInfo>();
		componentInChildren.data = data_;
	}

	private void RunSummonCharacterInfo()
	{
		infoSummonCamera.gameObject.SetActive(true);
		SummonsInfo componentInChildren = infoSummonCamera.GetComponentInChildren<SummonsInfo>();
		componentInChildren.characterIdx = characterSummonIdx_;
		componentInChildren.UpdateInfo();
	}

	private void RunSummonEquipmentInfo()
	{
		infoSummonCamera.gameObject.SetActive(true);
		SummonsInfo componentInChildren = infoSummonCamera.GetComponentInChildren<SummonsInfo>();
		componentInChildren.equipmentIdx = equipmentSummonIdx_;
		componentInChildren.UpdateInfo();
	}

	private void RunEnchant()
	{
		// Until the growth tutorial is cleared, enchanting starts that tutorial instead of opening
		// the enchant screen. After that, enchanting is refused once enchant_lv reaches the
		// character's max enhance.
		if (!FriendManager.CheckTutorialCleared(TUTORIAL_STEP.GROWTH))
		{
			FriendManager.SetTutorialPlay(TUTORIAL_STEP.GROWTH);
			TutorialUI.Show(550, base.gameObject);
			NMLog.ConditionTutorial(1);
		}
		else if (data_.enchant_lv >= CharacterDataManager.GetMaxEnhance(data_.character))
		{
			PopupUI.instance.ShowOk(Localization.Localize("LOBBY5"));
		}
		else
		{
			EnchantMain.mode = EnchantMain.ENCHANT_MODE.ENCHANT;
			EnchantMain.TargetCharacterData = data_;
			LobbySceneBase.SwitchSceneAsync(LobbyScene.Enchant, false);
		}
	}

	private void RunEvolve()
	{
		// Logged before any check, so refused attempts are logged as well.
		NMLog.ViewEvolve(data_);
		// Evolving needs the tutorial cleared, enchant_lv at max enhance, level exactly at max
		// level, grade below MAX_GRADE, and the character in no party slot. Each refusal after the
		// tutorial check shows the same tooltip, filled with the max enhance: with max enhance 5,
		// enchant_lv 4 and a character sitting in slot2 both get it.
		if (!FriendManager.CheckTutorialCleared(TUTORIAL_STEP.GROWTH))
		{
			TooltipUI.Show(Localization.Localize("GROWTH_TUTO_WARNING1"));
		}
		else if (data_.enchant_lv < CharacterDataManager.GetMaxEnhance(data_.character) || data_.level != CharacterDataManager.GetMaxLevel(data_.character) || data_.grade >= CharacterDataManager.MAX_GRADE || IsUsingCharacter())
		{
			string text = string.Format(Localization.Localize("ENHANCE0"), CharacterDataManager.GetMaxEnhance(data_.character));
			TooltipUI.Show(text);
		}
		else
		{
			EnchantMain.mode = EnchantMain.ENCHANT_MODE.EVOLVE;
			EnchantMain.TargetCharacterData = data_;
			LobbySceneBase.SwitchSceneAsync(LobbyScene.Enchant, false);
		}
	}

	private void RunUltimateEnchant()
	{
		// The ultimate cap is checked first, then the normal limits. For example, a character
		// below max level gets ERROR31 with the max level and max enhance filled in.
		if (data_.enchant_lv >= CharacterDataManager.MAX_ULTIMATE_ENCHANT_LEVEL)
		{
			PopupUI.instance.ShowOk(Localization.Localize("LOBBY39"));
		}
		else if (data_.level < CharacterDataManager.GetMaxLevel(data_.character) || data_.enchant_lv < CharacterDataManager.GetMaxEnhance(data_.character))
		{
			PopupUI.instance.ShowOk(string.Format(Localization.Localize("ERROR31"), CharacterDataManager.GetMaxLevel(data_.character), CharacterDataManager.GetMaxEnhance(data_.character)));
		}
		else
		{
			// The info panel is closed before switching scenes, as in RunMix and RunHistory.
			CloseCharacterInfo();
			EnchantMain.mode = EnchantMain.ENCHANT_MODE.ULTIMATE_ENCHANT;
			EnchantMain.TargetCharacterData = data_;
			LobbySceneBase.SwitchSceneAsync(LobbyScene.Enchant, false);
		}
	}

	private void RunMix()
	{
		// IsMixableCharacter returns 0 when mixing is allowed; otherwise the number becomes the
		// localization key, so 9 gives "ERROR9". Only 9 and 10 insert a value, the max level or
		// the max enhance.
		int num = IsMixableCharacter();
		if (num == 0)
		{
			CloseCharacterInfo();
			EnchantMain.mode = EnchantMain.ENCHANT_MODE.MIX;
			EnchantMain.TargetCharacterData = data_;
			LobbySceneBase.SwitchSceneAsync(LobbyScene.Enchant, false);
			return;
		}
		string text = Localization.Localize("ERROR" + num);
		if (num == 9)
		{
			text = string.Format(text, CharacterDataManager.GetMaxLevel(data_.character));
		}
		else if (num == 10)
		{
			text = string.Format(text, CharacterDataManager.GetMaxEnhance(data_.character));
		}
		PopupUI.instance.ShowOk(text);
	}

	private void RunEquip()
	{
		if (!FriendManager.CheckTutorialCleared(TUTORIAL_STEP.GROWTH))
		{
			TooltipUI.Show(Localization.Localize("GROWTH_TUTO_WARNING1"));
		}
		else
		{
			equipCamera.gameObject.SetActive(true);
		}
	}

	private void RunLevelUp()
	{
		// Refused at max level. Otherwise the confirm text shows GetRandomLevelUpCash for the
		// current level, and OK calls SendRandomLevelUp on this object by name.
		if (data_.level >= CharacterDataManager.GetMaxLevel(data_.character))
		{
			PopupUI.instance.ShowOk(Localization.Localize("ERROR12"));
		}
		else
		{
			PopupUI.instance.ShowOkCancel(string.Format(Localization.Localize("LOBBY7"), CommonData.GetRandomLevelUpCash(data_.level)), base.gameObject, "SendRandomLevelUp");
		}
	}

	private void RunSell()
	{
		// A character in any of the three party slots cannot be sold; otherwise OK on the confirm
		// popup calls SendSellCharacter.
		if (IsUsingCharacter())
		{
			PopupUI.instance.ShowOk(Localization.Localize("ERROR17"));
		}
		else
		{
			PopupUI.instance.ShowOkCancel(string.Format(Localization.Localize("LOBBY10"), data_.name, data_.price), base.gameObject, "SendSellCharacter");
		}
	}

	private void RunHistory()
	{
		// Ignored while a scene switch is pending, so a second tap does not start another switch.
		if (!LobbySceneBase.instance.isWaitForSwitchScene)
		{
			Debug.Log("ManagerFromHistory");
			CloseCharacterInfo();
			HistoryMain.SetOpenPathCharacter(data_.character);
			LobbySceneBase.SwitchSceneAsync(LobbyScene.History, false);
		}
	}

	private bool IsUsingCharacter()
	{
		// A character counts as in use when its csn matches the player's csn, slot2csn or
		// slot3csn.
		return data_.csn == FriendManager.myData.csn || data_.csn == FriendManager.myData.slot2csn || data_.csn == FriendManager.myData.slot3csn;
	}

	private int IsMixableCharacter()
	{
		// Checks run in a fixed order, and the first failure is returned: 11 grade at or above
		// getMobGradeMax, 8 in use, 9 below max level, 10 below max enhance, 0 when all pass. A
		// grade-capped character sitting in a slot therefore reports 11, not 8.
		if (data_.grade >= UnlockManager.getMobGradeMax())
		{
			return 11;
		}
		if (IsUsingCharacter())
		{
			return 8;
		}
		if (data_.level < CharacterDataManager.GetMaxLevel(data_.character))
		{
			return 9;
		}
		if (data_.enchant_lv < CharacterDataManager.GetMaxEnhance(data_.character))
		{
			return 10;
		}
		return 0;
	}

	private void RunSummonCharacter()
	{
		SummonsData characterSummonsData = FriendManager.GetCharacterSummonsData(characterSummonIdx_);
		// Does nothing when no summons data exists for the stored index. Otherwise the summons
		// info panel is hidden before the summons UI opens with the reward, needed and held
		// counts.
		if (characterSummonsData != null)
		{
			infoSummonCamera.gameObject.SetActive(false);
			SummonsUI.ShowCharacter(characterSummonsData.rewardIndex, characterSummonsData.needCount, characterSummonsData.haveCount);
		}
	}

	private void RunSummonEquipment()
	{
		SummonsData equipmentSummonsData = FriendManager.GetEquipmentSummonsData(equipmentSummonIdx_);
		if (equipmentSummonsData != null)
		{
			infoSummonCamera.gameObject.SetActive(false);
			SummonsUI.ShowEquipment(equipmentSummonsData.rewardIndex, equipmentSummonsData.needCount, equipmentSummonsData.haveCount);
		}
	}

	private void CloseEquipmentInfo()
	{
		equipCamera.gameObject.SetActive(false);
		MissionSuccessPopupUI.instance.Show();
	}

	private void OnStepStart(TutorialData data)
	{
		// Steps 598, 608 and 609 load or adjust the tutorial character. Steps 599 and 610 dim the
		// screen and cut out the enhance or evolve button. Step 710 passes through default, leaves
		// the switch, cuts out the equip button and swaps in the equipment tutorial character.
		// Other steps return with no effect, and cutouts are skipped when the panel has no
		// MyCharacterInfo.
		switch (data.step)
		{
		default:
			if (data.step != 710)
			{
				return;
			}
			break;
		case 608:
			SetTutorialGrowthCharEnchantInfo();
			return;
		case 609:
			SetTutorialGrowthCharEvolveInfo();
			return;
		case 610:
		{
			MyCharacterInfo componentInChildren2 = infoCamera.GetComponentInChildren<MyCharacterInfo>();
			if (componentInChildren2 != null)
			{
				TutorialUI.OnDim(true, false);
				TutorialUI.OnCutout0(true, new Vector3(164f, 44f, 0f), componentInChildren2.uiButtonEvolve.transform.position);
			}
			return;
		}
		case 598:
			SetTutorialGrowthCharInfo();
			return;
		case 599:
		{
			MyCharacterInfo componentInChildren = infoCamera.GetComponentInChildren<MyCharacterInfo>();
			if (componentInChildren != null)
			{
				TutorialUI.OnDim(true, false);
				TutorialUI.OnCutout0(true, new Vector3(164f, 44f, 0f), componentInChildren.uiButtonEnhance.transform.position);
			}
			return;
		}
		}
		MyCharacterInfo componentInChildren3 = infoCamera.GetComponentInChildren<MyCharacterInfo>();
		if (componentInChildren3 != null)
		{
			TutorialUI.OnDim(true, false);
			TutorialUI.OnCutout0(true, new Vector3(164f, 44f, 0f), componentInChildren3.uiButtonEquip.transform.position);
		}
		SetTutorialGrowthCharEquipInfo();
	}

	private void OnStepEnd(TutorialData data)
	{
		// The ends of steps 599 and 610 enter the Enchant scene in enchant or evolve mode with
		// data_ as target. The end of 710 opens the equipment panel, and other steps are ignored.
		switch (data.step)
		{
		case 599:
			ProgressUI.instance.Show();
			EnchantMain.mode = EnchantMain.ENCHANT_MODE.ENCHANT;
			EnchantMain.TargetCharacterData = data_;
			LobbySceneBase.SwitchSceneAsync(LobbyScene.Enchant, false);
			break;
		case 710:
			equipCamera.gameObject.SetActive(true);
			break;
		case 610:
			ProgressUI.instance.Show();
			EnchantMain.mode = EnchantMain.ENCHANT_MODE.EVOLVE;
			EnchantMain.TargetCharacterData = data_;
			LobbySceneBase.SwitchSceneAsync(LobbyScene.Enchant, false);
			break;
		}
	}

	private void SetTutorialGrowthCharInfo()
	{
		// Replaces data_ with a new tutorial character at enchant 0. The later tutorial setup
		// methods edit this object rather than an owned character, and they dereference data_, so
		// this must run first.
		if (!infoCamera.gameObject.activeSelf)
		{
			infoCamera.gameObject.SetActive(true);
		}
		CharacterData characterData = new CharacterData();
		characterData.character = CharacterId.TutorialTargetEvolve;
		characterData.enchant_lv = 0;
		data_ = characterData;
		RefreshCharInfo();
	}

	private void SetTutorialGrowthCharEnchantInfo()
	{
		data_.enchant_lv = 1;
		RefreshCharInfo();
	}

	private void SetTutorialGrowthCharEvolveInfo()
	{
		// Shows the tutorial character fully enchanted at level 30 for the evolve step.
		data_.level = 30;
		data_.enchant_lv = CharacterDataManager.GetMaxEnhance(data_.character);
		RefreshCharInfo();
	}

	private void SetTutorialGrowthCharEquipInfo()
	{
		data_.character = CharacterId.TutorialTargetEquipment;
		data_.level = 0;
		data_.enchant_lv = 0;
		RefreshCharInfo();
	}

	private void RefreshCharInfo()
	{
		MyCharacterInfo componentInChildren = infoCamera.GetComponentInChildren<MyCharacterInfo>();
		// Does nothing when the info panel has no MyCharacterInfo child; otherwise it pushes data_
		// and redraws.
		if (componentInChildren != null)
		{
			componentInChildren.data = data_;
			componentInChildren.Refresh();
		}
	}

	private void SendSellCharacter()
	{
		// The info panel is hidden before the request. The reply goes to the callbacks named here
		// on this object.
		infoCamera.gameObject.SetActive(false);
		string cmd = "sellcharacter?csn=" + data_.csn;
		WWWUtil.instance.Get(cmd, base.gameObject, "onSuccessSell", "LoadTitle");
	}

	private void onSuccessSell(string text)
	{
		// Keys are read token by token in any order. Missing keys leave the defaults: coin change
		// 0, grade 1, csn 0.
		int num = 0;
		int num2 = 1;
		int csn = 0;
		JsonReader jsonReader = new JsonReader(text);
		while (jsonReader.Read())
		{
			if (JsonUtil.IsPropertyName(jsonReader, "coin"))
			{
				int valueInt = JsonUtil.GetValueInt(jsonReader);
				// The change is taken before myData.coin is overwritten. For example, 1000 held
				// and a reply of 1250 gives 250.
				num = valueInt - FriendManager.myData.coin;
				Plugins.thirdparty.trackCoin(valueInt);
				FriendManager.myData.coin = valueInt;
			}
			else if (JsonUtil.IsPropertyName(jsonReader, "csn"))
			{
				csn = JsonUtil.GetValueInt(jsonReader);
				// The grade is read before RemoveMyCharacter drops the entry.
				num2 = FriendManager.GetMyCharacterData(csn).grade;
				FriendManager.RemoveMyCharacter(csn);
			}
			else if (JsonUtil.IsPropertyName(jsonReader, "del_weapon_isn"))
			{
				// Each of the four del_*_isn keys removes the inventory item with that id.
				FriendManager.RemoveInventory(JsonUtil.GetValueLong(jsonReader));
			}
			else if (JsonUtil.IsPropertyName(jsonReader, "del_armor_isn"))
			{
				FriendManager.RemoveInventory(JsonUtil.GetValueLong(jsonReader));
			}
			else if (JsonUtil.IsPropertyName(jsonReader, "del_necklace_isn"))
			{
				FriendManager.RemoveInventory(JsonUtil.GetValueLong(jsonReader));
			}
			else if (JsonUtil.IsPropertyName(jsonReader, "del_ring_isn"))
			{
				FriendManager.RemoveInventory(JsonUtil.GetValueLong(jsonReader));
			}
			else if (JsonUtil.IsPropertyName(jsonReader, "total_coin"))
			{
				Plugins.GameCenter.ReportScore(PluginsGameCenter.eLeaderBoardID.CumulativeGold, JsonUtil.GetValueInt(jsonReader));
			}
		}
		// Events are sent after local data has changed, so listeners see the updated coins and
		// character list.
		SingletonMono<EventManager>.Instance.dispatchEvent(new CustomEventObj(CustomEventObj.UI_UPDATE));
		CustomEventObj customEventObj = new CustomEventObj(CustomEventObj.UI_SELL_CHARACTER);
		customEventObj.arguments.Add("csn", csn);
		SingletonMono<EventManager>.Instance.dispatchEvent(customEventObj);
		AudioManager.PlaySFX("sale");
		NMLog.SellChar(csn, num2, num);
	}
}
