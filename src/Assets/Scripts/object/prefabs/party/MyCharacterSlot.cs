/*
 * Draws one character in the list. SetData only stores the character and activates the slot;
 * drawing waits until OnVisible(true), and isInit_ stops it from repeating. Refresh picks the new
 * marker, the party marker and the max-level label according to the current scene. On a draggable
 * slot, holding still for longer than half a second makes a floating copy that follows the pointer
 * and sends a start-drag event. Releasing it sends a stop-drag event with the object under the
 * touch. A press without a drag sends a click event.
 */
using UnityEngine;

public class MyCharacterSlot : CharacterSlotBase
{
	public UISprite newSprite;
	public GameObject disabledObject;
    public GameObject participationObject;

    /// <summary>
    /// While false, the next UpdateUI redraws the slot; SetData and the level-up event clear it.
    /// </summary>
    public bool isInit_ = false;

	public bool isDragable = false;

	float mDragTimer = 0;
	/// <summary>
	/// Seconds a press must be held before a drag begins; the field is static, so every slot shares
	/// it.
	/// </summary>
	static float mDragStartTime = 0.5f;

	bool isPressed = false;
	bool isDragStart = false;
	GameObject copySlot = null;

	public GameObject dragDim;

    private struct LABEL
    {
        public const int USING_OTHER_DECK = 0;
        public const int SELECTED = 1;
        public const int MAXLV = 2;
        public const int NONE = 3;
    }

	protected override void Awake ()
	{
		base.Awake ();

		newSprite.gameObject.SetActive(false);
		disabledObject.SetActive(false);
		// The slot stays hidden until SetData activates it.
		gameObject.SetActive(false);
        participationObject.gameObject.SetActive(false);
	}

	void Start()
	{
        SingletonMono<EventManager>.Instance.addEventListener(CustomEventObj.UI_RANDOM_LEVELUP, gameObject, "UpdateLevel");
		
		UISprite usingMarkSprite = participationObject.GetComponentInChildren<UISprite>();
		if(usingMarkSprite != null) usingMarkSprite.calculatebound = false;
	}

	void OnEnable()
	{
		if(data_ == null) return;
		Refresh();
	}
	
	void Refresh()
	{
		if(data_ == null) return;
		
		bool isNew = data.isNew;
		
		bool isUsing = IsUsingCharacter();
		bool isMaxLevel = false;
		
		// 강화 보기일 경우는 신규 표시를 하지 않는다.
		if(LobbySceneBase.IsCurrentScene(LobbyScene.Enchant)){
			isNew = false;
		}else if(!LobbySceneBase.IsCurrentScene(LobbyScene.UserInfo)){
			if(!isUsing){
				disabledObject.SetActive(IsDisabledCharacter());
			
				isMaxLevel = CharacterDataManager.IsHistoryMaxLv(data_.character);
			}
		}else{
			isNew = false;
		}
		
		// Clears the stored new flag for good once the character is in the party or at max level;
		// hiding the marker by scene does not change it.
		data.isNew &= !(isUsing || isMaxLevel);
		

		newSprite.gameObject.SetActive(isNew);
        participationObject.gameObject.SetActive(isUsing);
        labelObject.SetActive(isMaxLevel);
    }

	void UpdateLevel(CustomEventObj evt)
	{
		if (data_ == null) return;		
		// The csn argument must be a boxed int; events for other characters are ignored.
		if ((int)evt.arguments["csn"] != data_.csn) return;
		
		isInit_ = false;
		UpdateUI();
	}

	public override void SetData(CharacterData data)
	{
		isInit_ = false;
		data_ = data;
		
		gameObject.SetActive(true);
	}

	void OnVisible(bool visible)
	{
		if (visible == true)
		{
			UpdateUI();
		}
	}

	protected override void UpdateUI()
	{
		// Refresh runs before base.UpdateUI, and the guard keeps repeated OnVisible calls from
		// redrawing.
		if (isInit_) return;

		Refresh();
        base.UpdateUI();

		isInit_ =true;
	}


	private bool IsUsingCharacter()
	{
		if(data_ == null) return false;
		
		if(!LobbySceneBase.IsCurrentScene(LobbyScene.UserMonsterInfo)){
			return (data_.csn == FriendManager.myData.csn
				|| data_.csn == FriendManager.myData.slot2csn
				|| data_.csn == FriendManager.myData.slot3csn);
		}else{
			return UserInfoMain.instance.GetUsingSlot(data_.csn) != 0;
		}
	}

	private bool IsDisabledCharacter()
	{
		return false;
	}

	void Update()
	{
		// Time is counted only while a draggable slot is pressed and no drag has started yet.
		if (!isDragable || !isPressed ||isDragStart) return;

		mDragTimer += Time.deltaTime;


		if (mDragTimer > mDragStartTime)
		{
			isDragStart = true;
			StartDragSlot();
		}
	}

	void StartDragSlot()
	{
		// Turns off panel scrolling for the length of the drag; StopDragSlot turns it back on.
		GetComponent<UIDragPanelContents>().enabled = false;

		copySlot = Instantiate(gameObject) as GameObject;
		copySlot.name = gameObject.name;
		// The copy's collider is turned off so it does not catch touches, and it is parented to
		// the layer's camera so it moves outside the scrolling panel.
		copySlot.collider.enabled = false;
		copySlot.SetActive(true);
		copySlot.transform.parent = NGUITools.FindCameraForLayer(gameObject.layer).transform;
		copySlot.transform.localScale = Vector3.one;

		UpdateDragPosition();

		// 드래그 딤 표현
		dragDim.SetActive(true);
		
		CustomEventObj evt = new CustomEventObj(CustomEventObj.UI_SLOT_START_DRAG_CHARACTER);
		evt.arguments.Add("csn", data_.csn);
		SingletonMono<EventManager>.Instance.dispatchEvent(evt);
	}

	void StopDragSlot()
	{
		// Also runs from OnDrag when the pointer leaves the slot before a drag begins, so it
		// resets the timer as well as the drag state.
		mDragTimer = 0;
		isDragStart = false;
		GetComponent<UIDragPanelContents>().enabled = true;

		// 드래그 딤 표현 제거
		dragDim.SetActive(false);

		if (copySlot != null) DestroyObject(copySlot);
	}



	void OnClick()
	{
		if (isDragStart) return;
		
		data.isNew = false;
		newSprite.gameObject.SetActive(false);
		
		CustomEventObj evt = new CustomEventObj(CustomEventObj.UI_CLICK_CHARACTER);
		evt.arguments.Add("data", data_);
		evt.arguments.Add("scene", LobbySceneBase.GetCurrentScene());
		SingletonMono<EventManager>.Instance.dispatchEvent(evt);
	}

	void OnPress(bool pressed)
	{
		if (!isDragable) return;

		isPressed = pressed;
		mDragTimer = 0;

		if (!isPressed && isDragStart)
		{
			StopDragSlot();

			CustomEventObj evt = new CustomEventObj(CustomEventObj.UI_SLOT_STOP_DRAG_CHARACTER);
			if (UICamera.currentTouch != null && UICamera.currentTouch.current != null)
			{
				// The object under the touch at release, or null, goes out as the drop target for
				// listeners.
				evt.arguments.Add("target", UICamera.currentTouch.current);
			}
			else
			{
				evt.arguments.Add("target", null);
			}
			
			SingletonMono<EventManager>.Instance.dispatchEvent(evt);
		}
	}

	public void OnDrag(Vector2 delta)
	{
		if (!isDragable) return;

		if (!isDragStart)
		{
			// Before a drag starts, any movement inside the slot restarts the timer, so the
			// pointer must be held still; leaving the slot cancels the press.
			if (IsTouchOn())
			{
				mDragTimer = 0;
			}
			else
			{
				isPressed = false;
				StopDragSlot();
			}
		}
		else
		{
			UpdateDragPosition();
		}
	}

	bool IsTouchOn()
	{
		GameObject target = UICamera.currentTouch.current;

		if (null == target) return false;

		// The touch counts as on the slot when the object hit is a direct child of this slot.
		return target.transform.parent.gameObject == gameObject;
	}

	void UpdateDragPosition()
	{
		if (copySlot != null)
		{
			var camera = NGUITools.FindInParents<Camera>(gameObject);

			var pos = camera.ScreenToWorldPoint(Input.mousePosition);
			
			// The copy is placed at the mouse position through the camera above the slot, with a
			// local z of -15.
			CommonUtil.SetLocalPositionZ(copySlot, -15f);
			pos.z = copySlot.transform.position.z;
			copySlot.transform.position = pos;
		}			
	}
}
