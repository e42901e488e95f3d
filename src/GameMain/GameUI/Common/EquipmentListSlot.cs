/*
 * Shows one inventory item as a row in an equipment list and handles its equip, sell, set and
 * enhance actions. SetData stores the entry, finds the owning EquipmentList further up the
 * hierarchy, and calls UpdateUI. UpdateUI picks a layout from the tutorial step or the current
 * scene. Equip and sell first ask for confirmation in a popup, whose OK calls SendEquip or
 * SendSell by method name. Those send GET requests, and the success handlers parse the JSON reply,
 * update FriendManager, and broadcast UI_EQUIP so listeners can remove this row. The character
 * serial comes from the parent list, so SetData must run before any request.
 */
using UnityEngine;
using LitJson;

public class EquipmentListSlot : MonoBehaviour {
	public UITexture iconTexture;
	public UILabel gradeLabel;
	public UILabel nameLabel;
	public UILabel descLabel;
	public UIButton equipButton;
	public UIButton sellButton;
	public UIButton setButton;
	public UIButton enhanceButton;

	public UISprite spriteNew;
	public UISprite bgSprite;
	public bool bEquipPopup = false;

	public GameObject CheckedObj;

	/// <summary>
	/// Inventory entry shown by this row. UpdateUI does nothing while it or its data is null, and
	/// the click handlers change its isNew flag directly.
	/// </summary>
	private InventoryData data_;
	/// <summary>
	/// Set by SetData. It supplies the character serial through csn and the equip popup that
	/// ClickEnhance hides.
	/// </summary>
	private EquipmentList parentList_;

	/// <summary>
	/// The branches are checked in a fixed order: the growth tutorial first, then the equipment
	/// setting scene, then the Enchant scene, and last a fallback layout with the equip, set and
	/// enhance buttons hidden.
	/// </summary>
	public void UpdateUI() {
		if( data_==null ) return;
		if( data_.data==null ) return;

		CommonUtil.SetExtendEquipTexture( iconTexture,data_.data.iconpath );
		gradeLabel.text = Localization.LocalizeStaticCDN("KB_COMMON114") + data_.data.grade;
		descLabel.text = EquipData.Desc( data_ );
		
		UpdateName();

		if( FriendManager.IsTutorialPlaying( TUTORIAL_STEP.GROWTH ) ) {
			// Step 711 highlights only the equip button, with a cutout at its world position. Step
			// 712 leaves only the enhance button. Any other tutorial step leaves the buttons as
			// they were.
			if( TutorialUI.instance.currentStep_ == 711 ) {
				bgSprite.spriteName = "bg2_2";
				setButton.gameObject.SetActive( false );
				enhanceButton.gameObject.SetActive( false );
				equipButton.gameObject.SetActive( true );
				sellButton.gameObject.SetActive( true );
				TutorialUI.OnDim( true,false );
				TutorialUI.OnCutout0( true,new Vector3(81,54),equipButton.transform.position,"Black_16by16" );
			} else if( TutorialUI.instance.currentStep_ == 712 ) {
				bgSprite.spriteName = "bg2";
				setButton.gameObject.SetActive( false );
				enhanceButton.gameObject.SetActive( true );
				enhanceButton.isEnabled = true;
				equipButton.gameObject.SetActive( false );
				sellButton.gameObject.SetActive( false );
			}
		} else if( CommonUtil.IsEquipmentSettingScene() ) {
			// Set button
			if (null == data_.setData && null != setButton) {
				if (null != setButton)
					setButton.gameObject.SetActive(false);
			} else if (null != setButton) {
				var newPosition = setButton.transform.localPosition;
				if (this.bEquipPopup == true) {
					// In popup mode the set button moves to x 985 for equipped items and to x 818
					// otherwise. Outside popup mode the current position is written back
					// unchanged.
					newPosition.x = data_.equipped == true ? 985 : 818;
				}
				setButton.transform.localPosition = newPosition;
				setButton.gameObject.SetActive(true);
			}

			// New
			spriteNew.gameObject.SetActive( data_.isNew );
			// 새로 획득한 업적 첫번째 체크 후 다음부터는 체크 안보이도록
			if (data_.isNew == true) {
				data_.isNew = (data_.isNew == true)? false : true;
			}

			// Background
			if (null != bgSprite) {
				if (data_.equipped == false)
					bgSprite.spriteName = "bg2_2";
				else
					bgSprite.spriteName = "bg2";
			}

			// Enhance button
			if( enhanceButton!=null ) {
				// 장착했을 때 혹은 일반 리스트에서 표기.
				enhanceButton.gameObject.SetActive(data_.equipped == true || bEquipPopup == false);
				// Enhance stays clickable only below the maximum level. For example, with a
				// maximum of 10 and enchant_lv 10 it is disabled.
				enhanceButton.isEnabled = EquipDataManager.GetMaxEnhanceLevel( data_.item_id )>data_.enchant_lv;
			}

			// Sell button
			sellButton.gameObject.SetActive( !data_.equipped );

			// Equip button
			if( equipButton!=null ) {
				equipButton.gameObject.SetActive( !data_.equipped );
				// Equipping requires the item grade to be no higher than the owning character's
				// grade. An item of grade 4 on a grade 3 character leaves the button disabled.
				equipButton.isEnabled = data_.data.grade <= FriendManager.GetMyCharacterData( parentList_.characterList.csn ).grade;
			}
		}
		else if (LobbySceneBase.GetCurrentScene() == LobbyScene.Enchant) {
			if (null != setButton) {
				setButton.gameObject.SetActive(false);
			}
			
			// New
			spriteNew.gameObject.SetActive(data_.isNew);
			// 새로 획득한 업적 첫번째 체크 후 다음부터는 체크 안보이도록
			if (data_.isNew == true) {
				data_.isNew = (data_.isNew == true) ? false : true;
			}
			
			if (null != enhanceButton) {
				enhanceButton.gameObject.SetActive(false);
			}
			
			if (null != sellButton)
				sellButton.gameObject.SetActive (false);
			
			if (null != equipButton) {
				equipButton.gameObject.SetActive (false);
			}
			
			if (null != CheckedObj) {
				// The check mark follows whether EnchantMain currently reports this entry as
				// selected.
				CheckedObj.gameObject.SetActive (EnchantMain.instance.IsSelectSlot (data_));
			}
		}
		else {
			Vector2 titleGradeLabelSize = CommonUtil.CalculatePrintedSize(gradeLabel);

			Vector3 nameLabelLocalPosition = gradeLabel.transform.localPosition;
			// Places the name 30 units to the right of where the printed grade text ends. A grade
			// label at x 100 with a printed width of 40 puts the name at x 170.
			nameLabelLocalPosition.x = nameLabelLocalPosition.x + titleGradeLabelSize.x + 30f;
			nameLabel.transform.localPosition = nameLabelLocalPosition;
			
			sellButton.gameObject.transform.localPosition = new Vector3(778, -56);
			equipButton.gameObject.SetActive( false );
			
			// New
			if (null != spriteNew)
				spriteNew.gameObject.SetActive(data_.isNew);
			
			if (null != setButton) {
				setButton.gameObject.SetActive(false);
			}
			
			if (null != enhanceButton) {
				enhanceButton.gameObject.SetActive(false);
			}
		}

	}

	/// <summary>
	/// An enhanced item gets name and level through EQUIP_ENHANCE2 when equipped, or through
	/// EQUIP_ENHANCE1 when not. An equipped item at level 0 gets EQUIP_ENHANCE3 with the name only.
	/// Otherwise the plain name is shown.
	/// </summary>
	private void UpdateName() {
		nameLabel.text = data_.data.name;
		if( data_.enchant_lv>0 ) {
			nameLabel.text = string.Format( data_.equipped ? Localization.Localize( "EQUIP_ENHANCE2" ) : Localization.Localize( "EQUIP_ENHANCE1" ) ,nameLabel.text,data_.enchant_lv );
		} else if( data_.equipped ) {
			nameLabel.text = string.Format( Localization.Localize( "EQUIP_ENHANCE3" ) ,nameLabel.text );
		}
	}

	public void SetData(InventoryData data) {
		data_ = data;
		Transform parentTrans = this.transform.parent;
		// Walks up from the direct parent until an EquipmentList is found or the root is reached.
		// The loop is skipped when an earlier SetData already found the list.
		while( parentList_==null ) {
			parentList_ = parentTrans.GetComponent<EquipmentList>();
			if( parentTrans.parent==null ) break;
			parentTrans = parentTrans.parent;
		}
		UpdateUI();
	}

	public void CheckObject(bool o) {
		CheckedObj.gameObject.SetActive(o);
	}

	void ClickEquip() {
		CharacterData characterData = FriendManager.GetMyCharacterData(csn);
		if (null == characterData) {
			return;
		}

		// If the item's slot type is already occupied (a nonzero isn), the player must confirm
		// replacing it first. Otherwise the request is sent at once.
		if (( data_.data.isWeapon && characterData.weapon_isn != 0 ) ||
				( data_.data.isArmor && characterData.armor_isn != 0 ) ||
				( data_.data.isNecklace && characterData.necklace_isn != 0 ) ||
				( data_.data.isRing && characterData.ring_isn != 0 )) {
			PopupUI.instance.ShowOkCancel( string.Format(Localization.Localize("LOBBY9"),data_.data.name),gameObject,"SendEquip" );
		} else {
			SendEquip();
		}
	}

	void ClickSell() {
		// Selling clears the new marker before the confirmation popup, whether or not the sale
		// goes ahead.
		data_.isNew = false;
		spriteNew.gameObject.SetActive( false );
		PopupUI.instance.ShowOkCancel( string.Format(Localization.Localize("LOBBY10"),data_.data.name,data_.data.price),gameObject,"SendSell" );
	}
	void ClickSet() {
		data_.isNew = false;
		spriteNew.gameObject.SetActive( false );
		// Only announces the set popup with the item_id; whoever listens for UI_OPEN_SET_POPUP
		// opens it.
		CustomEventObj eventObg = new CustomEventObj( CustomEventObj.UI_OPEN_SET_POPUP );
		eventObg.arguments.Add( "item",data_.item_id );
		SingletonMono<EventManager>.Instance.dispatchEvent( eventObg );
		
	}
	void SendEquip() {
		string url = "equip?csn=" + csn;
		url += "&isn=" + data_.isn;
		// The reply is routed by method name to onSuccessEquip or, on failure, to LoadTitle on
		// this object.
		WWWUtil.instance.Get( url,gameObject,"onSuccessEquip","LoadTitle",true,true );
	}

	void SendSell() {
		string url = "sellitem?isn=" + data_.isn;
		// Sell failures share onFailEquip's error popups.
		WWWUtil.instance.Get( url,gameObject,"onSuccessSell","onFailEquip",true,true );
	}

	void onSuccessEquip(string text) {
		// A slot missing from the reply keeps 0 and is passed to EquipInventory as 0.
		long weapon_isn = 0;
		long armor_isn = 0;
		long necklace_isn = 0;
		long ring_isn = 0;
		
		JsonReader reader = new JsonReader (text);
		while (reader.Read()) {
			if (JsonUtil.IsPropertyName (reader, "del_isn")) {
				// 소모된 장비있을 경우 제거.
				FriendManager.RemoveInventory( JsonUtil.GetValueLong (reader) );
			}
			else if (JsonUtil.IsPropertyName (reader, "weapon_isn")) {
				weapon_isn = JsonUtil.GetValueLong (reader);
			}
			else if (JsonUtil.IsPropertyName (reader, "armor_isn")) {
				armor_isn = JsonUtil.GetValueLong (reader);
			}
			else if (JsonUtil.IsPropertyName (reader, "necklace_isn")) {
				necklace_isn = JsonUtil.GetValueLong (reader);
			}
			else if (JsonUtil.IsPropertyName (reader, "ring_isn")) {
				ring_isn = JsonUtil.GetValueLong (reader);
			}
			else if (JsonUtil.IsPropertyName (reader, "mission_list")) {
				MissionManager.UpdateMissionList(reader, true, true, false);
			}
		}
		
		// Applied only after the whole reply has been read, so all four slot values are known.
		FriendManager.EquipInventory( csn,weapon_isn,armor_isn,necklace_isn,ring_isn );
		
		CustomEventObj eventObg = new CustomEventObj( CustomEventObj.UI_EQUIP );
		// The row object and its data go with the event so the listener can remove both.
		eventObg.arguments.Add( "objectToDelete",gameObject );
		eventObg.arguments.Add( "dataToDelete",data_ );
		SingletonMono<EventManager>.Instance.dispatchEvent( eventObg );

		AudioManager.PlaySFX( "item_install" );
		NMLog.EquipItem( csn,weapon_isn,armor_isn,necklace_isn,ring_isn );

		// Only while neither the generic tutorial nor the item tutorial is cleared: the first
		// successful equip shows tutorial step 509 and reports the item tutorial as finished.
		if( !FriendManager.IsGenericTutorialCleared() && !FriendManager.CheckTutorialCleared( TUTORIAL_STEP.ITEM ) ) {
			TutorialUI.Show(509, LobbySceneBase.instance.manageMain);
			FriendManager.SendTutorialEnd( TUTORIAL_STEP.ITEM );
			NMLog.TutorialFlow( 13 );
		}
	}

	void onFailEquip(string error) {

		if( error == "low-character-grade" ) {
			PopupUI.instance.ShowOk( Localization.Localize( "EQUIPMENT_ERROR" ),null );
		} else {
			int e = Error.StringToCode( error );
			// The localization key uses the absolute error code, while the message is formatted
			// with the signed code. For example, code -12 reads ERROR_COMMENT12 filled with -12.
			// OK then messages LoadTitle on this object.
			PopupUI.instance.ShowOk( string.Format(Localization.Localize( "ERROR_COMMENT" + Mathf.Abs( e ) ),e),gameObject,"LoadTitle" );
		}
	}

	void onSuccessSell(string text) {
		
		// 로그찍기위해 판매전 코인 기억
		int beforeCoin = 0;
		
		JsonReader reader = new JsonReader( text );
		while( reader.Read() ) {
			if( JsonUtil.IsPropertyName( reader,"sell_isn" ) ) {
				FriendManager.RemoveInventory( JsonUtil.GetValueLong( reader ) );
			} else if( JsonUtil.IsPropertyName( reader,"coin" ) ) {
				int afterCoin = JsonUtil.GetValueInt( reader );

				Plugins.thirdparty.trackCoin(afterCoin);

				// Holds the server balance minus the local balance, not the balance before the
				// sale. A local 1000 and a server 1250 give 250, which is then logged. The local
				// coin value is replaced afterwards.
				beforeCoin = afterCoin - FriendManager.myData.coin;
				FriendManager.myData.coin = afterCoin;
			} else if (JsonUtil.IsPropertyName (reader, "mission_list")) {
				MissionManager.UpdateMissionList(reader, true, true, false);
			}
		}
		
		NMLog.SellItem( beforeCoin,data_.isn,data_.item_id );
		
		CustomEventObj eventObg = new CustomEventObj( CustomEventObj.UI_EQUIP );
		eventObg.arguments.Add( "objectToDelete",gameObject );
		eventObg.arguments.Add( "dataToDelete",data_ );
		SingletonMono<EventManager>.Instance.dispatchEvent( eventObg );

		// After the row-removal event, an UI_UPDATE and a further UI_EQUIP without arguments go
		// out so that other listeners refresh.
		SingletonMono<EventManager>.Instance.dispatchEvent( new CustomEventObj( CustomEventObj.UI_UPDATE ) );
		SingletonMono<EventManager>.Instance.dispatchEvent( new CustomEventObj( CustomEventObj.UI_EQUIP ) );

		AudioManager.PlaySFX( "sale" );
	}

	void ClickEnhance() {
		EnchantMain.mode = EnchantMain.ENCHANT_MODE.EQUIPMENT;
		// Static enchant state is set before the scene switch so that the Enchant scene can read
		// the target item.
		EnchantMain.TargetEquipmentData = this.data_;
		if( bEquipPopup ) parentList_.equipPopup.gameObject.SetActive( false );
		LobbySceneBase.SwitchSceneAsync(LobbyScene.Enchant, false, null);
	}

	void ClickAddEnhance() 
	{
		if (null == data_)
			return;

		CustomEventObj gameEventObj = new CustomEventObj(CustomEventObj.UI_CLICK_ENHANCE_EQUIP);
	
		gameEventObj.arguments.Add("data", data_);
		SingletonMono<EventManager>.Instance.dispatchEvent(gameEventObj);
	}

	/// <summary>
	/// Valid only after SetData has found the parent list.
	/// </summary>
	private int csn
	{
		get{ return parentList_.characterList.csn; }
	}

	void OnClick()
	{
		// Clicking the row body does something only in the Enchant scene in equipment mode. There
		// it broadcasts this entry through UI_CLICK_ENHANCE_EQUIP.
		if (LobbySceneBase.IsCurrentScene(LobbyScene.Enchant)) {
			// 장비 완드 ui 이면 리스트중 선택할 수 있게 되어 있음.
			if (EnchantMain.mode == EnchantMain.ENCHANT_MODE.EQUIPMENT) {
				ClickAddEnhance ();
			}
		}
	}
}
