/*
 * Shop popup that is created on demand and lists one tab of items. Show disables collision on
 * every other active UICamera and refreshes the cash label. On first use it requests getshopevent
 * from the server, and onSuccess parses the reply into a bonus/discount table, an event table and
 * the first-buy map, then calls Load. Load reads shopItemList.txt and collects the entries of tab
 * 5 through LoadTabData. That step filters by pack availability, price type, hidden flag, lobby
 * state and events, and merges in the server bonuses. Load then instantiates one slot prefab per
 * item in the grid. GetItemData separately searches the detail array for one store item id.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class ShopPopupUI : MonoBehaviour
{
	public GameObject prefab;
	public UILabel cashLabel;

	/// <summary>
	/// Cached by the instance getter and cleared in OnDestroy, so a destroyed popup is found or
	/// loaded again on the next access.
	/// </summary>
	private static ShopPopupUI instance_;

	private List<ShopItemData> itemList_ = new List<ShopItemData>();
	// 게임 내에서 사용하는 UICamera는 TouchScale Script를 사용하기 때문에 Collision을 꺼준다.
	private List<UICamera> cameraList_ = new List<UICamera>();

	/// <summary>
	/// Set to 5 in Load before LoadTabData. It is stored as each item's tabIdx and used as the
	/// category part of bonus and event keys.
	/// </summary>
	private int tabIdx_ = -1;

	/// <summary>
	/// Set by LoadTabData when it meets a newbie or event pack entry, and cleared in Show once the
	/// matching timer reaches zero.
	/// </summary>
	private bool bEnableBuyNewbiePack_ = false;
	private bool bEnableBuyEventPack_ = false;

	// 이쪽 테이블 형태로 쓸 경우는 아래와 같이 EventTable을 만들고
	// key에 category * 10000 + goods_index 를 저장하고 value에 goods_index를 저장
	// 받을 때 key값을 만들 때 category * 10000 + goods_index 해서 리스트 돌면서 비교
	private Dictionary<int, int> eventTable_ = null;

	/// <summary>
	/// Keyed as category * 10000 + goods_index, e.g. category 5 and goods_index 12 give 50012. It
	/// stays null until the first server reply, which is how Show decides whether to request it.
	/// </summary>
	private Dictionary<int, ShopItemBonusData> bonusTable_ = null;

	private bool showLuckbox_;

	/// <summary>
	/// Per-item server overrides. LoadTabData copies price to discounted_price, and bonus_value and
	/// bonus_coin onto the matching shop item.
	/// </summary>
	public class ShopItemBonusData
	{
		public int price;
		public int bonus_value;
		// 아로새김석이 보너스로 지급될 개수
		public int bonus_coin;
	}

	/// <summary>
	/// Finds an existing ShopPopupUI in the scene or instantiates the prefab. It deactivates the
	/// popup only on that first lookup, so callers must call Show to display it.
	/// </summary>
	public static ShopPopupUI instance
	{
		get
		{
			if (null == instance_)
			{
				instance_ = FindObjectOfType(typeof(ShopPopupUI)) as ShopPopupUI;
				if (null == instance_)
				{
					var prefab = AssetBundleLoader.Load("ui/ShopPopupUI.prefab", typeof(GameObject)) as GameObject;
					var obj = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
					instance_ = obj.GetComponent<ShopPopupUI>();
				}
				instance_.gameObject.SetActive(false);
			}
			return instance_;
		}
	}

	private void Start()
	{
		// Registers UpdateUI by name for UI_UPDATE events, so the cash label can be refreshed
		// while the popup exists.
		SingletonMono<EventManager>.Instance.addEventListener(CustomEventObj.UI_UPDATE, gameObject, "UpdateUI");
	}

	private void OnDestroy()
	{
		instance_ = null;
	}

	public void Show()
	{
		gameObject.SetActive(true);
		UpdateUI();
		// Must come after SetActive(true): GetComponentInChildren only finds active components,
		// and this popup's own camera has to be found to stay enabled.
		EnableCollision(false);

		if (bEnableBuyNewbiePack_)
		{
			if (TimerManager.instance.UpdateNewbiePackTimer() <= 0)
			{
				bEnableBuyNewbiePack_ = false;
			}
		}

		if (bEnableBuyEventPack_)
		{
			if (TimerManager.instance.UpdateEventPackTimer() <= 0)
			{
				bEnableBuyEventPack_ = false;
			}
		}

		// The server table is fetched once per popup instance and onSuccess then calls Load; on
		// later Shows, Load runs straight away.
		if (null == bonusTable_)
		{
			string method = "getshopevent";
			WWWUtil.instance.Get(method, gameObject, "onSuccess", string.Empty, true, true);
		}
		else
		{
			Load();
		}
	}

	private void Hide()
	{
		// Re-enables only the cameras that EnableCollision(false) switched off, so cameras that
		// were already disabled stay that way.
		EnableCollision(true);
		gameObject.SetActive(false);
	}

	private void UpdateUI()
	{
		MyData data = FriendManager.myData;

		// A negative cash value is shown as a dash.
		if (data.cash >= 0)
		{
			cashLabel.text = CommonUtil.GetNumFromLanguage(data.cash);
		}
		else
		{
			cashLabel.text = "-";
		}
	}

	private void EnableCollision(bool enable)
	{
		// 나자신의 캠은 운행시켜주어야 한다.(CashShopPopup에 존재)
		UICamera myCamera = GetComponentInChildren<UICamera>();

		if (!enable)
		{
			// The list is rebuilt on each disable and records only cameras whose collision was on,
			// which are the ones Hide restores.
			cameraList_.Clear();

			UICamera[] cameras = FindObjectsOfType(typeof(UICamera)) as UICamera[];

			foreach (UICamera camera in cameras)
			{
				if (camera == myCamera)
				{ continue; }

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
				camera.EnableCollision(true);
			}
		}
	}

	private void onSuccess(string text)
	{
		// Rebuilt on every reply, and firstBuyShopEventDic is cleared below, so each reply
		// replaces all earlier shop event data.
		bonusTable_ = new Dictionary<int, ShopItemBonusData>();

		// These parse variables are shared by every list. goods_index and category are not reset
		// per object, so an object without them reuses the previous object's values.
		var goods_index = 0;
		var category = 0;
		var price = -1;
		var value = -1;
		var itemid = "";

		FriendManager.firstBuyShopEventDic.Clear();
		Debug.Log(text);
		var reader = new JsonReader(text);
		while (reader.Read())
		{
			// Both lists feed the same table. An object overwrites price or bonus_value only when
			// that field was present, with -1 marking it absent.
			if (reader.IsPropertyName("bonus_list") || reader.IsPropertyName("discount_list"))
			{
				while (reader.Read())
				{
					if (reader.IsArrayEndToken())
					{ break; }

					if (reader.IsObjectStartToken())
					{
						price = -1;
						value = -1;
					}
					//Json 정보를 설정
					else if (reader.IsObjectEndToken())
					{
						// Creates the table entry when the key is new.
						ShopItemBonusData data = GetBonusData(goods_index, category, true);
						if (price != -1)
						{
							data.price = price;
						}

						if (value != -1)
						{
							data.bonus_value = value;
						}
					}
					else if (reader.IsPropertyToken())
					{
						if (reader.IsPropertyName("goods_index"))
						{
							goods_index = reader.GetValueInt();
						}
						else if (reader.IsPropertyName("category"))
						{
							category = reader.GetValueInt();
						}
						else if (reader.IsPropertyName("price"))
						{
							price = reader.GetValueInt();
						}
						else if (reader.IsPropertyName("bonus_value"))
						{
							// 30 occ + 3box에서 사용 할 bonus value
							value = reader.GetValueInt();
						}
					}
				} // while (reader.Read())
			} // bonus_list or discount_list
			else if (reader.IsPropertyName("buy_event_list"))
			{
				// 첫구매 시 상점 우측상단에 보여줄 이벤트 혜택 리스트(array)
				while (reader.Read())
				{
					if (reader.IsArrayEndToken())
					{ break; }
				}
			}
			else if (reader.IsPropertyName("first_buy_event"))
			{
				// 첫구매 이벤트 참여 가능 여부
				FriendManager.myData.isFirstBuy = reader.GetValueBoolean();
				// The first-buy banner is shown only once the TUTORIAL_REWARD tutorial step is
				// cleared.
				if (FriendManager.myData.isFirstBuy)
				{
					if (FriendManager.CheckTutorialCleared(TUTORIAL_STEP.TUTORIAL_REWARD))
					{
						ShowFirstBuy();
					}
				}
			}
			else if (reader.IsPropertyName("luckybox"))
			{
				// 30occ + 3박스 띄워야한다면 오브젝트 생성해야함 토글입력
				showLuckbox_ = reader.GetValueBoolean();
			}
			else if (reader.IsPropertyName("gacha_bonus_list"))
			{
				// 30occ + 3박스에서 추가로 받는 보너스 아로새김석의 개수를 마스터 데이터로 받기 위해서는 아래와 같은 형태와 형식을 갖추어야함
				while (reader.Read())
				{
					if (reader.IsArrayEndToken())
					{ break; }

					if (reader.IsObjectStartToken())
					{
						value = -1;
					}
					//Json 정보를 설정
					else if (reader.IsObjectEndToken())
					{
						// bonus_coin entries use the same table and key, so they merge with any
						// bonus or discount entry for the same item.
						ShopItemBonusData data = GetBonusData(goods_index, category, true);
						if (value != -1)
						{
							data.bonus_coin = value;
						}
					}
					else if (reader.IsPropertyToken())
					{
						if (reader.IsPropertyName("goods_index"))
						{
							goods_index = reader.GetValueInt();
						}
						else if (reader.IsPropertyName("category"))
						{
							category = reader.GetValueInt();
						}
						else if (reader.IsPropertyName("bonus_coin"))
						{
							value = reader.GetValueInt();
						}
					}
				} // while (reader.Read())
			} // gacha_bonus_list
			else if (reader.IsPropertyName("shop_event_list"))
			{
				if (eventTable_ == null)
				{
					eventTable_ = new Dictionary<int, int>();
				}
				else
				{
					eventTable_.Clear();
				}

				while (reader.Read())
				{
					if (reader.IsArrayEndToken())
					{ break; }

					if (reader.IsObjectStartToken())
					{
						value = -1;
					}
					else if (reader.IsObjectEndToken())
					{
						// Same key formula as bonusTable_. A repeated key just overwrites the
						// stored goods_index; EnableEventItem only checks whether the key exists.
						int key = category * 10000 + goods_index;
						if (!eventTable_.ContainsKey(key))
						{
							eventTable_.Add(key, goods_index);
						}
						else
						{
							eventTable_[key] = goods_index;
						}
					}
					else if (reader.IsPropertyToken())
					{
						if (reader.IsPropertyName("goods_index"))
						{
							goods_index = reader.GetValueInt();
						}
						else if (reader.IsPropertyName("category"))
						{
							category = reader.GetValueInt();
						}
					}
				} // while (reader.Read())
			} // shop_event_list
			//30occ + 3box와 같은 이벤트를 위한 테이블 key값을 통해 boolean setting
			else if (reader.IsPropertyName("buy_bonus_event_list"))
			{
				while (reader.Read())
				{
					if (reader.IsArrayEndToken())
					{ break; }

					if (reader.IsObjectEndToken())
					{
						if (!string.IsNullOrEmpty(itemid))
						{
							// Each object with a non-empty item_id is stored with value 1, which
							// LoadTabData turns into fristBuy = true. Dictionary.Add throws if the
							// same item_id appears twice in one reply.
							FriendManager.firstBuyShopEventDic.Add(itemid, 1);
						}

						itemid = string.Empty;
					}
					else if (reader.IsPropertyToken() && reader.IsPropertyName("item_id"))
					{
						itemid = reader.GetValue();
					}
				}
			}// buy_bonus_event_list
		}

		// Load runs even when none of these lists were in the reply.
		Load();
	}

	void ShowFirstBuy()
	{
		LobbyMain.instance.shopBuyEvent.ShowFirstBuy();
	}

	private ShopItemBonusData GetBonusData(int goods_index, int category, bool createIfEmpty)
	{
		// e.g. category 5 and goods_index 3 give 50003, matching the keys built in onSuccess and
		// EnableEventItem.
		int key = category * 10000 + goods_index;

		if (bonusTable_.ContainsKey(key))
		{
			return bonusTable_[key];
		}
		else
		{
			// With createIfEmpty false, items that have no server data get null.
			if (createIfEmpty)
			{
				ShopItemBonusData data = new ShopItemBonusData();
				bonusTable_.Add(key, data);

				return data;
			}

			return null;
		}
	}

	private void Load()
	{
		itemList_.Clear();
		// Only tab 5 is loaded, and the same literal 5 selects the tab below.
		tabIdx_ = 5;

		var itemListText = AssetBundleLoader.Load("text/data/shopItemList.txt", typeof(TextAsset)) as TextAsset;

		StringDictionary strDic = new StringDictionary("shopItemList.txt");

		JsonReader reader = new JsonReader(itemListText.text);
		while (reader.Read())
		{
			if ("PropertyName" == reader.Token.ToString())
			{
				// The first tab property with value 5 hands the reader to LoadTabData, which
				// consumes that tab's item array. Scanning stops when it returns true. When it
				// returns false on an unfiltered APPSTORE item, scanning continues.
				if (reader.IsPropertyName("tab") && 5 == reader.GetValueInt())
				{
					// Tab의 순서대로 쌓이기 때문에 Property 이름만 보고 결정할 수 있다.
					if (LoadTabData(reader, strDic))
					{
						break;
					}
				}
			}
		}

		// shopItem prefab 생성
		UIGrid grid = GetComponentInChildren<UIGrid>();
		// Old slots are removed before one prefab per item is added, so repeated Show calls don't
		// stack slots.
		grid.ClearImmediate();

		foreach (ShopItemData itemData in itemList_)
		{
			GameObject go = Instantiate(prefab) as GameObject;
			// Slots are moved to the popup's layer.
			CommonUtil.ChangeLayer(go, gameObject.layer);

			go.transform.parent = grid.transform;
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = Vector3.one;

			ShopItemSlot slot = go.GetComponent<ShopItemSlot>();

			slot.SetData(itemData);
		}

		grid.repositionNow = true;

		// IAP Init
		Plugins.FenretosIAP.GetRemainTransactions(true);
	}

	/// <summary>
	/// Accepts every price type, so the check in GetItemData never skips an entry.
	/// </summary>
	private static bool IsAblePriceType(ITEM_PRICE_TYPE priceType)
	{
		return true;
	}

	private bool LoadTabData(JsonReader reader, StringDictionary strDic)
	{
		ShopItemData itemData = new ShopItemData();
		SHOP_SLOT_TYPE slotType = SHOP_SLOT_TYPE.NONE;
		int charId = 0;
		bool hidden = false;

		// For the cash tab with the alternative shop enabled, a fixed crystal entry is added
		// before any parsed item.
		if (tabIdx_ == (int)SHOP_TAB.CASH && FriendManager.myData.enabled_alternative_Shop)
		{
			itemData.priceType = ITEM_PRICE_TYPE.CASH;
			itemData.icon = "img_crystal_8";
			itemData.name = Localization.Localize("SHOP5");
			itemData.desc = Localization.Localize("SHOP6");

			itemData.isAlternativeShop = true;
			itemList_.Add(itemData);
		}
		else
		{
			itemData.isAlternativeShop = false;
		}

		

		while (reader.Read())
		{
			if (reader.Token == JsonToken.ObjectStart)
			{
				// Only these fields are reset for each object. Fields such as price, icon,
				// pricetype or bonus_value keep the previous object's value when an entry omits
				// them.
				slotType = SHOP_SLOT_TYPE.NONE;
				charId = 0;
				hidden = false;
				itemData.eventItem = false;
				itemData.eventPackage = false;
				itemData.isAlternativeShop = false;
				itemData.itemid = string.Empty;
				itemData.name_fristbuy = string.Empty;
                itemData.desc_fristbuy = string.Empty;				
			}
			else if (reader.Token == JsonToken.ObjectEnd)
			{
				// Newbie and event packs skip APPSTORE entries and are kept only while
				// FriendManager reports the pack as buyable. That result is also stored for Show's
				// timer checks.
				if (PackageTypeHelper.IsNewbiePackShopItem(itemData.id))
				{
					//뉴비팩은 appstore는 제외시킴.
					if (itemData.priceType == ITEM_PRICE_TYPE.APPSTORE)
					{
						continue;
					}

					bEnableBuyNewbiePack_ = FriendManager.IsEnableNewbiePackage();

					// Skip
					if (!bEnableBuyNewbiePack_)
					{
						// Json 읽다가 break;를 사용하면 오류.
						continue;
					}
				}
				else if (PackageTypeHelper.IsEventPackShopItem(itemData.id))
				{
					//이벤트팩은 appstore는 제외시킴.
					if (itemData.priceType == ITEM_PRICE_TYPE.APPSTORE)
					{
						continue;
					}

					bEnableBuyEventPack_ = FriendManager.IsEnableEventPakage();

					// Skip
					if (!bEnableBuyEventPack_)
					{
						// Json 읽다가 break;를 사용하면 오류.
						continue;
					}
				}
				else if (itemData.priceType == ITEM_PRICE_TYPE.APPSTORE)
				{
					// Any other APPSTORE item stops this tab and returns false, leaving the items
					// already added in itemList_.
					return false;
				}

				if (hidden)
				{ continue; }

				// 처음 KADA를 곁들인 만찬 클리어 전에는 보여주지 않음.
				if (LobbyBg.None == FriendManager.lobbyBg
					&& SHOP_SLOT_TYPE.CHAR_CARD == slotType)
				{ continue; }

				// tabIdx must be set before the event checks, which build their key from it.
				itemData.tabIdx = tabIdx_;

				// 이벤트 아이템이 이벤트 기간에 참여하는 유저에게 제공되는 아이템인지 여부
				if (!EnableEventItem(itemData) || !EnableEventPackageItem(itemData))
				{
					continue;
				}

				// Uses the tab as the category for the lookup. Without a match, discounted_price
				// stays 0 and bonus_value and bonus_coin keep whatever the item already had.
				ShopItemBonusData bonusData = GetBonusData(itemData.id, itemData.tabIdx, false);
				itemData.discounted_price = 0;
				if (null != bonusData)
				{
					itemData.bonus_value = bonusData.bonus_value;
					itemData.discounted_price = bonusData.price;
					itemData.bonus_coin = bonusData.bonus_coin;
				}

				itemData.slotType = slotType;
				itemData.characterId = charId;
				itemList_.Add(itemData);
			}
			else if (reader.Token == JsonToken.ArrayEnd)
			{
				// The end of this tab's item array ends parsing.
				break;
			}
			else if (reader.Token == JsonToken.PropertyName)
			{
				if (reader.IsPropertyName("id"))
				{
					itemData.id = reader.GetValueInt();
				}
				else if (reader.IsPropertyName("name"))
				{
					itemData.name = strDic.Get(reader.GetValue());
				}
				else if (reader.IsPropertyName("name_fristbuy"))
				{
					itemData.name_fristbuy = strDic.Get(reader.GetValue());
				}
				else if (reader.IsPropertyName("desc"))
				{
					// The description is formatted with the max mob grade as {0}.
					itemData.desc = string.Format(strDic.Get(reader.GetValue()), UnlockManager.getMobGradeMax());
				}
				else if (reader.IsPropertyName("desc_fristbuy"))
				{
					itemData.desc_fristbuy = string.Format(strDic.Get(reader.GetValue()), UnlockManager.getMobGradeMax());
				}
				else if (reader.IsPropertyName("icon"))
				{
					itemData.icon = reader.GetValue();
				}
				else if (reader.IsPropertyName("price"))
				{
					itemData.price = reader.GetValueInt();
				}
				else if (reader.IsPropertyName("pricetype"))
				{
					itemData.priceType = (ITEM_PRICE_TYPE)reader.GetValueInt();
				}
				else if (reader.IsPropertyName("itemid"))
				{
					itemData.itemid = reader.GetValue();
				}
				else if (reader.IsPropertyName("bonus_value"))
				{
					itemData.bonus_value = reader.GetValueInt();
				}
				else if (reader.IsPropertyName("slot_type"))
				{
					slotType = (SHOP_SLOT_TYPE)reader.GetValueInt();
				}
				else if (reader.IsPropertyName("character_id"))
				{
					charId = reader.GetValueInt();
				}
				else if (reader.IsPropertyName("hidden"))
				{
					hidden = reader.GetValueBoolean();
				}
				else if (reader.IsPropertyName("event"))
				{
					itemData.eventItem = reader.GetValueBoolean();
				}
				else if (reader.IsPropertyName("event_package"))
				{
					itemData.eventPackage = reader.GetValueBoolean();
				}
			}
		}

		// After parsing, each listed item whose itemid is in firstBuyShopEventDic gets fristBuy
		// from the stored value (1 becomes true). The changed element is then written back into
		// the list.
		for (int idx = 0; idx < itemList_.Count; idx++)
		{
			if (!itemList_[idx].Equals(null))
			{
				ShopItemData _itemData = itemList_[idx];

				if (!string.IsNullOrEmpty(_itemData.itemid) && FriendManager.firstBuyShopEventDic.ContainsKey(_itemData.itemid))
				{
					_itemData.fristBuy = System.Convert.ToBoolean(FriendManager.firstBuyShopEventDic[_itemData.itemid]);
					itemList_[idx] = _itemData;
				}
			}
		}
		return true;
	}

	//이벤트 아이템이 이벤트 기간 참여 유저에게만 제공되는 아이템이고 그에 맞는 이벤트가 있는지 여부
	private bool EnableEventItem(ShopItemData itemData)
	{
		// An event item needs the event table, a cleared GATCHA tutorial step, and a
		// shop_event_list entry with key tabIdx * 10000 + id. Items that are not event items
		// always pass.
		if (itemData.eventItem)
		{
			if (null == eventTable_)
			{ return false; }

			if (!FriendManager.CheckTutorialCleared(TUTORIAL_STEP.GATCHA))
			{
				return false;
			}

			int key = itemData.tabIdx * 10000 + itemData.id;
			if (eventTable_.ContainsKey(key))
			{
				return true;
			}

			return false;
		}

		return true;
	}

	private bool EnableEventPackageItem(ShopItemData itemData)
	{
		// Event packages are hidden until the GATCHA tutorial step is cleared.
		if (itemData.eventPackage && !FriendManager.CheckTutorialCleared(TUTORIAL_STEP.GATCHA))
		{
			return false;
		}

		return true;
	}

	#region Data Helper
	/// <summary>
	/// Scans the detail array and returns true at the first object whose prefixed itemid equals
	/// itemId, e.g. a detail itemid of 100 matches a100. Fields accumulate in data across objects,
	/// so a match keeps earlier values for any field it omits. Returns false when nothing matches.
	/// </summary>
	public static bool GetItemData(string itemId, ref ShopItemData data)
	{
		var itemListText = AssetBundleLoader.Load("text/data/shopItemList.txt", typeof(TextAsset)) as TextAsset;

		// Detail 데이터 처리를 위해 language 다시 로드
		StringDictionary strDic = new StringDictionary("shopItemList.txt");

		JsonReader reader = new JsonReader(itemListText.text);
		while (reader.Read())
		{
			if (reader.IsPropertyToken())
			{
				if (reader.IsPropertyName("detail"))
				{
					while (reader.Read())
					{
						if (reader.IsArrayEndToken())
						{ break; }

						//Json 정보를 설정
						if (reader.IsObjectEndToken())
						{
							if (data.itemid != itemId)
							{
								continue;
							}

							if (IsAblePriceType(data.priceType) == false)
							{
								continue;
							}

							return true;
						}
						else if (reader.IsPropertyToken())
						{
							if (reader.IsPropertyName("price"))
							{
								data.price = reader.GetValueInt();
							}
							else if (reader.IsPropertyName("pricetype"))
							{
								data.priceType = (ITEM_PRICE_TYPE)reader.GetValueInt();
							}
							else if (reader.IsPropertyName("itemid"))
							{
								data.itemid = GetStorePrefix() + reader.GetValue();
							}
							else if (reader.IsPropertyName("name"))
							{
								data.name = strDic.Get(reader.GetValue());
							}
						}
					}
				}
			}
		}

		return false;
	}

	/// <summary>
	/// 상품 아이템에 접두어와 관련된 함수
	/// </summary>
	public static string GetStorePrefix()
	{
		return "a";
	}
	#endregion Data Helper
}
