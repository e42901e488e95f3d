/*
 * Receives plugin and web-request callbacks by method name on one persistent GameObject and drives
 * the in-app purchase flow. A purchase or a restored transaction is parsed by parsePurchases, then
 * sent to the server's billingverify endpoint. The verify response updates cash and consumes the
 * purchase through the IAP plugin and billingconsume, and the consume response shows the reward
 * popup. The purchase fields and flags below hold that state across these asynchronous callbacks,
 * so each step reads what the one before it set. Sign-in, channel and social callbacks are
 * forwarded to the static eventListener, and Update, pause and disable are relayed to static
 * delegates.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class PluginsCallback : MonoBehaviour
{
	#region singleton-reference
	/// <summary>
	/// Holds one parsed purchase; parsePurchases fills only itemid, marketTID, localcurrency and
	/// localcents.
	/// </summary>
	public class PurchaseData
	{
		public string itemid;
		public string marketTID;
		public string localcurrency;
		public long localcents_;
		/// <summary>
		/// Reads and writes the public localcents_ field, so both names share one value.
		/// </summary>
		public long localcents{get{return localcents_;} set{localcents_ = value;}}
		public long fusn;
		public bool bonus;
		public bool verified;
	}
	
	static PluginsCallback instance_;
	/// <summary>
	/// Static, so every receiver set through the eventReceiver property is shared by all code.
	/// </summary>
	public static GameObject eventListener;
	public delegate void OnProc();
	public delegate void OnProc2(bool pause);
	/// <summary>
	/// Invoked once per frame from Update when not null; callers assign or combine handlers here.
	/// </summary>
	public static OnProc onUpdateProc;
	public static OnProc2 onApplicationPauseProc;
	public static OnProc onDisableProc;
	//지금 처리해야하는 퀘스트 아이디
	private string questID = "";
	
	/// <summary>
	/// The object is looked up by Plugins.common.callbackName, so messages addressed to that name
	/// reach this component.
	/// </summary>
	public static PluginsCallback instance
	{
		get
		{
			if(instance_ == null)
			{
				string objectName = Plugins.common.callbackName;
				GameObject obj = GameObject.Find(objectName);
				if(obj == null)
				{
					obj = new GameObject(objectName);
					// Only an object created here is kept across scene loads; one found by name is
					// left as it is.
					DontDestroyOnLoad(obj);
				}
				// Reuses an attached component before adding one, so the object never carries two.
				instance_ = obj.GetComponent<PluginsCallback>();
				if(instance_ == null)
					instance_ = obj.AddComponent<PluginsCallback>();
			}
			return instance_;
		}
	}
	/// <summary>
	/// Unlike instance, this never creates the object or component.
	/// </summary>
	public static bool IsCreated()
	{
		return instance_ != null;
	}
	#endregion

	public void Install()
	{
		Plugins.thirdparty.Init();
	}

	void Update()
	{
		if (onUpdateProc != null)
			onUpdateProc();
	}
	
	/// <summary>
	/// Cash gained by the last verify, computed in OnVerifyBillingOk as new cash minus old cash.
	/// </summary>
	int purchasedCount_ = 0;
	/// <summary>
	/// Last verify payload, kept so retries resend exactly the same purchases.
	/// </summary>
	string verifyParam_ = string.Empty;
	string currentTransactionId_ = string.Empty;
	string currentMarketTID_ = string.Empty;
	int currentPrice_ = 0;
	/// <summary>
	/// Reset to 3 before each new verify; OnVerifyBillingFail counts it down.
	/// </summary>
	public int retryCount_ = 3;
	/// <summary>
	/// True only for a purchase the user just made; only then are verify failures retried and the
	/// reward popup shown.
	/// </summary>
	bool isPurchasePhase_ = false;
	bool isEventPackage_ = false;
	bool isFristBuy_ = false;	// 사용자 첫 구매인지
	bool isGetRemain = false;	// 재검증인지 구별

	/// <summary>
	/// Stores the quest ID so a retry can resend the same request; CompleteQuestOk clears it.
	/// </summary>
	private void OnQuestCompleted(string _questID)
	{
		questID = _questID;

		string url = "quest/complete?questID=" + questID;
        WWWUtil.instance.Get(url, this.gameObject, "CompleteQuestOk", "CompleteQuestFail", true, true);
	}
	
	private void CompleteQuestOk(string text)
    {
		questID = string.Empty;
        Debug.Log("CompleteQuestOk" + text);
    }        

	private void CompleteQuestFail(string error)
    {
		// 실패한 경우 팝업창을 띄워줘서 다시 복구가 가능하게 요청을 해준다.
		PopupUI.instance.ShowOk(Localization.LocalizeStatic("ERROR1"), this.gameObject, "CompleteQuestRetry");
    }
	
	private void CompleteQuestRetry()
	{
		string url = "quest/complete?questID=" + questID;
		WWWUtil.instance.Get(url, this.gameObject, "CompleteQuestOk", "CompleteQuestFail", true, true);
	}

	void OnGetProducts(string text)
	{    
		Debug.Log ("[IAP] OnGetProducts:" + text);
		Plugins.FenretosIAP.OnGetProducts(text);
   	}
	/// <summary>
	/// Restores pending transactions: with the purchase flag cleared, a failed verify is not
	/// retried and no reward popup appears, and isGetRemain lets an empty success list still
	/// consume.
	/// </summary>
	void OnGetRemainTransactions(string text)
	{
		Debug.Log ("[IAP] OnGetRemainTransactions: " + text);
		Debug.Log("[ProgressUI] hide OnGetRemainTransactions");
		ProgressUI.instance.Hide();
		if (string.IsNullOrEmpty (text))
		{
			// 자체 영수증이 필요한 모양... '재검증'을 포기합니다. 
			return;
		}
   		
   		parsePurchases (text);
   		isPurchasePhase_ = false;
   		isEventPackage_ = false;
		
		isGetRemain = true;
   		retryCount_ = 3;
   		SendVerify (text);
	}
	/// <summary>
	/// Builds a query like billingverify?purchases=&lt;Base64 of
	/// text&gt;&amp;sid=…&amp;storetype=…&amp;cID=…; an empty text returns early and leaves
	/// verifyParam_ unchanged.
	/// </summary>
	void SendVerify(string text)
	{
		Debug.Log ("SendVerify  text :"+text);
        if (string.IsNullOrEmpty (text))
         	return;

		verifyParam_ = text;

        System.Text.StringBuilder query = new System.Text.StringBuilder ();
   		query.Append ("billingverify?purchases=")
			.Append (CryptUtil.Base64Encode (text));
		query.Append ("&sid=").Append (FriendManager.myData.sid);
		query.Append ("&storetype=").Append(Plugins.FenretosIAP.GetStoreType());
		query.Append ("&cID=").Append (Plugins.FenretoS.playerId);

		WWWUtil.instance.Get( query.ToString (),
			this.gameObject, "OnVerifyBillingOk", "OnVerifyBillingFail", true,true);
	}
	/// <summary>
	/// Reads the reply as a token stream, so properties are handled in the order they arrive and a
	/// missing one keeps its default.
	/// </summary>
	public void OnVerifyBillingOk (string text)
	{
   		Debug.Log ("OnVerifyBillingOk text :" + text);
		long timestamp = 0;
		string vd = string.Empty;
		// string success 말고, system.collections의 generic(상대 위치가 아닌, system에 있는 걸 사용해야 한다.) 쓰자.
		List<string> successlist = new List<string>();

		JsonReader reader = new JsonReader (text);
		while (reader.Read ()) 
		{
			if (JsonUtil.IsPropertyName (reader, "cash"))
			{
				int cash = JsonUtil.GetValueInt (reader);
				
				Plugins.thirdparty.trackCash(cash);
				
				// The delta must be taken before the stored cash is overwritten; for example, old
				// 100 and new 150 give 50.
				purchasedCount_ = cash - FriendManager.myData.cash;
				FriendManager.myData.cash = cash;
			} 
			else if (JsonUtil.IsPropertyName (reader, "verify_data")) 
			{
				vd = JsonUtil.GetValue (reader);
			} 
			else if (JsonUtil.IsPropertyName (reader, "total_cent_spent")) 
			{
				FriendManager.myData.lifetime_spend = JsonUtil.GetValueLong (reader);
			} 
			else if (JsonUtil.IsPropertyName (reader, "first_by_dt")) 
			{
				FriendManager.myData.first_buy_dt = JsonUtil.GetValueLong (reader);
			}
			else if(JsonUtil.IsPropertyName(reader, "succ_ids"))
			{
				string strCheck = JsonUtil.GetValue(reader).ToString();
				Debug.Log("OnVerifyBillingOk strCheck :" + strCheck);
				Debug.Log("OnVerifyBillingOk JsonUtil.GetValue(reader) :" + JsonUtil.GetValue(reader));
				// JsonReader is a class, so this is the same reader; the inner loop advances the
				// outer one past the whole succ_ids array.
				JsonReader readerSucc = reader;			
				
				// Collects each transactionId value until the array ends or a null value appears.
				while (readerSucc.Read ()) 
				{		
					if(JsonUtil.IsValueNull(readerSucc))
					{
						Debug.Log("JsonUtil.IsValueNull (readerSucc)");
						break;
					}							
					else if("ArrayEnd" == readerSucc.Token.ToString())
					{
						Debug.Log("ArrayEnd == readerSucc.Token.ToString ()");
						break;
					}
					else if("PropertyName" == readerSucc.Token.ToString())
					{
						Debug.Log("PropertyName");
						if (JsonUtil.IsPropertyName (readerSucc, "transactionId"))
						{
							successlist.Add (JsonUtil.GetValue (readerSucc));
							Debug.Log("OnVerifyBillingOk strSuccessList :" + successlist[successlist.Count - 1]);
						}
					}
				}		
			}
		}
   		// Billing is reset and the UI refreshed whether or not any transaction succeeded.
   		Plugins.FenretosIAP.ResetBilling ();
		Debug.Log("OnVerifyBillingOk ResetBilling");

		SingletonMono<EventManager>.Instance.dispatchEvent (new CustomEventObj(CustomEventObj.UI_UPDATE));

		Debug.Log("OnVerifyBillingOk strSuccessList.Count :"+successlist.Count);
		if(successlist.Count == 0)
		{
			Debug.Log("OnVerifyBillingOk string.IsNullOrEmpty ");
			// A restore with no successes still consumes vd; a fresh purchase with no successes
			// only shows an error and consumes nothing.
			if(isGetRemain)
			{
				Debug.Log("OnVerifyBillingOk isGetRemain == true");
				Plugins.FenretosIAP.Consume(vd);
			}
			else
			{
				Debug.Log("OnVerifyBillingOk isGetRemain == false");
				PopupUI.instance.ShowOk(Localization.Localize("VERIFY_ERROR1"));
			}
		}
		else
		{
			successlist.Clear();
			// Consumes through the IAP plugin here and again on the server through Consume below,
			// both with the same verify data.
			Plugins.FenretosIAP.Consume(vd);
			Debug.Log("OnVerifyBillingOk Consume (vd)");

			// Uses the price and IDs captured by the most recent parsePurchases.
			NMLog.BuyCash(purchasedCount_, currentPrice_, currentTransactionId_, currentMarketTID_);
			
			Consume (vd);
			Plugins.FenretosIAP.GemPackageTracking ();
		}
   	}
	public void OnVerifyBillingFail ()
	{
        // 네트웍 상태가 안좋을때 실패할 것으로 예상된다

		if(isPurchasePhase_)
		{
			// Pre-decrement: from 3 the first two failures resend and the third shows the popup,
			// so three requests go out before the user is asked. Outside the purchase phase a
			// failure does nothing.
			if(--retryCount_ == 0 )
			{
				PopupUI.instance.ShowOkCancel(Localization.LocalizeStatic("ERROR1"), this.gameObject, "ResetResendVerify", "");
			}
			else
			{		
				SendVerify (verifyParam_);
			}
		}
	}
	
	/// <summary>
	/// Gives the user another full set of three attempts with the same payload.
	/// </summary>
	void ResetResendVerify()
    {
        retryCount_ = 3;
        
        SendVerify(verifyParam_);
    }
	
	public void Consume (string verifyData)
	{
		Debug.Log("Consume ");		
		
		Debug.Log ("[IAP] Consume:" + verifyData);
   
		// Produces billingconsume?storetype=…&purchases=<Base64 of verifyData>.
		string query = "billingconsume";
		query = query + "?storetype=" + Plugins.FenretosIAP.GetStoreType ();
		query = query + "&purchases=" + CryptUtil.Base64Encode (verifyData);

        WWWUtil.instance.Get(query.ToString(),
            this.gameObject, "OnConsumeBillingOk", "OnConsumeBillingFail", true,false);
	}
	
	
	public void OnConsumeBillingOk(string text)
	{
        Debug.Log(string.Format("OnConsumeBillingOk() {0}", text));

        // A zero cash delta or a restored transaction shows no popup; otherwise the label is
        // chosen in the order event package, first buy, plain.
        if (isPurchasePhase_ && purchasedCount_ != 0)
        {
            if (isEventPackage_)
            {
                NewbiePackPopupUI.instance.ReceiveItem();

                RewardItemUI.ShowCash(purchasedCount_, Localization.Localize("SHOP8"), this.gameObject, "OnCloseCash", Localization.Localize("TR_SHOP1"));
            }
            else if (isFristBuy_)
            {
                RewardItemUI.ShowCash(purchasedCount_, Localization.Localize("SHOP8"), this.gameObject, "OnCloseCash", Localization.Localize("TR_SHOP2"));
            }
            else
            {
                RewardItemUI.ShowCash(purchasedCount_, Localization.Localize("SHOP8"), this.gameObject, "OnCloseCash", "");
            }
        }
	}

	void OnCloseCash()
    {
        // For non-event packages, the first-purchase notice is shown once, the flag is cleared,
        // and the shop reopens on the cash tab.
        if (!isEventPackage_)
        {
			// 첫 결제에 대한 보상 알림
            if (FriendManager.myData.isFirstBuy)
            {
                PopupUI.instance.ShowOk(Localization.Localize("SHOP19"));
                FriendManager.myData.isFirstBuy = false;
            }

            CustomEventObj E = new CustomEventObj(CustomEventObj.UI_SHOPLIST_OPEN_TAB);
            E.arguments.Add("param", SHOP_TAB.CASH);            
            SingletonMono<EventManager>.Instance.dispatchEvent(E);
        }
    }

	public void OnConsumeBillingFail()
	{
        Debug.LogError("OnConsumeBillingFail()");
	}
    
	/// <summary>
	/// Keeps only numeric characters and parses them: "$4.99" gives 499 and "1,200" gives 1200. An
	/// unknown product, a string with no digits, or a value too large for int returns -1.
	/// </summary>
	int getItemPrice(string itemid)
	{
		IAPSkuDetails product = Plugins.FenretosIAP.GetProductDetails(itemid);
		if (product == null)
			return -1;
		
		string price = product.amount;
        System.Text.StringBuilder sb = new System.Text.StringBuilder(price.Length);
		int priceInt;
        for (int i = 0; i < price.Length; i++)
        {
            if (char.IsNumber(price[i]))
                sb.Append(price[i]);
        }
        if (int.TryParse(sb.ToString(), out priceInt))
            return priceInt;
		return -1;
	}
    
	/// <summary>
	/// Clears the current price, IDs and first-buy flag first, so values from an earlier purchase
	/// never carry over.
	/// </summary>
	void parsePurchases(string text)
	{
		PurchaseData data = null;
		
		currentTransactionId_ = string.Empty;
		currentMarketTID_ = string.Empty;
		currentPrice_ = 0;
		isFristBuy_ = false;
		
   		JsonReader reader = new JsonReader(text);
   		while (reader.Read())
   		{
			if (JsonUtil.IsObjectStartToken(reader))
			{
				// Each JSON object starts a new record, so with several purchases the item checks
				// below see only the last object.
				data = new PurchaseData();
			}
			else if (JsonUtil.IsObjectEndToken(reader))
				continue;
			else if (JsonUtil.IsPropertyToken(reader))
			{
				if (JsonUtil.IsPropertyName(reader, "itemId"))
				{
					data.itemid = JsonUtil.GetValue(reader);
					// The price is looked up from the product list and not read from the purchase
					// JSON.
					currentPrice_ = getItemPrice(data.itemid);
				}
				else if (JsonUtil.IsPropertyName(reader, "transactionId"))
				{
					currentTransactionId_ = JsonUtil.GetValue(reader);
				}
				else if (JsonUtil.IsPropertyName(reader, "marketTID"))
				{
					data.marketTID = JsonUtil.GetValue(reader);
					currentMarketTID_ = data.marketTID;
				}
				else if (JsonUtil.IsPropertyName(reader, "amountMicrosOnMarket"))
				{
					// Micros to cents with truncation: 4,990,000 becomes 499.
					data.localcents = JsonUtil.GetValueLong(reader) / 10000;
				}
				else if (JsonUtil.IsPropertyName(reader, "currencyCodeOnMarket"))
				{
					data.localcurrency = JsonUtil.GetValue(reader);
				}
			}
   		}
		
		// 이벤트 상점인 경우.....
		if (!string.IsNullOrEmpty(data.itemid) && FriendManager.firstBuyShopEventDic.ContainsKey(data.itemid))
		{		
			// 0이라고 하는 것(value=0)은 이미 보상받을 수 없는 상태임.
			if (FriendManager.firstBuyShopEventDic[data.itemid] != 0)
			{
				isFristBuy_ = true;
			}
			
			// 이벤트 보상은 못받는 것으로 처리한다.
			FriendManager.firstBuyShopEventDic[data.itemid] = 0;
		}
		
		
		// 뉴비 패키지 혹은 파이널 패키지는 구입 성공시 별도 처리 (가챠처럼 알림창 띄우고 아이템 보여주고 등등...)
		isEventPackage_ = isEventPackageItem(data.itemid);
	}

	void OnPurchase(string text)
	{
		Debug.Log("[ProgressUI] hide OnPurchase");
        Debug.Log ("[IAP] onPurchase:" + text);
		ProgressUI.instance.Hide();
		
		// Revenue uses the plugin's current itemCode and is skipped when the price lookup returns
		// -1.
		int price = getItemPrice(Plugins.FenretosIAP.itemCode);
		if(price >= 0) { Plugins.thirdparty.AdjustTrackRevenue(price); }
   		
		parsePurchases(text);
		
		isGetRemain = false;

   		isPurchasePhase_ = true;
   		retryCount_ = 3;
   		SendVerify (text);
	}

    void OnPurchaseFailed(string text)
    {
		Debug.Log("[ProgressUI] hide OnPurchaseFailed");
		Debug.Log ("[IAP] onPurchaseFailed:" + text);
		ProgressUI.instance.Hide();

        string error = JsonUtil.GetValue(text, "error");
		NMLog.BuyCancel(currentPrice_, error, currentTransactionId_);

        // The "-1005" error code ends here silently, with no popup and no billing reset.
        if (error.Equals("-1005"))
            return;

        PopupUI.instance.ShowOk(Localization.Localize ("SHOP9"));

		// 결제를 하지 않았으면 구매 리셋 처리함
		Plugins.FenretosIAP.ResetBilling();
    }
    
	void OnConsume (string text)
	{
		Debug.Log ("[IAP] onConsume:" + text);
	}
	
	// 뉴비 or 파이널 패키지 여부
	bool isEventPackageItem (string itemID)
	{
		// Matches by case-sensitive substring, so an ID such as "pkg_beginner_01" counts as an
		// event package.
		return itemID.Contains ("beginner") || itemID.Contains ("firsttime") || itemID.Contains ("ramadan") || itemID.Contains ("legendary") || itemID.Contains("might") || itemID.Contains("welcome");
	}
	
	
	
	
	public GameObject eventReceiver
	{
		get { return eventListener; }
		set { eventListener = value; }
	}     
    /// <summary>
    /// Order matters: playerId is stored before security and IAP are initialised with it, and the
    /// listener is told only after both.
    /// </summary>
    void OnSignIn(string playerId)
    {
		Plugins.FenretoS.playerId = playerId;
		
        // Debug builds key security with a fixed literal; other builds use the player ID.
        Plugins.security.Init(Debug.isDebugBuild ? "DEBUG_SECURITY_KEY_PLACEHOLDER" : playerId);
		
		Debug.Log ("OnSignIn CrittercismSetUsername playerId : " + playerId);
		Plugins.thirdparty.CrittercismSetUsername(playerId);

        bool bUseSandbox = false;
        // The IAP plugin uses its sandbox only when the server zone is exactly "dev".
        if (ServerInfo.nm_zone.CompareTo("dev") == 0)
            bUseSandbox = true;

        Plugins.FenretosIAP.Init(playerId, bUseSandbox);


        if (eventReceiver != null)
            eventReceiver.SendMessage("OnSignIn");
    }

    void OnSignInFailed(string error)
    {
        // An empty error is not forwarded.
        if (!string.IsNullOrEmpty(error) && eventReceiver != null)
            eventReceiver.SendMessage("OnSignInFailed", error);
    }
    
	void OnConnectToChannel ()
	{
		Debug.Log ("[FENRETOS] OnConnectToChannel");
		if(null != eventReceiver)
			eventReceiver.SendMessage("OnConnectToChannel", SendMessageOptions.DontRequireReceiver);
		
		// Requests the profile for whichever channel just connected; only a Facebook connect is
		// also tracked.
		Plugins.FenretoS.RequestChannelProfile(Plugins.FenretoS.channelCode);

		if(Plugins.FenretoS.channelCode == PluginsFenretoS.Channel.Facebook)
			Plugins.thirdparty.AdjustTrackEvent(PluginsThirdParty.ADJUST_EVENT_FB_CONNECT);
	}
	
	void OnConnectToChannelFailed (string error)
	{
		if (!string.IsNullOrEmpty (error)) 
		{
			Debug.Log ("[FENRETOS] OnConnectToChannelFailed : " + error);
			if (null != eventReceiver)
				eventReceiver.SendMessage ("OnConnectToChannelFailed", error, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	void OnDisconnectFromChannel ()
	{
		Debug.Log ("[FENRETOS] OnDisconnectFromChannel");
		if(eventReceiver != null)
			eventReceiver.SendMessage ("OnDisconnectFromChannel");
	}
	
	void OnDisconnectFromChannelFailed (string error)
	{
		if (!string.IsNullOrEmpty (error)) 
		{
			Debug.Log ("[FENRETOS] OnDisconnectFromChannelFailed : " + error);
			eventReceiver.SendMessage ("OnDisconnectFromChannelFailed", error);
		}
	}
	
	void OnSelectChannelConnectOption ()
	{
		Debug.Log ("[FENRETOS] OnSelectChannelConnectOption");
		eventReceiver.SendMessage ("OnSelectChannelConnectOption", Plugins.FenretoS.channelConnectOption);
	}
	
	void OnSelectChannelConnectOptionFailed (string error)
	{
		if (!string.IsNullOrEmpty (error))
		{
			Debug.Log ("[FENRETOS] OnSelectChannelConnectOptionFailed : " + error);
			eventReceiver.SendMessage ("OnSelectChannelConnectOptionFailed", error);
		}
	}
	
	void OnChannelChanged ()
	{
		Debug.Log ("[FENRETOS] OnChannelChanged");
	}
	
	void OnRequestFacebookProfile(string text)
	{
		Debug.Log ("[FENRETOS] OnRequestFacebookProfile : " + text);
		FriendManager.ParseMyFacebookData(text);	
	}

	// JSON 형태로 받으며 {"gamefriends": [{"profile": { "id", "accessURL", "imageURL", "name", "nickname" }}, ...]}
	void OnRequestFacebookFriends(string text)
	{
		Debug.Log ("[FENRETOS] OnRequestFacebookFriends : " + text);
		FriendManager.ParseFacebookFriendsData(text);
	}
	
	void OnRequestGameCenterProfile(string text)
	{
		Debug.Log ("[FENRETOS] OnRequestGameCenterProfile : " + text);
	}
	
	void OnRequestGameCenterFriends(string text)
	{
		Debug.Log ("[FENRETOS] OnRequestGameCenterFriends : " + text);
	}
	
	/// <summary>
	/// invite becomes true only when "result" is 1; the IDs in the "invitefids" array are logged,
	/// and the listener gets the raw result string.
	/// </summary>
	void OnInviteFacebookFriends(string result)
	{
		bool invite = false;
		if (!string.IsNullOrEmpty (result)) 
		{
			invite = false;
			JsonReader reader = new JsonReader(result);
			while (reader.Read())
			{
				if (JsonUtil.IsPropertyName (reader, "result"))
				{
					invite = JsonUtil.GetValueInt(reader) == 1;
				} 
				else if(JsonUtil.IsPropertyName(reader, "invitefids"))
				{
					List<string> invitefs = new List<string>();
					while (reader.Read())
					{
						if (JsonUtil.IsArrayEndToken (reader)) 
						{
							// 배열의 끝
							break;
						} 
						else if(JsonUtil.IsArrayStartToken(reader))
						{
							continue;
						}
						else
						{
							string value = JsonUtil.GetValue(reader);
							invitefs.Add (value);
						}
					}
				
					NMLog.InviteFaceBookFriend(invitefs);
				}
			}
		}

		Debug.Log ("[FENRETOS] OnInviteFacebookFriends : " + result);
		if (eventReceiver != null)
			eventReceiver.SendMessage("OnInviteFacebookFriends", result);

		if(invite)
			Plugins.thirdparty.AdjustTrackEvent(PluginsThirdParty.ADJUST_EVENT_INVITE_FB_FRIEND);
	}
	
	void OnGetUsePushNotification(string pushEnabled)
	{
		Debug.Log ("[ProgressUI] hide OnGetUsePushNotification");
		ProgressUI.instance.Hide();
		
		// Only "1" means enabled; any other value is false.
		bool enabled = pushEnabled.Equals("1");
		Debug.Log("[FENRETOS] OnGetUsePushNotification : " + enabled);
		eventReceiver.SendMessage("OnGetUsePushNotification", enabled);
	}
	
	void OnViewOpened(string result)
	{
		Debug.Log("[ProgressUI] hide OnViewOpened");
		ProgressUI.instance.Hide();
		if(null != eventReceiver)
			eventReceiver.SendMessage("OnViewOpened", SendMessageOptions.DontRequireReceiver);
	}

	void OnRewarded(string result)
	{
		Debug.Log("OnRewarded");
		// Empty callback names mean the response is not handled here.
		WWWUtil.instance.Get ("ravenVerify", this.gameObject, "", "", true, true);
	}
	void OnFacebookRequest(string result)
	{
		Debug.Log("OnFacebookRequest");
	}

	void OnFacebookFeed(string result)
	{
		Debug.Log("[FENRETOS] OnFacebookFeed : " + result);
		if(null != eventReceiver)
			eventReceiver.SendMessage("OnFacebookFeed", SendMessageOptions.DontRequireReceiver);
	}
	
	void OnApplicationPause(bool pause)
	{
		if (onApplicationPauseProc != null)
			onApplicationPauseProc(pause);
	}

	void OnApplicationFocus(bool focus)
	{
		// Notifications are told about every focus change, whether gained or lost.
		NotificationManager.OnApplicationFocus(focus);

		//특정 메시지가 모바일에서 포커스가 될때마다 도착하지 않는 문제가 있어서 주기적으로 호출해주도록 한다.
		if (focus == true)
			NMLog.Login (1);
	}
	
	void OnDisable()
	{
		if (onDisableProc != null)
			onDisableProc();
	}
}
