/*
 * Shows a modal popup for a character reward. It is either a single character with title, name,
 * icon and grade gauge, or a gacha panel that cycles candidate characters through slots every half
 * second until bought, then reveals each drawn character in turn. A lazily loaded singleton prefab
 * instance holds the shared state: a queue of pending character ids, the listener notified on buy
 * or close, and flags for gacha mode, rebuy and the mission popup. While the popup is shown, input
 * on every other UICamera is switched off, and it is restored on close. A discounted rebuy sends a
 * purchase request whose JSON response is parsed into new characters, cash and missions, which
 * feed back into the result queue.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class RewardCharacterUI : MonoBehaviour
{
	/// <summary>
	/// Loads and instantiates the prefab on first access, or after the previous instance was
	/// destroyed; every static Show method goes through here, so calling one creates the popup if
	/// none exists.
	/// </summary>
	public static RewardCharacterUI instance
	{
		get
		{
			if (null == instance_)
			{
				GameObject obj = AssetBundleLoader.Load("ui/RewardCharacterUI.prefab", typeof(GameObject)) as GameObject;
				GameObject ui = Instantiate(obj, Vector3.zero, Quaternion.identity) as GameObject;
				instance_ = ui.GetComponent<RewardCharacterUI>();
			}
			return instance_;
		}
	}

	private static RewardCharacterUI instance_;

	public UICamera rootCamera;
	public UILabel titleLabel;
	public UILabel nameLabel;
	public UITexture iconTexture;
	public UIImageGauge gradeGauge;

	public GameObject normalPanel;
	public GameObject gachaPanel;
	public LobbyCharacterView gachaCharacterView;
	public UILabel gachaTitleLabel;
	public GameObject gachaNameObj;
	public UILabel gachaNameLabel;
	public UIImageGauge gachaGradeGauge;
	public UIButton okButton;
	public UIButton buyButton;
	public UIButton closeButton;
	public GameObject shareButtons;

	/// <summary>
	/// Indexes into discount: the container object first, then the objects whose child labels hold
	/// the original and the discounted price.
	/// </summary>
	enum eTYPE_DISCOUNT
	{
		eTYPE_DISCOUNT_OBJECT,
		eTYPE_DISCOUNT_ORIGINAL_PRICE,
		eTYPE_DISCOUNT_DISCOUNT_PRICE,
		eTYPE_DISCOUNT_END
	}

	public GameObject[] discount;

	public CharacterSlotBase[] gachaSlots;
	public GameObject whitePanel;
	public RewardPriceInfo priceInfo;
	public UILabel gachaDesc;

	public GameObject characterBG;
	public GameObject nonCharacterBG;

	/// <summary>
	/// Receiver and method name for SendMessage. The popup methods set them, and they are called
	/// when the buy button is clicked or on a close with no queued results left.
	/// </summary>
	GameObject eventListener_ = null;
	string methodName_;

	/// <summary>
	/// When true, OnClose keeps revealing queued characters before notifying anyone.
	/// </summary>
	bool isGacha_ = false;
	/// <summary>
	/// rebuy_ shows the discounted rebuy offer on each result once the gacha tutorial is cleared.
	/// rebuyEnabled_ blocks a second rebuy request until the previous response has been handled,
	/// plus a half-second delay.
	/// </summary>
	bool rebuy_ = false;
	bool rebuyEnabled_ = false;

	int currentCharacter_ = 0;
	string chatMsgType_ = string.Empty;
	bool showChatMsg_ = true;

	bool bShowMissionPopup_ = false;

	/// <summary>
	/// Results still to be revealed. ShowNextResult takes the front id and removes it, so {10, 20}
	/// shows 10, then 20 on close, then a further close really closes.
	/// </summary>
	List<int> characterList_ = new List<int>();

	/// <summary>
	/// Clears the singleton so the next access loads a fresh prefab.
	/// </summary>
	void OnDestroy()
	{
		instance_ = null;
	}

	/// <summary>
	/// Non-gacha path: resets the mode flags and the queue so a close goes straight to the
	/// listener, and no mission popup is shown when no listener is given.
	/// </summary>
	public static void Show(int character, string title, GameObject eventListener = null, string methodName = "")
	{
		instance.isGacha_ = false;
		instance.rebuy_ = false;
		instance.bShowMissionPopup_ = false;
		instance.characterList_.Clear();
		instance.ShowPopup(character, title, eventListener, methodName);

		instance.ShowCharacterBG(false);
	}

	ShopItemData itemData_;
	/// <summary>
	/// Shop gacha entry: stores the item so the rebuy prices and purchase logging can read it
	/// later, and marks results with the shop chat message type.
	/// </summary>
	public static void ShowGacha(ShopItemData itemData, GameObject eventListener = null, string methodName = "")
	{
		instance.itemData_ = itemData;
		instance.chatMsgType_ = "GACHA";
		instance.isGacha_ = true;
		instance.rebuy_ = false;
		instance.bShowMissionPopup_ = true;
		instance.characterList_.Clear();
		instance.ShowGachaPopup(itemData, eventListener, methodName);
	}

	/// <summary>
	/// Ticket gacha entry; itemData_ keeps whatever value it already had.
	/// </summary>
	public static void ShowGacha(REWARD_TYPE rewardType, GameObject eventListener = null, string methodName = "")
	{
		instance.chatMsgType_ = "GACHATKT";
		instance.isGacha_ = true;
		instance.rebuy_ = false;
		instance.bShowMissionPopup_ = true;
		instance.characterList_.Clear();
		instance.ShowGachaPopup(rewardType, eventListener, methodName);
	}

	/// <summary>
	/// Replaces the queue with the drawn characters and reveals the first one; rebuyEnabled_ is set
	/// so a rebuy can be requested from this result. data_ is cast to ShopItemData, so callers pass
	/// that type or null.
	/// </summary>
	public static void ShowGachaResult(int[] character_list, object data_ = null, bool rebuy = false, bool bShop = true, bool showMsg = true)
	{
		instance.chatMsgType_ = bShop ? "GACHA" : "GACHATKT";
		instance.isGacha_ = true;
		instance.rebuy_ = rebuy;
		instance.rebuyEnabled_ = true;
		instance.bShowMissionPopup_ = true;
		instance.characterList_.Clear();
		instance.characterList_.AddRange(character_list);
		instance.showChatMsg_ = showMsg;
		if (data_ != null)
			instance.itemData_ = (ShopItemData)data_;
		instance.ShowNextResult();
	}

	/// <summary>
	/// Shows bought cards through the gacha panel without setting isGacha_, so whether closing
	/// walks the rest of the queue depends on the flag already on the instance.
	/// </summary>
	public static void ShowCharacterBuy( int[] character_list, string title ,string desc)
	{
		instance.rebuy_ = false;
		instance.bShowMissionPopup_ = true;
		instance.characterList_.Clear();
		instance.characterList_.AddRange( character_list );
		instance.ShowCardBuy( title ,desc );
	}

	public static void Close()
	{
		instance.OnClose();
	}

	/// <summary>
	/// Single-character layout; a grade of 5 or more also vibrates the device.
	/// </summary>
	void ShowPopup(int character, string title, GameObject eventListener, string methodName)
	{
		gameObject.SetActive(true);
		EnableCollision(false);

		normalPanel.SetActive(true);
		gachaPanel.SetActive(false);

		titleLabel.text = title;
		nameLabel.text = CharacterDataManager.GetCharacterName(character);

		CommonUtil.SetCharacterTexture(iconTexture, character);
		int grade = CharacterDataManager.GetCharacterGrade(character);
		gradeGauge.SetCharacter(character);

		// 황금몬스터
		if (grade >= 5)
		{
			VibrationManager.Vibrate();
		}

		eventListener_ = eventListener;
		methodName_ = methodName;
		
		AudioManager.PlaySFX("item_lottery");



	}

	/// <summary>
	/// Hides the discount, close and buy controls, then reveals the first queued card; the
	/// description is cleared here because ShowNextResult never sets it.
	/// </summary>
	void ShowCardBuy(string title, string desc)
	{

		EnableCollision(false);

		discount[(int)eTYPE_DISCOUNT.eTYPE_DISCOUNT_OBJECT].SetActive(false);
		closeButton.gameObject.SetActive(false);
		buyButton.gameObject.SetActive(false);


		gachaTitleLabel.text = title;
		gachaDesc.text = string.Empty;

		ShowNextResult();


	}

	/// <summary>
	/// Returns false and changes nothing when the queue is empty. Otherwise it hides the roulette
	/// slots and price, fades the white panel from opaque to clear over 1.5 seconds, and loads the
	/// character into view slot 1 with its name and grade. Grade 5 or higher posts a chat message,
	/// when enabled and a message type is set, and vibrates.
	/// </summary>
	bool ShowNextResult()
	{
		if (characterList_.Count == 0)
			return false;

		currentCharacter_ = characterList_[0];

		normalPanel.SetActive(false);
		gachaPanel.SetActive(true);
		// 리워드 슬롯 초기화
		for(int i=0;i<gachaSlots.Length;i++)
			gachaSlots[i].gameObject.SetActive(false);

		priceInfo.Hide();

		gameObject.SetActive(true);
		EnableCollision(false);

		whitePanel.SetActive(true);
		CommonUtil.ClearTweens(whitePanel);
		CommonUtil.AddTweenAlpha(whitePanel, 1.0f, 0.0f, 1.5f);

		characterList_.RemoveAt(0);

		gachaCharacterView.LoadCharacter(1, currentCharacter_);

		int grade = CharacterDataManager.GetCharacterGrade(currentCharacter_);

		ShowCharacterBG(true);
		gachaNameObj.SetActive(true);
		gachaNameLabel.text = CharacterDataManager.GetCharacterName(currentCharacter_);
		gachaGradeGauge.SetCharacter(currentCharacter_);

		// 몬스터 5성이상 획득 시 채팅에 뿌리기
		if(showChatMsg_ && !string.IsNullOrEmpty(chatMsgType_ ) )
			if( grade >= 5  )
			{
				ChatUI.SendChat(chatMsgType_ , currentCharacter_.ToString());
				VibrationManager.Vibrate();
			}

		AudioManager.PlaySFX("item_lottery", 0.1f);

		// IsSharable returns false for every grade, so the share buttons stay hidden and OK is
		// shown.
		shareButtons.SetActive(IsSharable(grade));
		okButton.gameObject.SetActive(!IsSharable(grade));
		buyButton.gameObject.SetActive(false);
		closeButton.gameObject.SetActive(false);

		// The discount offer reads both prices from itemData_, so that must be set whenever rebuy_
		// is true. OK is moved sideways to make room; otherwise it sits at x = 0.
		if( rebuy_ && FriendManager.CheckTutorialCleared(TUTORIAL_STEP.GATCHA) )
		{
			discount[(int)eTYPE_DISCOUNT.eTYPE_DISCOUNT_OBJECT].SetActive(true);
			
			UILabel original_price = discount[(int)eTYPE_DISCOUNT.eTYPE_DISCOUNT_ORIGINAL_PRICE].GetComponentInChildren<UILabel>();
			original_price.text = itemData_.price.ToString();

			UILabel discount_price = discount[(int)eTYPE_DISCOUNT.eTYPE_DISCOUNT_DISCOUNT_PRICE].GetComponentInChildren<UILabel>();
			discount_price.text = itemData_.discounted_price.ToString();

			CommonUtil.SetLocalPositionX(okButton.gameObject, 330f);
		}
		else
		{
			discount[(int)eTYPE_DISCOUNT.eTYPE_DISCOUNT_OBJECT].SetActive(false);
			CommonUtil.SetLocalPositionX(okButton.gameObject, 0f);			
		}

		return true;
	}

	bool IsSharable(int grade)
	{
		return false;
	}

	/// <summary>
	/// Builds the share text from a localized template filled with grade and name, and an image URL
	/// under the patch base URL named by the character id.
	/// </summary>
	void onShare( ShareHandler shareCallback )
	{
		shareCallback.onShareCallback(
			string.Format(Localization.Localize("SHARE3"), CharacterDataManager.GetCharacterGrade(currentCharacter_), CharacterDataManager.GetCharacterName(currentCharacter_)),
			PatchSystem.base_url + "SNS/monster/" + currentCharacter_ + ".png");
	}

	/// <summary>
	/// Restores the other cameras' input and clears the gacha view before hiding. In gacha mode
	/// with ids still queued, it shows the next one and returns with the object kept alive.
	/// Otherwise it notifies the listener, or opens the mission popup when no listener is set and
	/// the flag is on. It may then show the gacha-end tutorial, and finally destroys the popup and
	/// clears the singleton.
	/// </summary>
	void OnClose()
	{
		EnableCollision(true);
		gachaCharacterView.LoadCharacter(1, 0);
		ShowCharacterBG(false);
		gachaNameObj.SetActive(false);
		gachaNameLabel.text = string.Empty;
		gachaGradeGauge.SetCount(0);

		gameObject.SetActive(false);

		if (instance.isGacha_ && 0 < characterList_.Count)
		{
			ShowNextResult();
			return;
		}

		if (null != eventListener_)
		{
			eventListener_.SendMessage(methodName_, SendMessageOptions.DontRequireReceiver);
		}else if(bShowMissionPopup_)
		{
			MissionSuccessPopupUI.instance.Show();
		}

		if (FriendManager.IsGenericTutorialCleared() == false && FriendManager.CheckTutorialCleared(TUTORIAL_STEP.CHARACTER) == false)
		{
			TutorialUI.Show(TutorialUI.TUTORIAL_SEQ.TUTORIAL_END_GACHA, null);
		}

		Destroy(gameObject);

		instance_ = null;
	}

	/// <summary>
	/// Shop roulette: item id 1 draws 20 candidate ids with the values 2 and 6 and enables rebuy,
	/// while any other id uses 1 and 4. The coroutine is started by name so ClickGacha can stop it
	/// by the same name.
	/// </summary>
	void ShowGachaPopup(ShopItemData itemData, GameObject eventListener, string methodName)
	{
		itemData_ = itemData;

		gameObject.SetActive(true);
		EnableCollision(false);

		normalPanel.SetActive(false);
		gachaPanel.SetActive(true);
		gachaNameObj.SetActive(false);
		gachaNameLabel.text = string.Empty;
		gachaGradeGauge.SetCount(0);
		whitePanel.SetActive(false);

		gachaTitleLabel.text = itemData.name;
		gachaNameLabel.text = string.Empty;
		gachaDesc.text = itemData.desc.Replace("\n", " ");
		gachaGradeGauge.SetCount(0);

		eventListener_ = eventListener;
		methodName_ = methodName;

		discount[(int)eTYPE_DISCOUNT.eTYPE_DISCOUNT_OBJECT].SetActive(false);
		okButton.gameObject.SetActive(false);
		buyButton.gameObject.SetActive(true);
		closeButton.gameObject.SetActive(true);

		priceInfo.SetPrice(itemData);
		List<int> characterList;
		if (itemData.id == 1) { // 뭉몬스터 100%
			characterList = CharacterDataManager.GetRandomCharacterIds(2, 6, 20);
			rebuyEnabled_ = true;
		} else {
			characterList = CharacterDataManager.GetRandomCharacterIds(1, 4, 20);
		}
		StartCoroutine("GachaRoutine", characterList);
	}

	/// <summary>
	/// Ticket roulette: the title key is built from the reward type's number. PONG_GACHA uses its
	/// own id list; other types get two grade values from the ticket and draw 20 ids.
	/// </summary>
	void ShowGachaPopup(REWARD_TYPE rewardType, GameObject eventListener, string methodName)
	{
		gameObject.SetActive(true);
		EnableCollision(false);

		normalPanel.SetActive(false);
		gachaPanel.SetActive(true);
		whitePanel.SetActive(false);

		gachaTitleLabel.text = Localization.Localize("REWARDNAME" + (int)rewardType);
		gachaNameLabel.text = string.Empty;
		gachaDesc.text = string.Empty;
		gachaGradeGauge.SetCount(0);

		eventListener_ = eventListener;
		methodName_ = methodName;

		discount[(int)eTYPE_DISCOUNT.eTYPE_DISCOUNT_OBJECT].SetActive(false);
		okButton.gameObject.SetActive(false);
		buyButton.gameObject.SetActive(true);
		closeButton.gameObject.SetActive(true);

		priceInfo.Hide();

		List<int> characterList;
		if (rewardType != REWARD_TYPE.PONG_GACHA)
		{
			int grade1, grade2;
			CommonUtil.GetCharacterTicketGrade(rewardType, out grade1, out grade2);
			characterList = CharacterDataManager.GetRandomCharacterIds(grade1, grade2, 20);
		}
		else
		{
			characterList = CharacterDataManager.GetPongCharacterIds();
		}

		StartCoroutine("GachaRoutine", characterList);
	}
	
	/// <summary>
	/// Every half second it fills each slot with consecutive ids starting at idx, wrapping past the
	/// end, then advances idx by one. With 3 slots over {a,b,c,d} it shows a,b,c, then b,c,d, then
	/// c,d,a. It runs until stopped.
	/// </summary>
	IEnumerator GachaRoutine(List<int> characterList)
	{
		int idx = 0;
		while (true)
		{
			for (int i = 0; i < gachaSlots.Length; i++)
			{
				gachaSlots[i].gameObject.SetActive(true);
				int listIdx = idx + i;
				if (listIdx >= characterList.Count) listIdx -= characterList.Count;
				gachaSlots[i].SetCharacter(characterList[listIdx]);
			}
			idx++;
			if (idx >= characterList.Count) idx = 0;
			yield return new WaitForSeconds(0.5f);
		}
	}

	/// <summary>
	/// Buy button handler: notifies the listener, hides buy and close, and stops the roulette by
	/// name.
	/// </summary>
	void ClickGacha()
	{
		if (null != eventListener_)
		{
			eventListener_.SendMessage(methodName_, SendMessageOptions.DontRequireReceiver);
		}

		buyButton.gameObject.SetActive(false);
		closeButton.gameObject.SetActive(false);

		StopCoroutine("GachaRoutine");
	}

	/// <summary>
	/// Opens the shop when cash is below the discounted price, even before checking the guard. The
	/// guard is cleared before the request so repeated taps send one; the response arrives by name
	/// in onSuccess or onFail on this object.
	/// </summary>
	void ClickRebuy()
	{
		// 캐쉬 검사
		if (FriendManager.myData.cash < itemData_.discounted_price)
		{
			ShopPopupUI.instance.Show();
			return;
		}
		if (!rebuyEnabled_) // 서버에 한번 보낸 후에 리바이 불가
			return;
		rebuyEnabled_ = false;

		string path = "buyitem?category=1&index=5";

		WWWUtil.instance.Get(path, this.gameObject, "onSuccess", "onFail", true, false);
	}

	/// <summary>
	/// Scans the response tokens. Each character object inside gacha_list is read by AddCharacter,
	/// mission_list goes to the mission manager, and cash updates the player's cash. Returned
	/// characters are queued with the stored item and rebuy flag, and only the first one is logged
	/// at the discounted price. Rebuy is re-enabled after 0.5 seconds.
	/// </summary>
	void onSuccess(string param)
	{
		List<int> gacha_csn = new List<int>();
		List<int> gacha_character = new List<int>();

		JsonReader reader = new JsonReader(param);
		while (reader.Read())
		{
			if ("PropertyName" == reader.Token.ToString())
			{
				if (JsonUtil.IsPropertyName(reader, "gacha_list"))
				{
					while (reader.Read())
					{
						// Stops at the end of the gacha array so later properties are read by the
						// outer loop.
						if (JsonUtil.IsArrayEndToken(reader))
							break;
						if (JsonUtil.IsPropertyToken(reader) && JsonUtil.IsPropertyName(reader, "character"))
						{
							int character, csn;
							AddCharacter(reader, out character, out csn);
							gacha_character.Add(character);
							gacha_csn.Add(csn);
						}
					}
				}
				else if (JsonUtil.IsPropertyName(reader, "mission_list"))
				{
					MissionManager.UpdateMissionList(reader, update: true, checkAlarm: true);
				}
				else if (JsonUtil.IsPropertyName(reader, "cash"))
				{
					Plugins.thirdparty.trackCash( JsonUtil.GetValueInt(reader) );
					FriendManager.myData.cash = JsonUtil.GetValueInt(reader);
				}
			}
		}

		if (gacha_character.Count != 0)
		{
			ShowGachaResult(gacha_character.ToArray(), itemData_, rebuy_);

			// A discounted price below 1 is logged as an error but still recorded.
			if (itemData_.discounted_price < 1)
				Debug.LogError("RewardCharacterUI::onSuccess_NMLog.BuyChar(free duscounted price)");

			NMLog.BuyChar(gacha_csn[0], gacha_character[0], itemData_.discounted_price, ITEM_PRICE_TYPE.CASH, itemData_.id);
		}
		EventManager.Instance.dispatchEvent(new CustomEventObj(CustomEventObj.UI_UPDATE));
		Invoke("RebuyDelayRoutine", 0.5f);
	}

	void RebuyDelayRoutine()
	{
		rebuyEnabled_ = true;
	}

	/// <summary>
	/// Reads one character object up to its ObjectEnd, taking csn, ctype and new_char_hist and
	/// skipping other properties. At the end it adds the level-1 character to the player's list and
	/// marks it new in the history when flagged.
	/// </summary>
	void AddCharacter(JsonReader reader, out int character, out int csn)
	{
		CharacterData characterData = new CharacterData();
		characterData.level = 1;

		bool new_char_hist = false;
		
		while (reader.Read())
		{
			if ("ObjectEnd" == reader.Token.ToString())
			{
				if( new_char_hist )
					CharacterDataManager.SetHistoryNew( characterData.character , true );
				
				FriendManager.AddMyCharacter(characterData);
				break;
			}

			if ("PropertyName" == reader.Token.ToString())
			{
				if (JsonUtil.IsPropertyName(reader, "csn"))
				{
					characterData.csn = JsonUtil.GetValueInt(reader);
				}
				else if (JsonUtil.IsPropertyName(reader, "ctype")) {
					characterData.character = JsonUtil.GetValueInt(reader);
				}
				else if (JsonUtil.IsPropertyName(reader, "new_char_hist")) {
					new_char_hist = JsonUtil.GetValueBoolean(reader);
				}
			}
		}
		character = characterData.character;
		csn = characterData.csn;
	}

	/// <summary>
	/// Closes first, then maps the error string. Lack of cash offers the cash shop, a full
	/// character slot offers management, and a non-gacha item shows a fixed message. Any other
	/// error shows a message keyed by the absolute error code, with LoadTitle as the callback.
	/// </summary>
	void onFail(string error)
	{
		Close();

		if( "not-enough-cash" == error )
		{
			PopupUI.instance.ShowOkCancel(Localization.Localize("SHOP3"), this.gameObject, "MoveToCashShop", string.Empty);
		}
		else if( "not-enough-character-slot" == error )
		{
			PopupUI.instance.ShowCharacterError(null, "MoveToManage");
		}
		else if( "not-gacha-item" == error )
		{
			PopupUI.instance.ShowOk(Localization.Localize("ERROR100"));
		} 
		else
		{
			int code = Error.StringToCode(error);
			PopupUI.instance.ShowOk(string.Format(Localization.Localize("ERROR_COMMENT" + Mathf.Abs(code)), code), this.gameObject, "LoadTitle");
		}
		
	}

	/// <summary>
	/// Exactly one of the two backgrounds is active.
	/// </summary>
	void ShowCharacterBG(bool show)
	{
		nonCharacterBG.SetActive(!show);
		characterBG.SetActive(show);
	}
	/// <summary>
	/// Disabling switches off collision on every UICamera except rootCamera and remembers those
	/// cameras; enabling restores only the remembered ones. Each disable call rebuilds the list,
	/// and it runs more than once per show.
	/// </summary>
	void EnableCollision(bool enable)
	{
		if (!enable)
		{
			cameraList_.Clear();

			UICamera[] uiCameras = FindObjectsOfType(typeof(UICamera)) as UICamera[];
			foreach (UICamera uiCamera in uiCameras)
			{
				if (uiCamera == rootCamera) continue;
				uiCamera.EnableCollision(false);
				cameraList_.Add(uiCamera);
			}
		}
		else
		{
			foreach (UICamera uiCamera in cameraList_)
				uiCamera.EnableCollision(true);
		}
	}

	List<UICamera> cameraList_ = new List<UICamera>();

	/// <summary>
	/// The back key closes the popup the same way as OK.
	/// </summary>
	void Update()
	{
		if (CommonUtil.IsBackKeyPressed(this.gameObject))
		{
			OnClose();
		}
	}
}
