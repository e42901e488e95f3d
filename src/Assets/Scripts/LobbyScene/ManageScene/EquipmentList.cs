/*
 * Lists the player's equipment items in a grid. In an equipment setting scene it also shows the
 * selected character's four equipped items and whether their set ids match. Enabling raises
 * update_, and the next Update rebuilds the header and the list once. The UI_EQUIP event removes
 * the given object and rebuilds as well. CheckEquipList decides which inventory items appear and
 * SortFunc orders them. During the GROWTH tutorial, the list is replaced by a fixed item driven by
 * OnStepStart and OnStepEnd.
 */
using UnityEngine;
using System.Collections.Generic;

public class EquipmentList : MonoBehaviour
{
	public Transform closeButton;
	public GameObject prefab;

	public ManageCharacterList characterList;
	public UISprite iconSprite;
	public UILabel nameLabel;
	public UILabel countLabel;

	public EquipmentSlot weaponSlot;
	public EquipmentSlot armorSlot;
	public EquipmentSlot necklaceSlot;
	public EquipmentSlot ringSlot;

	public UICamera equipPopup;
	public bool bFilterEquip = true;
	/// <summary>
	/// When set, items are listed only in an equipment setting scene and only if they have equip
	/// data.
	/// </summary>
	public bool bFilterGrade;

	LobbyScene lobbyScene_;
	/// <summary>
	/// Set in OnEnable and consumed by the next Update, so the rebuild happens once, a frame after
	/// enabling.
	/// </summary>
	bool update_;
	UICustomGrid grid_;

	void Awake()
	{
		grid_ = GetComponent<UICustomGrid>();
	}

	void Start()
	{
		SingletonMono<EventManager>.Instance.addEventListener(CustomEventObj.UI_EQUIP, gameObject, "UpdateEquipment");
		lobbyScene_ = LobbySceneBase.GetCurrentScene();

		if( !UnlockManager.isOpenAccessory() ) {
			HideAccessorySlot();
		}
	}

	void OnEnable()
	{
		update_ = true;
		
		if( FriendManager.IsTutorialPlaying(TUTORIAL_STEP.GROWTH) ) {
			TutorialUI.instance.SetEventListener(gameObject);
		}
	}

	void Update()
	{
		if (CommonUtil.IsBackKeyPressed(gameObject))
		{
			// The back key closes the nearest parent UICamera object.
			NGUITools.FindInParents<UICamera>(gameObject).gameObject.SetActive(false);
		}

		if (update_)
		{
			UpdateUI();
			UpdateList();
			update_ = false;
		}
	}

	void OnDisable()
	{
		grid_.Clear ();
	}
	
	void UpdateUI()
	{
		// tutorial 
		if( FriendManager.IsTutorialPlaying(TUTORIAL_STEP.GROWTH) ) {
			int target_character_id = CharacterId.TutorialTargetEquipment;
			nameLabel.text = CharacterDataManager.GetCharacterName(target_character_id);
			CommonUtil.SetCharacterIcon(iconSprite, target_character_id);
			iconSprite.gameObject.SetActive(true);
		}
		// manage ready scene
		else if (CommonUtil.IsEquipmentSettingScene())
		{
			CharacterData data = GetCharacterData();
			nameLabel.text = data.name;
			CommonUtil.SetCharacterIcon(iconSprite, data.character);
			iconSprite.gameObject.SetActive(true);
			UpdateEquipment(data);
		}
		// only equipment setting info
		else
		{
			UpdateCount();
		}
	}

	/// <summary>
	/// Set flags pair weapon with armor and necklace with ring. A weapon and an armor both in set 7
	/// are flagged true together, while the necklace and ring are compared only with each other.
	/// </summary>
	void UpdateEquipment(CharacterData data)
	{
		UpdateCount();

		if (!CommonUtil.IsEquipmentSettingScene())
		{
			return;
		}

		if( null != weaponSlot ) {
			weaponSlot.SetItem(data.weapon_item_id, data.weapon_enchant_lv);
		}

		if( null != armorSlot ) {
			armorSlot.SetItem(data.armor_item_id, data.armor_enchant_lv);
		}

		if( null != necklaceSlot ) {
			necklaceSlot.SetItem(data.necklace_item_id, data.necklace_enchant_lv);
		}

		if( null != ringSlot ) {
			ringSlot.SetItem(data.ring_item_id, data.ring_enchant_lv);
		}

		int weaponSetId = EquipDataManager.GetSetId(data.weapon_item_id);
		int armorSetId = EquipDataManager.GetSetId(data.armor_item_id);
		int necklaceSetId = EquipDataManager.GetSetId(data.necklace_item_id);
		int ringSetId = EquipDataManager.GetSetId(data.ring_item_id);

		if( null != weaponSlot ) {
			weaponSlot.SetSetAbil(weaponSetId, weaponSetId == armorSetId);
		}

		if( null != armorSlot ) {
			armorSlot.SetSetAbil(armorSetId, weaponSetId == armorSetId);
		}

		if( null != necklaceSlot ) {
			necklaceSlot.SetSetAbil(necklaceSetId, necklaceSetId == ringSetId);
		}

		if( null != ringSlot ) {
			ringSlot.SetSetAbil(ringSetId, necklaceSetId == ringSetId);
		}
	}

	/// <summary>
	/// Counts listed items that are not equipped and shows the count against
	/// CommonUtil.MaxEquipmentCount.
	/// </summary>
	void UpdateCount()
	{
		int count = 0;
		foreach (InventoryData inventoryData in FriendManager.myData.inventory_list)
		{
			if (CheckEquipList(inventoryData))
			{
				if (!inventoryData.equipped)
				{
					++count;
				}
			}
		}	
		countLabel.text = string.Format(Localization.Localize("LOBBY26"), count, CommonUtil.MaxEquipmentCount);
	}

	void UpdateList()
	{
		// tutorial mode
		if( FriendManager.IsTutorialPlaying(TUTORIAL_STEP.GROWTH) ) {
			return;
		}

		List<object> list = new List<object>();
		foreach (InventoryData inventoryData in FriendManager.myData.inventory_list)
		{
			if (CheckEquipList(inventoryData))
			{
				if (GetCharacterData() != null)
				{
					// An item is marked equippable when the character's grade is at least the
					// item's grade. A grade 4 character and a grade 5 item give false.
					inventoryData.canEquipment = GetCharacterData().grade >= inventoryData.data.grade;
				}

				list.Add (inventoryData);
			}
		}
		
		// sort here, avoid frame drop for old device
		list.Sort(SortFunc);

		grid_.SetDataList (prefab, list);
		grid_.repositionNow = true;
		
		UIDraggablePanel panel = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
		panel.ResetPosition();
	}

	/// <summary>
	/// With bFilterGrade set, an item needs a character and equip data. It then passes when
	/// bFilterEquip is off or the item is unequipped, and an equipped item must also be worn by
	/// this character. Without bFilterGrade, an item is rejected only when bFilterEquip is set and
	/// the item is equipped.
	/// </summary>
	bool CheckEquipList(InventoryData data)
	{
		if (bFilterGrade)
		{
			if (GetCharacterData() != null && EquipDataManager.GetEquipData(data.item_id) != null)
			{
				if (( !bFilterEquip || (bFilterEquip && !data.equipped) ) 
				    && ( !data.equipped || (data.equipped && IsCharacterEquipment(data.isn)) ))
				{
					return true;
				}
			}
		
			return false;
		}
		
		if (!bFilterEquip || (bFilterEquip && !data.equipped))
		{
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// An item belongs to the character when its isn matches any of the four slot isns.
	/// </summary>
	bool IsCharacterEquipment(long isn)
	{
		if (GetCharacterData() == null)
		{
			return false;
		}

		if (GetCharacterData().weapon_isn == isn
		    || GetCharacterData().armor_isn == isn
		    || GetCharacterData().necklace_isn == isn
		    || GetCharacterData().ring_isn == isn)
		{
			return true;
		}

		return false;
	}
	
	void UpdateEquipment(CustomEventObj evt)
	{
		// The event must carry the removed row object under "dataToDelete".
		object obj = evt.arguments["dataToDelete"];
		grid_.DeleteObject (obj);
		UpdateUI();
		UpdateList();
	}

	/// <summary>
	/// With an empty grid, tells manageMain the tutorial equip succeeded. Otherwise it asks the
	/// first row to send its equip request.
	/// </summary>
	void EquipFirst()
	{
		GameObject item = grid_.GetItem (0);
		if (null == item)
		{
			LobbySceneBase.instance.manageMain.SendMessage("TutorialEquipSuccess");
		}
		else
		{
			item.SendMessage ("SendEquip");
		}
	}

	/// <summary>
	/// Orders rows: equipped first, then equippable, then main category ascending, grade descending
	/// and subcategory ascending. Two unequipped, equippable items in one main category with grades
	/// 5 and 3 put the grade 5 item first.
	/// </summary>
	public static int SortFunc(object o1, object o2)
	{
		InventoryData ivd1 = o1 as InventoryData;
		InventoryData ivd2 = o2 as InventoryData;

		if (ivd1.equipped && !ivd2.equipped) { return -1; }
		if (!ivd1.equipped && ivd2.equipped) { return 1; }

		if (ivd1.canEquipment && !ivd2.canEquipment) { return -1; }
		if (!ivd1.canEquipment && ivd2.canEquipment) { return 1; }

		if (ivd1.data.mainCategory < ivd2.data.mainCategory) { return -1; }
		if (ivd1.data.mainCategory > ivd2.data.mainCategory) { return 1; }

		if (ivd1.data.grade > ivd2.data.grade) { return -1; }
		if (ivd1.data.grade < ivd2.data.grade) { return 1; }
				
		if (ivd1.data.subCategory < ivd2.data.subCategory) { return -1; }
		if (ivd1.data.subCategory > ivd2.data.subCategory) { return 1; }
				
		return 0;
	}

	/// <summary>
	/// Moves the weapon and armor slots to the necklace and ring x positions, then hides those two.
	/// It does nothing unless all four slots are assigned.
	/// </summary>
	void HideAccessorySlot()
	{
		if( null == weaponSlot || null == armorSlot || null == necklaceSlot || null == ringSlot ) {
			return;
		}

		CommonUtil.SetLocalPositionX(weaponSlot.gameObject, necklaceSlot.transform.localPosition.x);
		CommonUtil.SetLocalPositionX(armorSlot.gameObject, ringSlot.transform.localPosition.x);
		necklaceSlot.gameObject.SetActive(false);
		ringSlot.gameObject.SetActive(false);
	}

	/// <summary>
	/// Returns null outside an equipment setting scene, and callers then treat the item as having
	/// no character.
	/// </summary>
	CharacterData GetCharacterData()
	{
		if (!CommonUtil.IsEquipmentSettingScene())
		{
			return null;
		}

		return FriendManager.GetMyCharacterData(characterList.csn);
	}

	/// <summary>
	/// GROWTH_4 shows the fixed tutorial item. GROWTH_5 also puts that item in the weapon slot and
	/// shows a count of 1.
	/// </summary>
	void OnStepStart(TutorialData data)
	{
		switch((TUTORIAL_STEP)data.step)
		{
		case TUTORIAL_STEP.GROWTH_4:
			UpdateTutoList();
			break;
		case TUTORIAL_STEP.GROWTH_5:
			weaponSlot.SetItem(1025, 0);
			countLabel.text = string.Format(Localization.Localize("LOBBY26"), 1, CommonUtil.MaxEquipmentCount);
			UpdateTutoList();
			break;
		}
	}

	void OnStepEnd(TutorialData data)
	{
		// At the end of GROWTH_6, closes the equip popup and hands tutorial events to the manage
		// or ready main object, whichever scene is current.
		if( TUTORIAL_STEP.GROWTH_6 == (TUTORIAL_STEP)data.step ) {
			equipPopup.gameObject.SetActive(false);

			// select button
			if( LobbySceneBase.IsCurrentScene(LobbyScene.Manage) ) {
				TutorialUI.instance.SetEventListener(LobbySceneBase.instance.manageMain);
			} else if( LobbySceneBase.IsCurrentScene(LobbyScene.Ready) ) {
				TutorialUI.instance.SetEventListener(LobbySceneBase.instance.readyMain);
			}
		} 
	}

	void UpdateTutoList()
	{
		// The single tutorial entry has only item_id set to 1025.
		InventoryData data = new InventoryData();
		data.item_id = 1025;

		List<object> list = new List<object>();
		list.Add(data);
		list.Sort(SortFunc);

		grid_.SetDataList (prefab, list);
		grid_.repositionNow = true;
		UIDraggablePanel panel = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
		panel.ResetPosition();
	}

}
