/*
 * Shows a purchase popup for a newbie or event package at most once per day and drives its in-app
 * purchase. The instance getter finds the popup in the scene or instantiates the prefab; only a
 * prefab-created instance parses the event package table into dataList_. Show picks packageData by
 * type and reloads data_ when the item differs. It then sets the image and price, starts a
 * one-second countdown and stamps today's date into PlayerPrefs. Buying goes through a confirm
 * popup to BuyItem, the billing callbacks and ReceiveItem. Each close path re-enables the UI
 * camera collisions that Show turned off.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using static Plugins;

public class NewbiePackPopupUI : MonoBehaviour
{	
	/// <summary>
	/// Cached by the instance getter; OnDestroy clears it so the next access searches or
	/// instantiates again.
	/// </summary>
	static private NewbiePackPopupUI instance_ = null;

    // Loaded object field
    public UICamera rootCamera;

	public UILabel 		timeLabel;
	public UITexture	popupTexture;

    public UILabel priceLabel;
    public UILabel currencyLabel;

    // My field
	private ShopItemData			data_;

	/// <summary>
	/// Holds only the cameras this popup switched off, so EnableCollision(true) turns back on just
	/// those and not cameras that were already off.
	/// </summary>
	private List<UICamera> cameraList_ = new List<UICamera>();

    /// <summary>
    /// Chosen by SetPackageType; the timer, image and item lookups all read it, so it must be set
    /// before any of them run.
    /// </summary>
    private eventPackageData packageData;

	/// <summary>
	/// Written into data_.tabIdx when LoadItemData copies a matching item.
	/// </summary>
	private readonly int			newbieItem_tab = 1;			// 뉴비 아이템 탭
	
	/// <summary>
	/// One entry per JSON object in eventPackageData.txt, in file order.
	/// </summary>
	private List<eventPackageData>  dataList_ = new List<eventPackageData>();
	
	/// <summary>
	/// True from a successful Show until the next close; it picks which follow-up OnClose or
	/// OnCloseBuy runs.
	/// </summary>
	private bool bOpenNewbiePopup = false;
	/// <summary>
	/// When set and the popup was not shown, closing opens the max-level popup instead.
	/// </summary>
	private bool bCheckOpen = false;
	
	// Methods
	private void Awake()
	{
	}
	
	private void OnDestroy()
	{
		dataList_.Clear();
		
		// Stopping by name matches the string-based StartCoroutine in Show.
		StopCoroutine("SetRemainTime");
		
		instance_ = null;
	}
	
	/// <summary>
	/// Reading the time also advances the matching timer through TimerManager; callers treat zero
	/// or less as expired.
	/// </summary>
	int GetTime()
	{
		if (packageData.newbie_pack)
			return TimerManager.instance.UpdateNewbiePackTimer();
		else
			return TimerManager.instance.UpdateEventPackTimer();
	}
	
	/// <summary>
	/// Same newbie/event split as GetTime, so the label and the expiry check read the same timer.
	/// </summary>
	TimerData GetTimerData()
	{
		if (packageData.newbie_pack)
			return TimerManager.instance.newbiePackData;
		else
			return TimerManager.instance.eventPackData;
	}
	
	// 패캐지 타입 설정
	void SetPackageType(ePackageType type)
	{
		// PT_NONE means choose automatically: the player's newbie pack type first, then the event
		// pack type, else PT_NEWBIEPACK1.
		ePackageType _type = ePackageType.PT_NONE;
		if (type == ePackageType.PT_NONE)
		{
			if (FriendManager.myData.newbie_pack_type != ePackageType.PT_NONE)
				_type = FriendManager.myData.newbie_pack_type;
			else if (FriendManager.myData.event_pack_type != ePackageType.PT_NONE)
				_type = FriendManager.myData.event_pack_type;
			else
				_type = ePackageType.PT_NEWBIEPACK1;
		}
		else
			_type = type;
		
		// dataList 중에서 찾아서 대입
		for (int i = 0; i < dataList_.Count; i++)
		{
			// If no entry has this type, packageData keeps whatever it held before.
			if (dataList_[i].type == _type)
			{
				packageData = dataList_[i];
				return;
			}
		}
	}
	
	// packageData 에서 이미지 찾아서 로컬라이즈에서 찾아옴 
	string GetPackageImage()
	{
		// 언어 설정에 따른 이벤트 패키지 이미지 변경
		return "localization/" + LocalizationModule.GetLanguageCode() + "/etc/" + packageData.package_image;
	}
	
	// 팝업 생성 가능한지 확인
	bool isOpenable()
	{
		// 저장되 있지 않다면 무조건 팝업 생성
		if (!PlayerPrefs.HasKey(GetSaveKey()))
			return true;

		// The key holds DateTime.Today.Ticks as text, written by Show, so parsing it back gives
		// midnight of the last day the popup was shown.
		System.DateTime savedTime = new System.DateTime(long.Parse(PlayerPrefs.GetString(GetSaveKey())));
		
		// 날짜가 다르다면 팝업 생성
		if (System.DateTime.Today.Year == savedTime.Year && System.DateTime.Today.Month == savedTime.Month && System.DateTime.Today.Day == savedTime.Day)
			return false;
		
		// Any other day, including an earlier one, allows the popup.
		return true;
	}
	
	// 오늘 봤는지 체크하기 위한 Key
	string GetSaveKey()
	{
		// ResetPackageTime deletes this same literal key.
		return "EventPackageItemDate";
	}
	
	/// <summary>
	/// Sets packageData as a side effect; returns true only when the timer is above zero and the
	/// popup has not been shown today.
	/// </summary>
	public bool CheckIsOpenable(ePackageType type)
	{
		// packageData 설정
		SetPackageType(type);

		if (GetTime() <= 0 || !isOpenable())
			return false;
		else
			return true;
	}
	
	// Util
	public bool Show(ePackageType type, bool checkOpen = false)
	{
		// packageData 설정
		SetPackageType(type);
		
		// Kept for OnClose, which reads it to decide the follow-up.
		bCheckOpen = checkOpen;
		// 시간 초과
		if (GetTime() <= 0 || (bCheckOpen == true && !isOpenable())) 
		{
			// Nothing has been shown yet, so OnClose only re-enables cameras and, when checkOpen
			// was set, moves on to the max-level popup.
			OnClose();
			return false;
		}
		
		bOpenNewbiePopup = true;
		
		// Collisions go off before activation so that only rootCamera delivers clicks while the
		// popup is up.
		EnableCollision(false);
		gameObject.SetActive(true);
		
		// 이전에 생성했던 아이템이 아니면 새로 읽어옴
		if (data_.id != (int)packageData.type)
			LoadItemData();

		// 팝업 이미지
		string package_image = GetPackageImage();
		// Loaded from the same language folder as the package image and passed with it to
		// SetExtendTexture.
		Texture rec = AssetBundleLoader.Load("localization/" + LocalizationModule.GetLanguageCode() + "/etc/event_alpha.png", typeof(Texture)) as Texture;
		
		CommonUtil.SetExtendTexture(popupTexture, AssetBundleLoader.Load(package_image, typeof(Texture)) as Texture, rec);

		// The store's localized price and currency symbol are preferred when the product is known.
		IAPSkuDetails iapProduct = Plugins.FenretosIAP.GetProductDetails(data_.itemid);
		if (iapProduct != null)
		{
			priceLabel.text = iapProduct.amount;
			currencyLabel.text = iapProduct.currencySymbol;
		}
		else
		{
			// Fallback reads price as hundredths: 499 × 0.01 gives "4.99". currencyLabel is left
			// unchanged in this branch.
			priceLabel.text = string.Format("{0,0:f2}", data_.price * 0.01f);

		}

        // 남은 시간 계산
        StartCoroutine("SetRemainTime");

		// Stamping today's date makes isOpenable return false for the rest of the day.
		PlayerPrefs.SetString(GetSaveKey(), System.DateTime.Today.Ticks.ToString());

		return true;
	}
	
	IEnumerator SetRemainTime()
	{
		while (true)
		{
			// The label is written before the expiry check, so the last tick still shows the final
			// value.
			timeLabel.text = TimerManager.GetTimeString((int)GetTimerData().remainTime);

			if (GetTime() <= 0)
			{
				StopCoroutine("SetRemainTime");
				break;
			}
			
			yield return new WaitForSeconds(1);
		}
	}
	
	/// <summary>
	/// Hides the popup. After a real show it hands over to the lobby tutorial check; otherwise,
	/// with checkOpen set, it opens the max-level popup.
	/// </summary>
	void OnClose()
	{
		EnableCollision(true);
		gameObject.SetActive(false);

		if (bOpenNewbiePopup == true)
		{
			bOpenNewbiePopup = false;
			((LobbyMain)(LobbyMain.instance)).CheckMessageTutorial();			// 튜토리얼 메시지 체크
		}
		else if (bCheckOpen == true)
		{
			MaxLevelPopupUI.instance.Show(true, false);
		}
	}
	
	
	/// <summary>
	/// Same as OnClose but used after a purchase; after a real show it tells RewardItemUI that the
	/// newbie package was opened.
	/// </summary>
	void OnCloseBuy()
	{
		EnableCollision(true);
		gameObject.SetActive(false);

		if (bOpenNewbiePopup == true)
		{
			bOpenNewbiePopup = false;
			RewardItemUI.instance.SetNewbiePackageOpen(true);
		}
		else if (bCheckOpen == true)
		{
			MaxLevelPopupUI.instance.Show(true, false);
		}
	}
	
	void EnableCollision(bool enable)
	{
		if (enable == false)
		{
			cameraList_.Clear();

			// Every other camera with collision on is switched off and remembered.
			UICamera[] uiCamera = GameObject.FindObjectsOfType(typeof(UICamera)) as UICamera[];
			foreach (UICamera camera in uiCamera)
			{
				if (camera == rootCamera)
					continue;

				if (camera.IsCollisionEnabled())
				{
					camera.EnableCollision(false);
					cameraList_.Add(camera);
				}
			}
			
		}
		else
		{
			foreach (UICamera camera in cameraList_)
			{
				// The null check skips cameras destroyed while the popup was open.
				if (null != camera)
					camera.EnableCollision(true);
			}
		}
	}

    private void Update()
    {
        // Runs only while the popup is active, so the back key closes it just like the cancel
        // button.
        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Backspace))
        {
			AudioManager.PlaySFX("click_01", 0);

            ClickCancel();
        }
    }

	// Get / Set

	static public NewbiePackPopupUI instance
	{
		get
		{
			// An instance already in the scene is reused as is; only one made from the prefab
			// loads the package table here.
			if (null == instance_)
			{
				instance_ = GameObject.FindObjectOfType(typeof(NewbiePackPopupUI)) as NewbiePackPopupUI;

				if (null == instance_)
				{
					GameObject asset = AssetBundleLoader.Load("ui/NewbiePackPopupUI.prefab", typeof(GameObject)) as GameObject;
					GameObject obj = Instantiate(asset, Vector3.zero, Quaternion.identity) as GameObject;
					instance_ = obj.GetComponent<NewbiePackPopupUI>();
					instance_.LoadEventPackageData();
				}

				// Hidden until Show activates it.
				instance_.gameObject.SetActive(false);
			}

			return instance_;
		}
	}

	// UI Event

	private void ClickBuy()
	{
		if (GetTime() <= 0)
		{
			// Expired: an OK-only message whose confirm calls OnClose by name.
			PopupUI.instance.ShowOk(Localization.Localize("NEWBIEPACKPOPUP2"), gameObject, "OnClose");
		}
		else
		{
			// The confirm shows the item name; OK calls BuyItem and Cancel calls OnClose, passed
			// as method names to this gameObject.
			PopupUI.instance.ShowOkCancel(string.Format(Localization.Localize("SHOP7"), data_.name), gameObject, "BuyItem", "OnClose");
		}
	}
	
	// 시간 초과 되면 타이머 매니저에 시간 0 로 리셋해줌
	void initTimerData()
	{
		if (packageData.newbie_pack)
			TimerManager.instance.newbiePackData.Setup(0, 0);
		else
			TimerManager.instance.eventPackData.Setup(0, 0);
	}
	
	// Network Event

	private void BuyItem()
    {

        #region 6.0.1.7_서비스

        // Starts store billing with data_'s product id and shop id, passing this gameObject along.
        Plugins.FenretosIAP.StartBilling(gameObject, data_.itemid, data_.id);

        #endregion
    }

    // 아이템 수령
    public void ReceiveItem()
    {
        // Zeroing the timer first means the lobby buttons refreshed below already see the package
        // as expired.
        initTimerData();

        if (LobbySceneBase.IsCurrentScene(LobbyScene.Shop) == true)
        {
            // Inside the shop, the list is switched to the gacha tab.
            CustomEventObj customEventObj = new CustomEventObj(CustomEventObj.UI_SHOPLIST_OPEN_TAB);
            customEventObj.arguments.Add("param", SHOP_TAB.GACHA);
            EventManager.Instance.dispatchEvent(customEventObj);
        }

        OnCloseBuy();

        // 메인 에서 체크
        if (LobbySceneBase.IsCurrentScene(LobbyScene.Main) == true)
        {
            // Refreshes the lobby package buttons.
            LobbyMain.instance.SetNewbiePackButton();
            LobbyMain.instance.SetRamadanEventPackButton();
        }

        // 상점 UI 새로 업데이트
        SingletonMono<EventManager>.Instance.dispatchEvent(new CustomEventObj(CustomEventObj.UI_UPDATE));
    }

    // error string 에러 메시지 처리
    private void onFail(string error)
    {
        // Maps server error strings to popups. Any unknown string becomes a code whose absolute
        // value picks the text key; for example -5 reads "ERROR_COMMENT5" formatted with -5, and
        // OK then calls LoadTitle.
        if ("not-enough-coin" == error)
        {
            PopupUI.instance.ShowOkCancel(Localization.Localize("SHOP1"), gameObject, "MoveToCoinShop");
        }
		else if ("not-enough-cash" == error)
		{
			PopupUI.instance.ShowOkCancel(Localization.Localize("SHOP3"), gameObject, "MoveToCashShop");
		}
		else if ("not-enough-friendship-pnt" == error)
		{
            PopupUI.instance.ShowOk(Localization.Localize("SHOP4"), null);
        }
		else if ("not-enough-character-slot" == error)
		{
			PopupUI.instance.ShowCharacterError(null, "MoveToManage");
		}
		else if ("not-enough-inventory-slot" == error)
		{
			EquipmentSell.instance.ShowShop(Localization.Localize("ERROR37"), null, "MoveToManage");
		}
        else if ("buy-limit" == error)
        {
			PopupUI.instance.ShowOk(Localization.Localize("ERROR36"), null);
		}
        else if ("already-max-life" == error)
        {
            PopupUI.instance.ShowOk(Localization.Localize("ERROR45"), null);
        }
        else if ("not-gacha-item" == error)
        {
            PopupUI.instance.ShowOk(Localization.Localize("ERROR100"), null);
        }
        else if ("buy fail" == error)
        {
            PopupUI.instance.ShowOk(Localization.Localize("NEWBIEPACKPOPUP2"), null);
        }
		else
		{
			int errorCode = Error.StringToCode(error);
			PopupUI.instance.ShowOk(string.Format(Localization.Localize("ERROR_COMMENT" + Mathf.Abs(errorCode)), errorCode), gameObject, "LoadTitle");
	}
    }

	private void ClickGotoShop()
	{
		// Closes first so cameras are restored before the scene switch; the cash tab opens once
		// the shop scene has loaded.
		OnClose();
		
		LobbySceneBase.SwitchSceneAsync( LobbyScene.Shop, false, delegate()
		{			
			CustomEventObj customEventObj = new CustomEventObj(CustomEventObj.UI_OPEN_SHOP);
			customEventObj.arguments.Add("param", SHOP_TAB.CASH);
			EventManager.Instance.dispatchEvent(customEventObj);			
		});
	}	
	
	private void ClickCancel()
	{
		OnClose();
	}

	// One transaction field
	
	#region Load Data
    // 아이템 정보 프리팹을 되살리지 못해서 가져옴
    private void LoadItemData()
    {
        // 아이템 딕셔너리
        TextAsset shopitemlist; 
		// Scans the "detail" array of the shop list and gathers each object's properties into
		// locals. At each object end, if the id equals the package type and the price type is
		// GOOGLEPLAY, it copies them into data_. The locals are not reset between objects, so a
		// property missing from one object keeps the previous object's value.
		shopitemlist = AssetBundleLoader.Load("text/data/shopItemList.txt", typeof(TextAsset)) as TextAsset;
        StringDictionary dic = new StringDictionary("shopItemList.txt");

        JsonReader reader = new JsonReader(shopitemlist.text);
        int id = 0;
        int price = 0;
        ITEM_PRICE_TYPE priceType = 0;
        string name = string.Empty;
        string itemid = string.Empty;

        while (reader.Read())
        {
            if (JsonUtil.IsPropertyToken(reader) == true)
            {
                if (JsonUtil.IsPropertyName(reader, "detail") == true)
                {
                    while (reader.Read())
                    {
                        if (JsonUtil.IsArrayEndToken(reader) == true)
                        {
                            break;
                        }
                        else if (JsonUtil.IsObjectEndToken(reader) == true)
                        {
                            if (id == (int)packageData.type)
                                if (priceType == ITEM_PRICE_TYPE.GOOGLEPLAY)
                                {
                                    this.data_.id = (int)packageData.type;
                                    this.data_.tabIdx = newbieItem_tab;
                                    this.data_.price = price;
                                    this.data_.name = name;
                                    this.data_.priceType = priceType;
                                    this.data_.itemid = itemid;
                                }
                        }
                        else if (JsonUtil.IsPropertyToken(reader) == true)
                        {
                            if (JsonUtil.IsPropertyName(reader, "price") == true)
                            {
                                price = JsonUtil.GetValueInt(reader);
                            }
                            else if (JsonUtil.IsPropertyName(reader, "pricetype") == true)
                            {
                                priceType = (ITEM_PRICE_TYPE)JsonUtil.GetValueInt(reader);
                            }
                            else if (JsonUtil.IsPropertyName(reader, "name") == true)
                            {
                                // The raw name is a key looked up in the shopItemList string
                                // dictionary.
                                name = dic.Get(JsonUtil.GetValue(reader));
                            }
                            else if (JsonUtil.IsPropertyName(reader, "id") == true)
                            {
                                id = JsonUtil.GetValueInt(reader);
                            }
                            else if (JsonUtil.IsPropertyName(reader, "itemid") == true)
                            {
                                itemid = JsonUtil.GetValue(reader);
                            }
                        }
                    }
                }
            }
        }
    }
	
	private void LoadEventPackageData()
	{
		// eventPackageData 읽어오기
		TextAsset eventpackagedata;
		eventpackagedata = AssetBundleLoader.Load("text/data/eventPackageData.txt", typeof(TextAsset)) as TextAsset;
		
		// Each object start resets the locals and each object end appends the gathered values as
		// one entry.
		JsonReader reader = new JsonReader(eventpackagedata.text);
		
		ePackageType type = ePackageType.PT_NONE;
		int shopId = 0;
		string package_image = string.Empty;
		string btn_image = string.Empty;
		bool newbie_pack = false;
		
		eventPackageData data;
		
		Array array = Enum.GetValues(typeof(ePackageType));
		while (reader.Read())
		{
			if (JsonUtil.IsObjectEndToken(reader) == true)
			{
				data = new eventPackageData();
				data.type = type;
				data.shopId = shopId;
				data.package_image= package_image;
				data.btn_image= btn_image;
				data.newbie_pack= newbie_pack;
				
				dataList_.Add(data);
			}
			else if (JsonUtil.IsObjectStartToken(reader) == true)
			{
				type = ePackageType.PT_NONE;
				shopId = 0;
				package_image = string.Empty;
				btn_image = string.Empty;
				newbie_pack = false;
			}
			else if (JsonUtil.IsPropertyToken(reader) == true)
			{
				if (JsonUtil.IsPropertyName(reader, "package_type") == true)
				{
					// package_type is a position in the enum's declared values, not the enum value
					// itself; 2 picks the third declared member.
					type = (ePackageType)(int)array.GetValue(JsonUtil.GetValueInt(reader));
				}
				else if (JsonUtil.IsPropertyName(reader, "shop_id") == true)
				{
					shopId = JsonUtil.GetValueInt(reader);
				}
				else if (JsonUtil.IsPropertyName(reader, "package_image") == true)
				{
					package_image = JsonUtil.GetValue(reader);
				}
				else if (JsonUtil.IsPropertyName(reader, "btn_image") == true)
				{
					btn_image = JsonUtil.GetValue(reader);
				}
				else if (JsonUtil.IsPropertyName(reader, "newbie_package") == true)
				{
					newbie_pack = JsonUtil.GetValueBoolean(reader);
				}
			}
		}
	}
	#endregion
	// One transaction Methods

	private void onSuccessBillingStart(string text)
	{
		Debug.Log("[ProgressUI] show onSuccessBillingStart");
		// The progress indicator is shown before the purchase call, and the billing start text is
		// passed on to Purchase.
		ProgressUI.instance.Show();
		Plugins.FenretosIAP.Purchase(text);
	}
	
	private void onFailBillingStart(string error)
	{
		// Any billing start error shows the same generic message.
		PopupUI.instance.ShowOk(Localization.Localize("ERROR21"), null);
	}
	
	// One transaction Utils

	// 패키지 시간 리셋
	public void ResetPackageTime()
	{
		// With the date key gone, isOpenable allows the popup again today.
		PlayerPrefs.DeleteKey("EventPackageItemDate");
	}
	
	// 패키지 타입에 해당하는 버튼 이미지 파일명 반환
	public string GetButtonImage(ePackageType type)
	{
		// Walks the enum values by position, skips the one equal to int.MaxValue, and reads
		// dataList_ at the same position, so the table's order must follow the enum. Returns an
		// empty string when no entry matches.
		Array types = Enum.GetValues(typeof(ePackageType));
		for (int i = 0, cnt = types.Length; i < cnt; i++)
		{
			if ((int)types.GetValue(i) == int.MaxValue)
				continue;

			eventPackageData ep = dataList_[i];
			if (ep.type == type)
				return dataList_[i].btn_image;
		}
		
		return string.Empty;
	}
	
	
	IEnumerator LoadTexture(string url)
	{
		// The texture stays invisible while downloading and is shown only after it is set.
		popupTexture.mainTexture = null;
		popupTexture.alpha = 0;
		using (WWW www = new WWW(url))
		{
			yield return www;
			CommonUtil.SetTexture(popupTexture, www.texture);
			popupTexture.alpha = 1;
		}
	}

	// Inner struct

	private struct eventPackageData
	{
		/// <summary>
		/// Filled from eventPackageData.txt by LoadEventPackageData.
		/// </summary>
		public ePackageType	type;
		public int			shopId;
		public string		package_image;	// 패키지 이미지
		public string		btn_image;		// 버튼 이미지
		public bool			newbie_pack;	// 뉴비팩 여부
	}
}
