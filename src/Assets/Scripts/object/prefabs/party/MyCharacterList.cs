/*
 * Shows a grid of character slots built from a pooled prefab. In the UserMonsterInfo scene it
 * lists the characters from UserInfoMain; in any other scene it lists the player's own characters.
 * Awake sets up the pool, and Start registers for party-change and sell events and does the first
 * fill; after that, the list is rebuilt each time the object is re-enabled. Each fill sorts the
 * characters by level or by grade, with party members first, places one pooled slot per character
 * and updates the count label. A sell event removes only the matching slot and does not rebuild
 * the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class MyCharacterList : MonoBehaviour
{
	public GameObject prefab;
	public UILabel countLabel;

	/// <summary>
	/// Keeps OnEnable from filling the list before Start has run, since Start does the first fill
	/// itself.
	/// </summary>
	private bool isStarted_ = false;
	private UIGrid grid_;

	private bool isSortByLevel_ = true;

	public bool slotDragable = true;

	void Awake()
	{
		grid_ = GetComponent<UIGrid>();
		grid_.usePrefabPool = true;
		// Creates a pool of 50 instances up front; UpdateList draws its slots from this pool.
		PrefabPool.Create(prefab, 50);
	}

	void Start()
	{
		SingletonMono<EventManager>.Instance.addEventListener(CustomEventObj.UI_PARTY_CHANGED, gameObject, "UpdateList");
		SingletonMono<EventManager>.Instance.addEventListener(CustomEventObj.UI_SELL_CHARACTER, gameObject, "SellCharacterSlotUpdate");
		isStarted_ = true;
		UpdateList();
	}

	void OnEnable()
	{
		if(false == isStarted_) return;
		
		UpdateList();
	}

	void OnDisable()
	{
		// Clears the grid while the list is hidden; OnEnable rebuilds it.
		grid_.Clear();
	}

	void OnDestroy()
	{
		PrefabPool.Clear(prefab);
	}
	
	void OnBack()
	{
	}

	/// <summary>
	/// Switches back to level order without rebuilding; the next UpdateList applies it.
	/// </summary>
	public void Reset()
	{
		isSortByLevel_ = true;
	}

	public void UpdateList()
	{
		// Clears the grid and resets the pool before refilling, so slots from the previous fill
		// are reused instead of piling up under this transform.
		grid_.ClearImmediate();
		
		PrefabPool.Reset(prefab);

		List<CharacterData> characters = new List<CharacterData>();
		
		// The same scene test appears in GetCharacterCount and GetUsingSlot, so the list, the
		// count and the party ordering all describe the same user.
		if(!LobbySceneBase.IsCurrentScene(LobbyScene.UserMonsterInfo)){
			characters.AddRange(FriendManager.myData.character_list);
		}else{
			characters.AddRange(UserInfoMain.instance.character_list);
		}
		
		if(isSortByLevel_) characters.Sort(SortByLevel);
		else characters.Sort(SortByGrade);
		

		for(int i = 0; i < characters.Count; ++i)
		{
			CharacterDataManager.CheckDummyCharacter(characters[i]);
			
			GameObject obj = PrefabPool.Get(prefab);
			CommonUtil.ChangeLayer(obj, gameObject.layer);
			obj.transform.parent = transform;
			// Lays the slots out in three columns 114 apart and rows 140 apart going down; for
			// example, i = 4 gives column 1, row 1, at (114, -140).
			obj.transform.localPosition = new Vector3((i % 3) * 114, (i / 3) * -140, 0);
			obj.transform.localScale = Vector3.one;
			MyCharacterSlot script = obj.GetComponent<MyCharacterSlot>();
			script.isDragable = slotDragable;
			script.SetData(characters[i]);
		}
		
		grid_.repositionNow = true;
		// The scroll panel found here is used without a null check, so this list must sit under a
		// UIDraggablePanel.
		UIDraggablePanel scrollParent = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
		scrollParent.ResetPosition();

		UpdateCount();
    }

    private void SellCharacterSlotUpdate(CustomEventObj evt)
    {
		// The csn argument must be a boxed int. Only the first matching slot is removed and
		// returned to the pool. The count is read from the character list rather than the grid.
		int csn = (int)evt.arguments["csn"];
		for(int i = 0; i < grid_.GetItemCount(); ++i){
			GameObject obj = grid_.GetItem(i);
			
			MyCharacterSlot script = obj.GetComponent<MyCharacterSlot>();
			
			if(null != script && csn == script.csn){	
				grid_.DeleteItem(obj, false);
				
				PrefabPool.Collect(prefab, obj);
				
				UpdateCount();
				break;
			}
		}
    }
    
	// 캐릭터 칸 확장: 팝업의 확장 버튼이 SendExtendSlot 을 부른다.
	void ClickExtend()
	{
		InvenExtendPopupUI.Show(InvenExtendPopupUI.eTYPE.Character, gameObject, "SendExtendSlot");
	}

	void SendExtendSlot()
	{
		// WWWUtil calls back by method name, so renaming onSuccessExtendSlot breaks the reply
		// handling.
		WWWUtil.instance.Get("extendslot?type=" + (int)InvenExtendPopupUI.eTYPE.Character, gameObject, "onSuccessExtendSlot");
	}

	void onSuccessExtendSlot(string text)
	{
		FriendManager.ParseExtendSlot(text);
		UpdateCount();
	}

	private void UpdateCount()
	{
		// The label is optional; the localized format receives the current count and the maximum
		// count.
		if(null != countLabel){
			countLabel.text = string.Format(Localization.Localize("LOBBY16"), GetCharacterCount(), CommonUtil.MaxCharacterCount); 
		}
    }
    
    private int GetCharacterCount()
    {
		if(!LobbySceneBase.IsCurrentScene(LobbyScene.UserMonsterInfo)){
			return FriendManager.myData.character_list.Count;
		}else{
			return UserInfoMain.instance.character_list.Count;
		}
    }

	/// <summary>
	/// Toggles the sort mode and rebuilds only when the mode actually changes.
	/// characters.Sort(SortByLevel) picks the static comparison overload by its signature, not this
	/// one.
	/// </summary>
	private void SortByLevel(bool isActive)
	{
		if(isSortByLevel_ != isActive){
			isSortByLevel_ = isActive;
			UpdateList();
		}
	}

	/// <summary>
	/// Returns 1, 2 or 3 for the party slot that holds csn, and 0 when the character is not in the
	/// party.
	/// </summary>
	static private int GetUsingSlot(int csn)
	{
		if(!LobbySceneBase.IsCurrentScene(LobbyScene.UserMonsterInfo)){
			if(csn == FriendManager.myData.csn) return 1;
			else if(csn == FriendManager.myData.slot2csn) return 2;
			else if(csn == FriendManager.myData.slot3csn) return 3;
			else return 0;
		}else{
			return UserInfoMain.instance.GetUsingSlot(csn);
		}
	}

	/// <summary>
	/// Orders by party slot 1, 2, 3, then the rest; then non-enchant characters before enchant
	/// ones; then higher grade, higher level, and name ascending. For example, two non-party
	/// characters at grade 5 level 10 and grade 4 level 30: grade decides, so the grade 5 character
	/// comes first.
	/// </summary>
	static public int SortByGrade(CharacterData d1, CharacterData d2)
	{
		int d1Slot = GetUsingSlot(d1.csn);
		int d2Slot = GetUsingSlot(d2.csn);
		if(d1Slot != d2Slot)
		{
			if(d1Slot == 1) return -1;
			if(d2Slot == 1) return 1;
			if(d1Slot == 2) return -1;
			if(d2Slot == 2) return 1;
			if(d1Slot == 3) return -1;
			if(d2Slot == 3) return 1;
		}
		
		bool d1EnchantCharacter = CharacterDataManager.IsEnchantCharacter(d1.character);
		bool d2EnchantCharacter = CharacterDataManager.IsEnchantCharacter(d2.character);
		if(d1EnchantCharacter || d2EnchantCharacter){
			if(d1EnchantCharacter && !d2EnchantCharacter) return 1;
			if(!d1EnchantCharacter && d2EnchantCharacter) return -1;
		}

		int d1Grade = CharacterDataManager.GetCharacterGrade(d1.character);
		int d2Grade = CharacterDataManager.GetCharacterGrade(d2.character);
		if(d1Grade > d2Grade) return -1;
		if(d1Grade < d2Grade) return 1;
		
		if(d1.level > d2.level) return -1;
		if(d1.level < d2.level) return 1;

		return string.Compare(CharacterDataManager.GetCharacterName(d1.character), CharacterDataManager.GetCharacterName(d2.character));
	}

	/// <summary>
	/// Uses the same order as SortByGrade except that level is checked before grade; in that same
	/// example, the level 30 character comes first.
	/// </summary>
	static public int SortByLevel(CharacterData d1, CharacterData d2)
	{
		int d1Slot = GetUsingSlot(d1.csn);
		int d2Slot = GetUsingSlot(d2.csn);
		if(d1Slot != d2Slot)
		{
			if(d1Slot == 1) return -1;
			if(d2Slot == 1) return 1;
			if(d1Slot == 2) return -1;
			if(d2Slot == 2) return 1;
			if(d1Slot == 3) return -1;
			if(d2Slot == 3) return 1;
		}

		bool d1EnchantCharacter = CharacterDataManager.IsEnchantCharacter(d1.character);
		bool d2EnchantCharacter = CharacterDataManager.IsEnchantCharacter(d2.character);
		if(d1EnchantCharacter || d2EnchantCharacter){
			if(d1EnchantCharacter && !d2EnchantCharacter) return 1;
			if(!d1EnchantCharacter && d2EnchantCharacter) return -1;
		}

		int d1Grade = CharacterDataManager.GetCharacterGrade(d1.character);
		int d2Grade = CharacterDataManager.GetCharacterGrade(d2.character);

		if(d1.level > d2.level) return -1;
		if(d1.level < d2.level) return 1;
		
		if(d1Grade > d2Grade) return -1;
		if(d1Grade < d2Grade) return 1;

		return string.Compare(CharacterDataManager.GetCharacterName(d1.character), CharacterDataManager.GetCharacterName(d2.character));
	}
}
