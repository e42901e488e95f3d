/*
 * Builds the scrollable list of material candidates for the enchant screen from the player's
 * characters or inventory, filtered by EnchantMain's mode and target. ResetList only raises a
 * flag; Update then starts WaitResetList, which after 0.2 seconds calls one of three builders, all
 * drawing cells from the PrefabPool created in Awake. The enchant and equipment builders let the
 * UIGrid place cells. The evolve builder lays out an evolve group and a compose group by hand
 * under header objects and resizes the drag collider. EventManager events either rebuild the
 * enchant list or refresh existing cells.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EnchantCharacterList : MonoBehaviour
{
	public static string UPDATE_SELECT = "UPDATE_SELECT";
	public GameObject prefab;
	public UIGrid grid;
    
	private List<CharacterData> dataList_ = new List<CharacterData>();
	private List<InventoryData> dataList_Equip = new List<InventoryData>();

	private bool isStarted_;
	private bool isSortByLevel_ = true;
	/// <summary>
	/// Columns per row in the evolve layout.
	/// </summary>
	static int CELL_MAX_COUNT = 3;

	private const int EVOLVE_GUIDE_HEIGHT = -318;	//진화가이드 display 커질 때 있어야 될 Height
	/// <summary>
	/// Horizontal step between columns in the evolve layout; ResetList_evolve also starts its
	/// vertical layout from this value.
	/// </summary>
	static float CELL_WIDTH = 228;
	static float CELL_HIEGHT = 280;
	static float BAR_HEIGHT = 70;

	/// <summary>
	/// The evolve builder splits candidates into these two lists, then appends both to dataList_ so
	/// GetCharacterSlot indexes cells in display order.
	/// </summary>
	private List<CharacterData> dataList_evolve = new List<CharacterData>();
	private List<CharacterData> dataList_compose = new List<CharacterData>();
	public GameObject objEvolve;
	public GameObject objCompose;
	public GameObject objDragPanel;
	public GameObject objEvolveGuide;

	void Awake()
	{
		// The pool is filled with 50 instances before the grid draws pooled cells.
		grid.usePrefabPool = true;
		PrefabPool.Create(prefab, 50);
	}
    
	void Start()
	{
		isStarted_ = true;
        
		// UpdateList rebuilds after an enchant result, and UpdateListSelectSlot refreshes existing
		// cells when UPDATE_SELECT is dispatched.
		SingletonMono<EventManager>.Instance.addEventListener(CustomEventObj.UI_ENCHANT_RESULT, gameObject, "UpdateList");
		SingletonMono<EventManager>.Instance.addEventListener(UPDATE_SELECT, gameObject, "UpdateListSelectSlot");
		ResetList();
	}
    
	void OnEnable()
	{
		if (!isStarted_)
			return;
        
		// Returning from Shop or History keeps the chosen source slots; any other entry clears
		// them before the list is rebuilt.
		if (!LobbySceneBase.IsPrevScene(LobbyScene.Shop) && !LobbySceneBase.IsPrevScene(LobbyScene.History)) {
			if (EnchantMain.instance.sourceCharacterSlots)
				EnchantMain.instance.sourceCharacterSlots.RemoveAllCharacterSlot();
            
			if (EnchantMain.instance.sourceEquipmentSlots)
				EnchantMain.instance.sourceEquipmentSlots.RemoveAllCharacterSlot();
		}
		ResetList();
        
	}
    
	void OnDisable()
	{
		// Clearing on disable leaves the grid empty until the next rebuild.
		if(grid)
			grid.Clear();
	}
    
	void OnDestroy()
	{
		PrefabPool.Clear(prefab);
	}
    
	/*
     * 로컬 처리를 위한 로직.
     */
	bool updateFlag = false;
    
	void Update()
	{
		// Repeated ResetList calls in one frame collapse into a single rebuild. The flag also
		// stays set while the object is inactive, so the rebuild waits until it is active.
		if (updateFlag && gameObject.activeSelf) {
			updateFlag = false;
			StartCoroutine("WaitResetList");
		}
	}
    
	public void ResetList()
	{
		updateFlag = true;
	}


	IEnumerator WaitResetList()
	{
		// After a 0.2 second wait, EVOLVE and EQUIPMENT modes use their own builders and every
		// other mode uses the enchant builder.
		yield return new WaitForSeconds(0.2f);
		if (EnchantMain.mode == EnchantMain.ENCHANT_MODE.EVOLVE)
			ResetList_evolve();
		else if (EnchantMain.mode == EnchantMain.ENCHANT_MODE.EQUIPMENT)
			ResetList_EquipmentEnchant();
		else
			ResetList_enchant();
	}


	void UpdateListSelectSlot(CustomEventObj evt)
	{
		if(EnchantMain.mode == EnchantMain.ENCHANT_MODE.EQUIPMENT) 
		{
			EquipmentListSlot[] list = grid.GetComponentsInChildren<EquipmentListSlot>(true);
			foreach(var cl in list)
			{
				cl.UpdateUI();
			}
		} else {
			CharacterListSlot[] list = grid.GetComponentsInChildren<CharacterListSlot>(true);
			foreach(var cl in list)
			{
				cl.UpdateUI();
			}
		}
	}
    
	void UpdateList(CustomEventObj evt)
	{
		// Rebuilds the enchant list immediately, without the delay or the mode check that
		// ResetList applies.
		ResetList_enchant();
	}

	bool IsEnchantableCharacter(CharacterData data) {
		// Characters in any of the player's three slots (csn, slot2csn, slot3csn) are never
		// offered.
		if(IsUsingCharacter(data))
			return false;

		if(EnchantMain.mode == EnchantMain.ENCHANT_MODE.SINGLE) {		// 강화
			if(data.csn != EnchantMain.TargetCharacterData.csn)
				return true;
			return false;
		} else if(EnchantMain.mode == EnchantMain.ENCHANT_MODE.EVOLVE) {	// 진화
			// Evolve requires the target itself to be out of those slots, and the material must
			// match the target's grade, enchant level and level exactly.
			if(IsUsingCharacter(EnchantMain.TargetCharacterData))
				return false;
				
			if(data.csn != EnchantMain.TargetCharacterData.csn && data.grade == EnchantMain.TargetCharacterData.grade && data.enchant_lv == EnchantMain.TargetCharacterData.enchant_lv && data.level == EnchantMain.TargetCharacterData.level)
				return true;
			return false;
		} else if(EnchantMain.mode == EnchantMain.ENCHANT_MODE.MIX) {
			// Mix accepts same-grade characters that are at the target character's maximum level
			// and at their own maximum enhance level.
			if(data.csn == EnchantMain.TargetCharacterData.csn)
				return false;
			
			if(EnchantMain.TargetCharacterData.grade != data.grade)
				return false;
			
			if(data.level < CharacterDataManager.GetMaxLevel(EnchantMain.TargetCharacterData.character))
				return false;
			
			if(data.enchant_lv < CharacterDataManager.GetMaxEnhance(data.character))
				return false;
			
			return true;
		} else {
			// Remaining modes accept any other character of the target's grade.
			if(data.csn == EnchantMain.TargetCharacterData.csn)
				return false;
			
			if(data.grade != EnchantMain.TargetCharacterData.grade)
				return false;

			return true;
		}
	}

	bool IsEnchantableEquipment(InventoryData data) {
		// Equipped items are excluded. Only EQUIPMENT mode accepts items, and then any item other
		// than the target.
		if(data.equipped)
			return false;

		if(EnchantMain.mode == EnchantMain.ENCHANT_MODE.EQUIPMENT) {		// 장비 강화
			if(data.isn != EnchantMain.TargetEquipmentData.isn)
				return true;
			return false;
		} else {
			return false;
		}
	}
			
	bool IsUsingCharacter(CharacterData data)
	{

		return data.csn == FriendManager.myData.csn || data.csn == FriendManager.myData.slot2csn || data.csn == FriendManager.myData.slot3csn;

	}

	void SortByLevel(bool isActive)
	{
		// Only a change of sort mode triggers a rebuild.
		if (isSortByLevel_ != isActive) {
			isSortByLevel_ = isActive;
			ResetList();
		}
	}

	void TutorialEnchantOrMixReady()
	{
		// Expects the list to hold at least one entry, and dispatches a click on the first one for
		// the tutorial.
		CharacterData data = dataList_[0];
        
		CustomEventObj evt = new CustomEventObj(CustomEventObj.UI_CLICK_CHARACTER);
		evt.arguments.Add("data", data);
		evt.arguments.Add("scene", LobbySceneBase.GetCurrentScene());
        
		SingletonMono<EventManager>.Instance.dispatchEvent(evt);
	}

	/// <summary>
	/// Comparator for List.Sort: enchant characters come before others, then higher grade, then
	/// higher level, then names in ascending order.
	/// </summary>
	public static int SortByGrade(CharacterData d1, CharacterData d2)
	{
		var g1 = CharacterDataManager.GetCharacterGrade(d1.character);
		var g2 = CharacterDataManager.GetCharacterGrade(d2.character);
		var isEnchant1 = CharacterDataManager.IsEnchantCharacter(d1.character);
		var isEnchant2 = CharacterDataManager.IsEnchantCharacter(d2.character);
		if (isEnchant1 || isEnchant2) {
			if (isEnchant1 && isEnchant2 == false) {
				return -1;
			} else if (isEnchant1 == false && isEnchant2) {
				return 1;
			}
		}

		if (g1 > g2) {
			return -1;
		} else if (g1 < g2) {
			return 1;
		} else {
			if (d1.level > d2.level)
				return -1;
			else if (d1.level < d2.level)
				return 1;
			else
				return string.Compare(CharacterDataManager.GetCharacterName(d1.character), CharacterDataManager.GetCharacterName(d2.character));
		}
	}

	/// <summary>
	/// Same as SortByGrade but compares level before grade, so a level 40 grade 3 character sorts
	/// ahead of a level 30 grade 5 one.
	/// </summary>
	public static int SortByLevel(CharacterData d1, CharacterData d2)
	{
		var g1 = CharacterDataManager.GetCharacterGrade(d1.character);
		var g2 = CharacterDataManager.GetCharacterGrade(d2.character);
		var isEnchant1 = CharacterDataManager.IsEnchantCharacter(d1.character);
		var isEnchant2 = CharacterDataManager.IsEnchantCharacter(d2.character);
		if (isEnchant1 || isEnchant2) {
			if (isEnchant1 && isEnchant2 == false) {
				return -1;
			} else if (isEnchant1 == false && isEnchant2) {
				return 1;
			}
		}

		if (d1.level > d2.level) {
			return -1;
		} else if (d1.level < d2.level) {
			return 1;
		} else {
			if (g1 > g2)
				return -1;
			else if (g1 < g2)
				return 1;
			else
				return string.Compare(CharacterDataManager.GetCharacterName(d1.character), CharacterDataManager.GetCharacterName(d2.character));
		}
	}

	public CharacterData GetCharacterSlot(int slot)
	{
		// Indices at or beyond the count return null.
		if (dataList_.Count > slot)
			return dataList_[slot];
		return null;
	}
    
	public void ResetList_enchant()
	{
		grid.ClearImmediate();
		dataList_.Clear();
        
		PrefabPool.Reset(prefab);

		// During the growth tutorial, two placeholder entries with csn 0 and 1 replace the real
		// data and are left unsorted.
		if (FriendManager.IsTutorialPlaying(TUTORIAL_STEP.GROWTH)) {
			var data = new CharacterData();
			data.character = CharacterId.TutorialEnchant;
			data.level = 1;
			data.enchant_lv = 0;
			data.csn = 0;
			dataList_.Insert(0, data);
			
			data = new CharacterData();
			data.character = CharacterId.TutorialEnchant;
			data.level = 1;
			data.enchant_lv = 0;
			data.csn = 1;
			dataList_.Insert(1, data);
		} else {
			foreach (var data in FriendManager.myData.character_list)
				if (IsEnchantableCharacter(data))
					dataList_.Add(data);

			if (isSortByLevel_) {
				// The method group resolves to the static comparison overload, not to the private
				// SortByLevel(bool).
				dataList_.Sort(SortByLevel);
			} else {
				dataList_.Sort(SortByGrade);
			}
		}
        

		for (int i = 0; i < dataList_.Count; i++) {
			GameObject obj = PrefabPool.Get(prefab);

			
			CommonUtil.ChangeLayer(obj, gameObject.layer);
			// Each pooled cell is parented here and reset to zero position and unit scale, so
			// grid.Reposition can lay it out.
			obj.transform.parent = transform;
			obj.transform.localPosition = Vector3.zero;
			obj.transform.localScale = Vector3.one;

			CharacterListSlot slot = obj.GetComponent<CharacterListSlot>();
			slot.SetData(dataList_[i]);
		}
        
		grid.Reposition();
        
		// Resets the scroll position after the content has changed.
		UIDraggablePanel panel = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
		panel.ResetPosition();

	}

	public void ResetList_EquipmentEnchant()
	{
		grid.ClearImmediate();
		dataList_Equip.Clear();

		PrefabPool.Reset(prefab);


		// The equipment list is not sorted and keeps inventory order.
		foreach (var data in FriendManager.myData.inventory_list)
			if (IsEnchantableEquipment(data))
				dataList_Equip.Add(data);

        
		for (int i = 0; i < dataList_Equip.Count; i++) {
			GameObject obj = PrefabPool.Get(prefab);

			
			CommonUtil.ChangeLayer(obj, gameObject.layer);
			obj.transform.parent = transform;
			obj.transform.localPosition = Vector3.zero;
			obj.transform.localScale = Vector3.one;

			EquipmentListSlot slot = obj.GetComponent<EquipmentListSlot>();
			slot.SetData(dataList_Equip[i]);
		}
        
		grid.Reposition();
        
		UIDraggablePanel panel = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
		panel.ResetPosition();

	}

	void ResetList_evolve ()
	{
		grid.ClearImmediate();
		dataList_evolve.Clear();
		dataList_compose.Clear();
		// dataList_ is refilled below from the evolve entries and then the compose entries, in
		// display order.
		dataList_.Clear();
		
		PrefabPool.Reset(prefab);

		if (objCompose)
			objCompose.SetActive(false);

		// The tutorial shows one evolve placeholder and one compose placeholder.
		if (FriendManager.IsTutorialPlaying(TUTORIAL_STEP.GROWTH)) {
			var data = new CharacterData();
			data.character = CharacterId.TutorialTargetEvolve;
			data.level = 30;
			data.enchant_lv = 2;
			data.csn = 0;
			dataList_evolve.Insert(0, data);
			
			data = new CharacterData();
			data.character = CharacterId.TutorialTargetCompose;
			data.level = 30;
			data.enchant_lv = 2;
			data.csn = 1;
			dataList_compose.Insert(0, data);
		} else {
			foreach (var data in FriendManager.myData.character_list) {
				if (IsEnchantableCharacter(data)) {
					// CommonUtil.IsEvolve decides which section each eligible character goes to.
					if (CommonUtil.IsEvolve(EnchantMain.TargetCharacterData, data))
						dataList_evolve.Add(data);
					else
						dataList_compose.Add(data);
				}
			}
		}
        
		// This variable carries vertical positions: it starts at 228 and becomes each header's y.
		float cellWidth = CELL_WIDTH;
		Vector3 startPos = new Vector3(-215, 0, 0);
		Vector3 scale = Vector3.one;
		float height = GetTotalHeight();
		if (objDragPanel) {
			BoxCollider boxCollider = objDragPanel.GetComponent<BoxCollider>();
			if (boxCollider) {
				Vector3 center = boxCollider.center;
				Vector3 size = boxCollider.size;
				// The collider spans the content height with its center shifted down. For example,
				// a height of 980 gives a center y of 30 − 490 = −460.
				center.y = 30 + (height / 2) * -1;	//-(bar 높이 70 / 2)
				size.y = height;		//(bar 높이 70)
				boxCollider.center = center;
				boxCollider.size = size;
			}
		}
		// With a null list GetBarForceHeight returns its input unchanged, so the evolve header
		// sits at y 228.
		cellWidth = GetBarForceHeight(cellWidth, null);
		objEvolve.transform.localPosition = new Vector3(-200, cellWidth, -2);

		if (dataList_evolve.Count != 0 && objEvolve) {
			if (objEvolveGuide)
				objEvolveGuide.SetActive(false);
			// The first evolve row sits 380 below the header: 228 − 380 = −152.
			startPos.Set(-215, GetBarNextCellHeight(cellWidth), 0);

			for (int i = 0; i < dataList_evolve.Count;) {
				SetPrefabPoolObject(startPos, scale, dataList_evolve[i]);
				dataList_.Add(dataList_evolve[i]);

				// After every third cell the row wraps to x −215 and moves down 280; otherwise x
				// advances by 228. This gives columns at −215, 13 and 241.
				if (++i % CELL_MAX_COUNT == 0) {
					startPos.x = -215;
					startPos.y -= CELL_HIEGHT;
				} else 
					startPos.x += CELL_WIDTH;
			}
		} else {
			if (objEvolveGuide)
				objEvolveGuide.SetActive(true);
		}

		if (dataList_compose.Count != 0 && objCompose) {
			// The compose header goes below the evolve section. With 4 evolve entries, ceil(4/3) =
			// 2 rows gives 228 − (70 + 560) = −402; with no evolve entries it drops by the guide
			// height to −90.
			cellWidth = GetBarForceHeight(cellWidth, dataList_evolve);
			objCompose.transform.localPosition = new Vector3(-200, cellWidth, -2);
			objCompose.SetActive(true);
			startPos.Set(-215, GetBarNextCellHeight(cellWidth), 0);
			for (int i = 0; i < dataList_compose.Count;) {
				SetPrefabPoolObject(startPos, scale, dataList_compose[i]);
				dataList_.Add(dataList_compose[i]);
				
				if (++i % CELL_MAX_COUNT == 0) {
					startPos.x = -215;
					startPos.y -= CELL_HIEGHT;
				} else 
					startPos.x += CELL_WIDTH;

			}
		} else {
			if (objCompose)
				objCompose.SetActive(false);
		}
		UIDraggablePanel panel = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
		Transform parentTransform = panel.transform;
		Vector3 pos = parentTransform.localPosition;
		// The panel's x is forced to 640 before ResetPosition.
		pos.Set(640, pos.y, pos.z);
		parentTransform.localPosition = pos;
		panel.ResetPosition();
	}

	void SetPrefabPoolObject(Vector3 pos, Vector3 size, CharacterData data)
	{
		GameObject obj = PrefabPool.Get(prefab);
		CommonUtil.ChangeLayer(obj, gameObject.layer);
		obj.transform.parent = transform;
		obj.transform.localPosition = pos;
		obj.transform.localScale = size;
		obj.gameObject.SetActive(true);
		CharacterListSlot slot = obj.GetComponent<CharacterListSlot>();
		slot.SetData(data);
	}

	/// <summary>
	/// A non-empty list moves y down by one bar plus its rows. An empty evolve list moves it by
	/// EVOLVE_GUIDE_HEIGHT, and otherwise y is returned unchanged.
	/// </summary>
	float GetBarForceHeight(float y, List<CharacterData> list)
	{
		float tmpBarHeight = y;
		if (list != null && list.Count > 0) {
			float CellDivisionCount = Mathf.Ceil(list.Count / (float)CELL_MAX_COUNT);
			tmpBarHeight = y - (BAR_HEIGHT + (CELL_HIEGHT * CellDivisionCount));
		} else if (list == dataList_evolve && list.Count == 0) {
			tmpBarHeight = y + EVOLVE_GUIDE_HEIGHT;
		}

		return tmpBarHeight;
	}

	float GetBarNextCellHeight(float y)
	{
		return y - (CELL_HIEGHT + 100);
	}

	/// <summary>
	/// For example, 4 evolve and 2 compose entries give (70 + 2×280) + (70 + 280) = 980. With no
	/// evolve entries, that section counts 70 + 318 = 388 for the guide.
	/// </summary>
	float GetTotalHeight()
	{
		float total = 0;
		if (dataList_evolve.Count > 0) {
			total += BAR_HEIGHT + (Mathf.Ceil(dataList_evolve.Count / (float)CELL_MAX_COUNT) * CELL_HIEGHT);
		} else {
			total += BAR_HEIGHT + Mathf.Abs(EVOLVE_GUIDE_HEIGHT);
		}
		 
		if (dataList_compose.Count > 0) {
			total += BAR_HEIGHT + (Mathf.Ceil(dataList_compose.Count / (float)CELL_MAX_COUNT) * CELL_HIEGHT);
		}
		return total;
	}
	
	
}
