/*
 * Runs the summon flow for a character or an equipment item, using a popup that is created on
 * first use. ShowCharacter or ShowEquipment stores the reward id and counts, resets the result
 * views, shows the popup and calls OnSummon at once. OnSummon checks the counts and sends a
 * summonchar or summonitem request through WWWUtil. The success handlers parse the JSON reply,
 * update local character, inventory, max level and mission data, raise a UI event, play the result
 * presentation and post a chat message. The fail handlers map server error strings to popups.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;

public class SummonsUI : MonoBehaviour {

                                                     /// <summary>
                                                     /// Cached popup component, filled by the instance
                                                     /// getter on first access.
                                                     /// </summary>
                                                     static SummonsUI		instance_;
	public									GameObject					whitePanel;
	public  								GameObject					resultPanel;
	public  								GameObject					resultUI;
	public 								 	GameObject					evolveMonsterTipUI;
	public									LobbyCharacterView			characterView;
	public 									UIImageGauge				characterGradeUI;
	public 									EnchantResultEffects		resultEffect;
	public 									UITexture					itemTexture;
	public 									UISprite					itemButtonSprite;
	public 									UILabel						resultNameLabel;
	/// <summary>
	/// _rewardIndex is the character or item id being summoned; _needCount and _haveCount are the
	/// counts compared in OnSummon.
	/// </summary>
	int 																_rewardIndex;
	int 																_needCount;
	int 																_haveCount;


	/// <summary>
	/// While false, OnClose does nothing. It is cleared when a request is sent and set again by a
	/// fail handler or 1.5 seconds into the result presentation.
	/// </summary>
	private bool 														bIntroEnable					= true;


	/// <summary>
	/// Chooses the request and result path: true for characters, false for equipment.
	/// </summary>
	private bool 														isCharacterReward =			true;
	
	/// <summary>
	/// On first access, loads the SummonsUI prefab from the asset bundle and instantiates it. Later
	/// calls return the cached component.
	/// </summary>
	public  static SummonsUI 											instance 						{ get {
																												if ( null == instance_ )
																												{
																													GameObject obj = AssetBundleLoader.Load("ui/SummonsUI.prefab", typeof(GameObject)) as GameObject;
																													GameObject ui = Instantiate( obj, Vector3.zero, Quaternion.identity ) as GameObject;
							
																													instance_ =  ui.GetComponent<SummonsUI>();
																												}
			
																												return instance_;
																											} }
	
	private void OnDestory()
	{
		// Resets the static cache so the getter would build a new popup.
		instance_ = null;
	}
	
	private void													OnClose()
	{
		// The close is ignored while a summon request or its result presentation is running.
		if ( !bIntroEnable )
		{
			return;
		}
		
		gameObject.SetActive( false );
		
		return;
	}
	
	private void													OnSummon()
	{
		// If fewer summons are held than needed, no request is sent. Instead a popup is shown
		// whose OK calls OnClose, which works because bIntroEnable is still true here.
		if ( _needCount > _haveCount )
		{
			PopupUI.instance.ShowOk( Localization.Localize("SUMMONS_POPUP_NOT_ENOUGH"), gameObject, "OnClose" );
			return;
		}

		// Locks closing until a fail handler or the result presentation releases it.
		bIntroEnable = false;

		string method 	= string.Empty;

		// The reply comes back as a message to the success or fail method named here on this game
		// object.
		if(isCharacterReward)
		{
			method = "summonchar?charid=" + _rewardIndex;
			WWWUtil.instance.Get(method, gameObject, "OnSummonCharacterSuccess", "OnSummonCharacterFail");
		}
		else
		{
			method = "summonitem?itemid=" + _rewardIndex;
			WWWUtil.instance.Get(method, gameObject, "OnSummonEquipmentSuccess", "OnSummonEquipmentFail");
		}
	}
	
	/// <summary>
	/// Reads the reply token by token. char_summon_cnt gives the count and character is parsed by
	/// AddCharacter. maxlv_list is read by GetMaxlvlistData, and mission_list is handed to
	/// MissionManager.
	/// </summary>
	private void													OnSummonCharacterSuccess( string text )
	{
		int   count			= 0;
		int   character		= 0;
		int   csn			= 0;
		JsonReader		    reader 	= new JsonReader( text );
		List<int> maxlvList = null;
		while ( reader.Read() )
		{
			if ( "PropertyName" == reader.Token.ToString() )
			{
				if ( JsonUtil.IsPropertyName( reader, "char_summon_cnt" ) )		count		= JsonUtil.GetValueInt( reader );
				else if ( JsonUtil.IsPropertyName( reader, "character" ) )			AddCharacter( reader, out character, out csn );
				else if( JsonUtil.IsPropertyName(reader, "maxlv_list"))				maxlvList		= GetMaxlvlistData(reader);
				else if( JsonUtil.IsPropertyName(reader, "mission_list"))			MissionManager.UpdateMissionList( reader, true, true, false );
			}
		}
		// This runs even when the reply had no maxlv_list, in which case the value passed is null.
		CharacterDataManager.UpdateMaxLvList(maxlvList);
		
		// The log step runs before AddCharacterSummons changes the stored data. It logs the stored
		// haveCount minus the new count, so a stored 5 and a reply of 3 logs 2.
		SummonsData data = FriendManager.GetCharacterSummonsData( character );
		if ( null != data )
		{
			NMLog.SummonsChar( character, csn, data.haveCount - count, count );
		}
		FriendManager.AddCharacterSummons( character, count, false );
		SingletonMono<EventManager>.Instance.dispatchEvent( new CustomEventObj( CustomEventObj.UI_SUMMONS_CHARACTER_UPDATE ) );
		
		// The presentation uses _rewardIndex, the requested id, rather than the id parsed from the
		// reply.
		ShowResultCharacter();

		ChatUI.SendChat("SUMMONCHAR", character.ToString());
	}
	
	/// <summary>
	/// Consumes reader tokens until the character object closes. It fills a CharacterData from the
	/// csn, ctype, exp, lv, new_char_hist and enchant_lv properties.
	/// </summary>
	private void													AddCharacter( JsonReader reader, out int character, out int csn )
	{
		CharacterData data = null;
		bool charInfoNew   = false;	// new_char_hist is in character data
		while ( reader.Read() )
		{
			if ( reader.Token == JsonToken.ObjectEnd )
			{
				// On the closing token the character is marked new, and its history flag is set
				// only when new_char_hist was true. It is added to the owned characters only when
				// csn is not -1.
				if ( charInfoNew )
				{
					CharacterDataManager.SetHistoryNew( data.character, true );
				}
				data.isNew = true;// setting new for summon
				if ( -1 != data.csn )
				{
					FriendManager.AddMyCharacter( data );
				}
				
				break;
			}
			else if ( reader.Token == JsonToken.ObjectStart )
			{
				// Each object start begins a fresh CharacterData and clears the history flag.
				data = new CharacterData();
				charInfoNew = false;
			}
			else if ( reader.Token == JsonToken.PropertyName )
			{
				if ( JsonUtil.IsPropertyName( reader, "csn" ) )             data.csn     = JsonUtil.GetValueInt( reader );
				else if ( JsonUtil.IsPropertyName( reader, "ctype" ) )      data.character = JsonUtil.GetValueInt( reader );
				else if ( JsonUtil.IsPropertyName( reader, "exp" ) )        data.exp    = JsonUtil.GetValueInt( reader );
				else if ( JsonUtil.IsPropertyName( reader, "lv" ) )         data.level     = JsonUtil.GetValueInt( reader );
				else if ( JsonUtil.IsPropertyName( reader, "new_char_hist" ) )       charInfoNew = JsonUtil.GetValueBoolean( reader );
                else if ( JsonUtil.IsPropertyName( reader, "enchant_lv" ) ) data.enchant_lv = JsonUtil.GetValueInt(reader);
            }
		}
		
		// Returns the type id and serial number for the log and the chat message.
		character = data.character;
		csn       = data.csn;
	}
	
	/// <summary>
	/// Parses the item summon reply, where item_summon_cnt gives the count and item is read by
	/// AddEquipementItem. The stored summon data, the UI event, the result display and the chat
	/// message follow in that order.
	/// </summary>
	private void													OnSummonEquipmentSuccess( string text )
	{
		int   count      = 0;
		int   equipement = 0;
		long  isn        = 0;
		JsonReader		    reader 	= new JsonReader( text );
		while ( reader.Read() )
		{
			if ( "PropertyName" == reader.Token.ToString() )
			{
				if ( JsonUtil.IsPropertyName( reader, "item_summon_cnt" ) )		count		= JsonUtil.GetValueInt( reader );
				else if ( JsonUtil.IsPropertyName( reader, "item" ) )				AddEquipementItem( reader, out equipement, out isn );
			}
		}
		
		FriendManager.AddEquipmentSummons( equipement, count, false );
		
		SingletonMono<EventManager>.Instance.dispatchEvent( new CustomEventObj( CustomEventObj.UI_SUMMONS_EQUIPMENT_UPDATE ) );
		
		ShowResultEquipment();

		ChatUI.SendChat("SUMMONITEM", equipement.ToString());
	}
	
	/// <summary>
	/// Reads the item object into a new InventoryData and adds it to the inventory when isn is not
	/// -1. A null token ends the read with nothing added.
	/// </summary>
	private void													AddEquipementItem( JsonReader reader, out int equipement, out long isn )
	{
		InventoryData data = null;
		while ( reader.Read() )
		{
			// The token name is compared in lower case, so a JSON null value for item stops the
			// read here.
			if ( "null" == reader.Token.ToString().ToLower() )
			{
				break;
			}
			else if ( reader.Token == JsonToken.ObjectEnd )
			{
				if ( -1 != data.isn )
				{
					FriendManager.AddInventory( data );
				}
				
				break;
			}
			else if ( reader.Token == JsonToken.ObjectStart )
			{
				data = new InventoryData();
			}
			else if ( reader.Token == JsonToken.PropertyName )
			{
				if ( JsonUtil.IsPropertyName( reader, "isn" ) )        data.isn      = JsonUtil.GetValueLong( reader );
				else if ( JsonUtil.IsPropertyName( reader, "item_id" ) ) data.item_id = JsonUtil.GetValueInt( reader );
			}
		}
		
		// If no object was read, both outputs fall back to 0.
		equipement = ( null != data ) ? data.item_id : 0;
		isn        = ( null != data ) ? data.isn : 0;
	}
	
	private void													OnSummonCharacterFail( string error )
	{
		// Re-enables closing before the error is shown. Missing-id and missing-data errors show
		// ERROR4 with the error text and send LoadTitle to this object on OK. A full character
		// slot shows ERROR14 and closes the popup, a short summon count shows the not-enough
		// popup, and any other string shows nothing.
		bIntroEnable					= true;

		if ( "missing-charid" == error )					PopupUI.instance.ShowOk( string.Format( Localization.Localize("ERROR4"), error ), gameObject, "LoadTitle" );
		else if ( "no-exist-summon-master" == error )		PopupUI.instance.ShowOk( string.Format( Localization.Localize("ERROR4"), error ), gameObject, "LoadTitle" );
		else if ( "no-exist-summon-char" == error )			PopupUI.instance.ShowOk( string.Format( Localization.Localize("ERROR4"), error ), gameObject, "LoadTitle" );
		else if ( "no-exist-char" == error )				PopupUI.instance.ShowOk( string.Format( Localization.Localize("ERROR4"), error ), gameObject, "LoadTitle" );
		else if ( "not-enough-character-slot" == error )	
		{
			PopupUI.instance.ShowOk( Localization.Localize("ERROR14"), null, string.Empty );
			
			OnClose();
		}
		else if ( "not-enough-summon-char" == error )		PopupUI.instance.ShowOk( Localization.Localize("SUMMONS_POPUP_NOT_ENOUGH"), null, string.Empty );
	}
	
	private void													OnSummonEquipmentFail( string error )
	{
		// Uses the same mapping as the character case, except that a full inventory opens the
		// equipment sell shop with ERROR37 and the callback onMoveToManage.
		bIntroEnable					= true;

		if ( "missing-itemid" == error )						PopupUI.instance.ShowOk( string.Format( Localization.Localize("ERROR4"), error ), gameObject, "LoadTitle" );
		else if ( "no-exist-summon-master" == error )			PopupUI.instance.ShowOk( string.Format( Localization.Localize("ERROR4"), error ), gameObject, "LoadTitle" );
		else if ( "no-exist-summon-item" == error)				PopupUI.instance.ShowOk( string.Format( Localization.Localize("ERROR4"), error ), gameObject, "LoadTitle" );
		else if ( "no-exist-item" == error )					PopupUI.instance.ShowOk( string.Format( Localization.Localize("ERROR4"), error ), gameObject, "LoadTitle" );
		else if ( "not-enough-inventory-slot" == error )		EquipmentSell.instance.ShowShop( Localization.Localize("ERROR37"), gameObject, "onMoveToManage");
		else if ( "not-enough-summon-item" == error )			PopupUI.instance.ShowOk( Localization.Localize("SUMMONS_POPUP_NOT_ENOUGH"), null, string.Empty );
	}
	
	public	static	void											ShowCharacter( int character, int needCount, int haveCount, GameObject eventListener = null, string methodName = "" )
	{
		// Entry point for a character summon, using the lazily created instance.
		instance.ShowCharacterPopup( character, needCount, haveCount, eventListener, methodName );
	}
	
	/// <summary>
	/// Hides the result panels and the evolve tip left from an earlier summon, activates the popup
	/// and sends the request right away.
	/// </summary>
	private void													ShowCharacterPopup( int character, int needCount, int haveCount, GameObject eventListener = null, string methodName = "" )
	{
		_needCount			= needCount;
		_haveCount			= haveCount;
		
		resultPanel.SetActive( false );
		whitePanel.SetActive( false );
		resultUI.SetActive( false );
		
		evolveMonsterTipUI.SetActive(false);
		
		isCharacterReward   = true;
		_rewardIndex        = character;
		
		gameObject.SetActive( true );
		
		OnSummon();
	}

	public	static	void											ShowEquipment( int equipment, int needCount, int haveCount, GameObject eventListener = null, string methodName = "" )
	{
		instance.ShowEquipmentPopup( equipment, needCount, haveCount, eventListener, methodName );
	}
	
	/// <summary>
	/// Sets up an equipment summon with isCharacterReward false, so OnSummon sends summonitem.
	/// </summary>
	private void													ShowEquipmentPopup( int equipment, int needCount, int haveCount, GameObject eventListener = null, string methodName = "" )
	{
		_needCount			= needCount;
		_haveCount			= haveCount;
		
		resultPanel.SetActive( false );
		whitePanel.SetActive( false );
		resultUI.SetActive( false );
		
		isCharacterReward   = false;
		_rewardIndex        = equipment;
		
		gameObject.SetActive( true );
		
		OnSummon();
	}
	
	/// <summary>
	/// Shows the result panel and fades the white panel from alpha 1 to 0 over 1.5 seconds. Earlier
	/// tweens are cleared first, so a repeated summon restarts the flash.
	/// </summary>
	private void													ShowResultBase()
	{
		resultPanel.SetActive( true );
		whitePanel.SetActive( true );
		
		CommonUtil.ClearTweens ( whitePanel );
		CommonUtil.AddTweenAlpha( whitePanel, 1.0f, 0.0f, 1.5f, 0.0f );
		
		resultUI.SetActive( true );
	}

	/// <summary>
	/// Hides the item visuals and starts two coroutines: one loads and animates the model, and the
	/// other opens the tip and releases the close lock. The character grade drives both the gauge
	/// and the effect.
	/// </summary>
	private void													ShowResultCharacter()
	{
		ShowResultBase();

		itemTexture.gameObject.SetActive( false );
		itemButtonSprite.gameObject.SetActive( false );

		StartCoroutine( UpdateCharacter( _rewardIndex ) );
		StartCoroutine( UpdateBeDirecting( _rewardIndex ) );

		int grade = CharacterDataManager.GetCharacterGrade( _rewardIndex );

		characterGradeUI.SetCount( grade );
		resultEffect.Show( grade );

		resultNameLabel.text			= CharacterDataManager.GetCharacterName( _rewardIndex );

		AudioManager.PlaySFX("item_lottery", 0.4f);
	}
	
	/// <summary>
	/// Loads the model 0.05 seconds in, then half a second later plays succ followed by wait.
	/// </summary>
	private	System.Collections.IEnumerator							UpdateCharacter( int characterId )
	{
		yield return new WaitForSeconds( 0.05f );
		
		characterView.LoadCharacter( 1, characterId, true );
		
		yield return new WaitForSeconds( 0.5f );
		characterView.PlayAnimation( 1, "succ", "wait" );
	}
	
	/// <summary>
	/// After 1 second, opens the evolve tip or the max level popup. After another 0.5 seconds,
	/// closing is allowed again.
	/// </summary>
	private	System.Collections.IEnumerator							UpdateBeDirecting( int characterId )
	{
		yield return new WaitForSeconds( 1.0f );

		EvolveMonsterTipOpen(characterId);
		
		yield return new WaitForSeconds( 0.5f );
		bIntroEnable = true;
	}
	
	/// <summary>
	/// Id 0, as passed for equipment results, skips both popups. Otherwise the evolve tip is shown
	/// only for an evolve monster while the evolveMonsterIntro player pref is still 0, and the max
	/// level popup is shown in every other case.
	/// </summary>
	private void													EvolveMonsterTipOpen(int characterId)
	{
		if( characterId == 0)
		{
			return;
		}
		
		if(CharacterDataManager.IsEvolveMonster(characterId) && PlayerPrefs.GetInt("evolveMonsterIntro", 0) == 0)
		{
			PlayerPrefs.SetInt("evolveMonsterIntro", 1);
			PlayerPrefs.Save();
			
			evolveMonsterTipUI.SetActive(true);
		}
		else
		{
			MaxLevelPopupUI.instance.Show(true);
		}
	}
	
	private void													EvolveMonsterTipClose()
	{
		// Closing the evolve tip continues to the max level popup, as EvolveMonsterTipOpen does
		// when no tip is needed.
		MaxLevelPopupUI.instance.Show(true);
	}
	
	/// <summary>
	/// Loads character 0 into the view and shows the item visuals. Icon, grade and name are filled
	/// only when an equipment entry exists for the id.
	/// </summary>
	private void													ShowResultEquipment()
	{
		ShowResultBase();
		StartCoroutine( UpdateBeDirecting( 0 ) );
		
		characterView.LoadCharacter( 1, 0, false );
		itemTexture.gameObject.SetActive( true );
		itemButtonSprite.gameObject.SetActive( true );

		EquipData data = EquipDataManager.GetEquipData( _rewardIndex );

		if ( null != data )
		{
			CommonUtil.SetExtendEquipTexture( itemTexture, data.iconpath );
			
			characterGradeUI.SetCount( data.grade );
			resultEffect.Show( data.grade );

			if( null != resultNameLabel )
			{
				resultNameLabel.text	= data.name;
			}
		}
		
		AudioManager.PlaySFX("item_lottery", 0.4f);
	}
	
	/// <summary>
	/// Collects integers from the array the reader has just reached, skipping its start token and
	/// stopping at its end. An empty array gives an empty list.
	/// </summary>
	private List<int>											 GetMaxlvlistData(JsonReader reader)
	{
		List<int> maxlvList = new List<int> ();

		while( reader.Read() )
		{
			if( JsonUtil.IsArrayEndToken( reader ) )
			{
				break;
			}
			else if(!JsonUtil.IsArrayStartToken(reader))
			{	
				int maxlv = JsonUtil.GetValueInt(reader);
				maxlvList.Add(maxlv);
			}
		}
		return maxlvList;
	}
}
