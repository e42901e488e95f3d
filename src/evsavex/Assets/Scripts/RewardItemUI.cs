/*
 * Shows a reward popup for coins, keys, crystals, summons, equipment, event gacha rolls or a list
 * of mixed rewards, all on one lazily created prefab instance. Each Show variant runs the same
 * steps: activate the instance, block input on other UI cameras, fill the title, count and
 * description labels, set the icon, and store a listener and method name. Equipment given as an
 * array is queued in itemList_ and shown one popup at a time as each one is closed. OnClose
 * restores the blocked cameras and, after the last popup, destroys the instance and then notifies
 * the listener or opens the mission success popup.
 */
using UnityEngine;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class RewardItemUI : MonoBehaviour
{
	// UICamera rayCast制御用
	public  UICamera     rootCamera;
	/// <summary>
	/// Cameras this popup disabled, remembered so that closing re-enables only those and leaves
	/// cameras that were already off untouched.
	/// </summary>
	private List<UICamera>  cameraList_ = new List<UICamera>();
	
	/// <summary>
	/// Receives a SendMessage call with methodName_ when the last popup of a sequence closes.
	/// </summary>
	private GameObject   eventListener_;
	private string       methodName_;
	/// <summary>
	/// Chat message type sent for equipment of grade 5 or higher; an empty value means nothing is
	/// posted to chat.
	/// </summary>
	private string       chatMsgType_;
	/// <summary>
	/// Event gacha box whose entries ReadEventGachItemList loads; set by
	/// ShowEquipmentCharacterGacha before the roll starts.
	/// </summary>
	private int          boxId_;
	/// <summary>
	/// Last equipment shown by ShowEquipmentPopup, read by onShare to build the share text and
	/// image URL.
	/// </summary>
	private int          item_id_;
	private REWARD_TYPE	 rewardType_;
	/// <summary>
	/// Queue of equipment ids still to show; ShowNextEquipmentPopup takes from the front, and
	/// OnClose keeps showing popups until it is empty.
	/// </summary>
	private List<int>    itemList_ = new List<int>();
	/// <summary>
	/// When no listener is set, a true value makes OnClose open the mission success popup.
	/// </summary>
	private bool         bShowMissionPopup_;
	
	private static RewardItemUI instance_;
	public static RewardItemUI instance
	{
		get
		{
			// Loads and instantiates the prefab on first access; OnDestroy and OnClose clear the
			// field, so the next access builds a fresh instance.
			if (null == instance_)
			{
				GameObject prefab = AssetBundleLoader.Load("ui/RewardItemUI.prefab", typeof(GameObject)) as GameObject;
				GameObject obj = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
				instance_ = obj.GetComponent<RewardItemUI>();
			}
			return instance_;
		}
	}

	private void OnDestroy()
	{ 
		instance_ = null;
	}
	
	public UILabel  titleLabel;
	public UILabel  countLabel;
	public UILabel  descLabel;
	public UITexture  iconTexture;
	public UIButton closeButton;
	public GameObject shareObject;
	public GameObject charSummonIcon;
	public GameObject equipSummonIcon;
	public GameObject countLabelBG;
	
	public GameObject prefab;
	
	public UISprite  shopBgSprite;
	public UISprite  defaultBgSprite;
	public UIGrid grid;
	
	public GameObject RewardListObj;
	
	/// <summary>
	/// Set through SetNewbiePackageOpen; OnClose clears it after the last popup and runs the
	/// lobby's message tutorial check once.
	/// </summary>
	private bool bOpenNewbiePackage;
	
	public static void Show(string title, string icon, string msg,
							GameObject eventListener = null, string methodName = "", string desc = "", 
							float scale = 1.0f, bool bEquip = false, string alphaPath = "", bool bShowMissionPopup = false)
	{
		string textureName = icon;
		// Icon paths may be given with or without the extension, e.g. "ui/character/2005" becomes
		// "ui/character/2005.png".
		if ( !textureName.Contains(".png") )
		{
			textureName += ".png";
		}
		Texture texture = null;
		Texture alphaTexture = null;
		if ( bEquip )
		{
			texture = AssetBundleLoader.Load(textureName, typeof(Texture)) as Texture;
			alphaTexture = AssetBundleLoader.Load(CommonUtil.GetEquipAlphaTexturePath(textureName), typeof(Texture)) as Texture;
		}
		else
		{
			texture = AssetBundleLoader.Load(textureName, typeof(Texture)) as Texture;
			// An explicit alphaPath wins; otherwise the alpha path is derived from the texture
			// name.
			alphaTexture = AssetBundleLoader.Load(alphaPath == string.Empty ? CommonUtil.GetAlphaTexturePath(textureName) : alphaPath, typeof(Texture)) as Texture;				
		}
			
		Show(title, texture, alphaTexture, msg, eventListener, methodName, desc, scale, bShowMissionPopup);
	}
	
	public static void Show(string title, Texture texture, Texture alphaTexture, string msg,
							GameObject eventListener = null, string methodName = "", string desc = "", float scale = 1.0f, bool bShowMissionPopup = false)
	{
		instance.gameObject.SetActive(true);
		// Disables input on every other UI camera while the popup is open; OnClose restores them.
		instance.EnableCollision( false );
		instance.SetCountLabel(msg);
		instance.titleLabel.text = title;
		instance.descLabel.text = desc;
		instance.charSummonIcon.SetActive( false );
		instance.equipSummonIcon.SetActive( false );
		instance.bShowMissionPopup_ = bShowMissionPopup;

		CommonUtil.SetExtendTexture(instance.iconTexture, texture, alphaTexture);
		instance.iconTexture.alpha = 1.0f;

		// The icon is sized to the texture's pixel size times scale, e.g. a 128x128 texture at
		// scale 1.5 becomes 192x192; with no texture the previous size is kept.
		if (texture != null)
		{
			instance.iconTexture.transform.localScale = new Vector3( 
				texture.width * scale,
				texture.height * scale,
				1.0f );
		}

		// Removes slots left by an earlier ShowList so that only the single icon shows.
		instance.ClearItemSlots();
		instance.eventListener_ = eventListener;
		instance.methodName_ = methodName;
		// Shows the close button and hides the share object.
		ShowShareButton(false);
	}
	
	private static void ShowShareButton(bool bShow)
	{
		instance.closeButton.gameObject.SetActive(!bShow);
		instance.shareObject.SetActive(bShow);
	}
	
	public static void ShowCoin( int count, string title,
							GameObject eventListener = null, string methodName = "" )
	{
		// The count is formatted for the current language before it is inserted into the REWARD2
		// text.
		string msg = string.Format(Localization.Localize( "REWARD2" ), CommonUtil.GetNumFromLanguage(count));
		AudioManager.PlaySFX( "event_cash", 0 );
		Show( title, "downloadUI/shopItem/img_gold_1", msg, eventListener, methodName, string.Empty, 1, false, string.Empty, false );
		Plugins.GameCenter.ReportEvent( 1, count );
	}
	
	public static void ShowLife( int count, string title,
		                         GameObject eventListener = null, string methodName = "",
								 string desc = "" )
	{
		string msg = string.Format(Localization.Localize( "REWARD5" ), count);
		Show( title, "downloadUI/shopItem/img_key_1", msg, eventListener, methodName, desc, 1, false, string.Empty, false );
	}

	public static void ShowCash(int count, string title,
		                        GameObject eventListener = null, string methodName = "",
								string desc = "")
	{
		string msg = string.Format(Localization.Localize("REWARD4"), count);
		Show(title, "downloadUI/shopItem/img_crystal_1", msg, eventListener, methodName, desc, 1, false, string.Empty, false);
	}

	// Halloween
	public static void ShowHalloweenChar(string title,
		                        GameObject eventListener = null, string methodName = "")
	{
		string msg = Localization.Localize("REWARD11");
		Show(title, "ui/character/2005", msg, eventListener, methodName, string.Empty, 1, false, string.Empty, false);
	}

	public static void ShowHalloweenBox(string title,
		                        GameObject eventListener = null, string methodName = "")
	{
		string msg = Localization.Localize("REWARD10");
		Show(title, "ui/rewardItem/icon_10", msg, eventListener, methodName, string.Empty, 1, false, string.Empty, false);
	}

	// Christmas
	public static void ShowChristmasChar(string title,
		GameObject eventListener = null, string methodName = "")
	{
		string msg = Localization.Localize("REWARD13");
		Show(title, "ui/character/2014", msg, eventListener, methodName, string.Empty, 1, false, string.Empty, false);
	}

	public static void ShowChristmasBox(string title,
		GameObject eventListener = null, string methodName = "")
	{
		string msg = Localization.Localize("REWARD12");
		Show(title, "ui/rewardItem/icon_12", msg, eventListener, methodName, string.Empty, 1, false, string.Empty, false);
	}

	public static void ShowSummonReward( string title,
		                                 int count,
										 int charid = 0,
										 int equip = 0,
										 GameObject eventListener = null, string methodName = "" )
	{
		string msg = string.Empty;
		Texture texture = null;
		Texture alphaTexture = null;
		float scale = 1.0f;
		// A character id takes precedence over an equipment id; if both are zero, the message and
		// textures stay empty and the summon icons keep their previous state.
		if (charid != 0)
		{
			msg = string.Format(Localization.Localize( "SUMMON3" ), CharacterDataManager.GetCharacterName(charid), count );
			texture =  AssetBundleLoader.Load( "ui/character/" + charid + ".png", typeof(Texture) ) as Texture;
			alphaTexture = AssetBundleLoader.Load( "ui/character/alpha.png", typeof(Texture) ) as Texture;
			instance.charSummonIcon.SetActive( true );
			instance.equipSummonIcon.SetActive( false );
			// Character art is drawn at twice its pixel size.
			scale = 2.0f;
		}
		else if(equip != 0)
		{
			EquipData equipData = EquipDataManager.GetEquipData(equip);
			// An unknown equipment id leaves the icon and the message empty, but the equipment
			// summon icon is still shown.
			if (equipData != null)
			{
				texture = AssetBundleLoader.Load( equipData.iconpath, typeof(Texture) ) as Texture;
				alphaTexture = AssetBundleLoader.Load( CommonUtil.GetEquipAlphaTexturePath(equipData.iconpath), typeof(Texture) ) as Texture;
				msg = string.Format(Localization.Localize( "SUMMON3" ), equipData.name, count );
			}
			instance.charSummonIcon.SetActive( false );
			instance.equipSummonIcon.SetActive( true );		
		}

		instance.gameObject.SetActive(true);
		instance.EnableCollision( false );
		instance.SetCountLabel(msg);
		instance.titleLabel.text = title;
		instance.descLabel.text = string.Empty;
		CommonUtil.SetExtendTexture(instance.iconTexture, texture, alphaTexture);
		instance.iconTexture.alpha = 1.0f;
		if (texture != null)
		{
			instance.iconTexture.transform.localScale = new Vector3( 
				texture.width * scale,
				texture.height * scale);
		}
		instance.ClearItemSlots();
		instance.eventListener_ = eventListener;
		instance.methodName_ = methodName;
		
		AudioManager.PlaySFX("item_lottery", 0);
		ShowShareButton(false);
	}
	
	public static void ShowItemId( REWARD_TYPE type, int count, string title,
								   GameObject eventListener = null, string methodName = "" )
	{
		string msg = string.Empty;
		// A zero count shows only the reward's name through the REWARDNAME key; otherwise the
		// REWARD key for the type is formatted with the count, e.g. a type whose value is 7 with
		// count 3 uses "REWARD7".
		if (count == 0)
		{
			msg = Localization.Localize("REWARDNAME" + ((int)type));
		}
		else
		{
			msg = string.Format(Localization.Localize("REWARD" + ((int)type)), count);
		}
		Show( title, instance.GetImgName(type), msg, 
			  eventListener, methodName, Localization.Localize("REWARDDESC10"), instance.GetImgScale(type),
			  false, string.Empty, false);
		
		// After the popup opens, marks one unread message and broadcasts a UI update event.
		FriendManager.SetUnreadMessage(1);
		SingletonMono<EventManager>.Instance.dispatchEvent (new CustomEventObj(CustomEventObj.UI_MSG_NEW_UPDATE));
	}
	
	private string GetImgName( REWARD_TYPE type )
	{
		switch( type )
		{
			case REWARD_TYPE.COIN:
				return "downloadUI/shopItem/img_gold_1";
			case REWARD_TYPE.CASH:
				return "downloadUI/shopItem/img_crystal_1";
			case REWARD_TYPE.STAMINA:
				return "downloadUI/shopItem/img_key_1";
			case REWARD_TYPE.FRIENDPOINT:
				return "downloadUI/shopItem/img_heart_1";
			default:
				// Other reward types map to an icon named after their numeric value; Show appends
				// ".png".
				return "downloadUI/rewardItem/icon_" + (int)type;
		}
	}
	
	private float GetImgScale( REWARD_TYPE type )
	{
		switch( type )
		{
			case REWARD_TYPE.COIN:
			case REWARD_TYPE.CASH:
			case REWARD_TYPE.STAMINA:
			case REWARD_TYPE.FRIENDPOINT:
				return 1.0f;
			default:
				// Non-currency icons are drawn at 1.5 times their pixel size.
				return 1.5f;
		}
	}
	
	private void ShowEquipmentPopup( int item_id,
									 string title, GameObject eventListener, string methodName )
	{
		EquipData equip = EquipDataManager.GetEquipData( item_id );
		if ( null != equip )
		{
			string msg = string.Format(Localization.Localize( "REWARD3" ), equip.grade, equip.name);
			// Passing bEquip as true makes the alpha texture come from the equipment alpha path;
			// the mission-popup flag is set to true.
			Show(title, equip.iconpath, msg, 
				eventListener, methodName, string.Empty, 1.0f, true, string.Empty, true );
				
			// Enlarges the icon by 1.3 after Show has sized it to the texture.
			Vector3 scale = instance.iconTexture.transform.localScale;
			scale.x *= 1.3f;
			scale.y *= 1.3f;
			instance.iconTexture.transform.localScale = scale;
	
			// Only grade 5 and up (IsSharable) is announced in chat, and only from the gacha entry
			// points, which set a non-empty chatMsgType_.
			if ( IsSharable( equip.grade ) && !string.IsNullOrEmpty( chatMsgType_ ) )
			{
				ChatUI.SendChat( chatMsgType_, equip.id.ToString() );
				VibrationManager.Vibrate();
			}
			else
			{
				ShowShareButton(false);
			}
			// item_id_ is updated only when the id resolves to equipment data.
			item_id_ = item_id;
		}

		AudioManager.PlaySFX("item_lottery", 0);
	}
	
	private bool IsSharable( int grade )
	{
		return grade >= 5;
	}

	private void onShare( ShareHandler shareCallback )
	{
		// Relies on item_id_ from the last successful ShowEquipmentPopup; the image URL is the
		// server base URL plus the equipment's icon name.
		EquipData equipData = EquipDataManager.GetEquipData(item_id_);
		Debug.Log(equipData.icon);
		shareCallback.onShareCallback( string.Format( Localization.Localize("SHARE3"), equipData.grade, equipData.name  ),
			PatchSystem.base_url + "SNS/equipIcons/"+equipData.icon+".png" );
	}

	private void ShowEquipmentCharacterGachaPopup( int item_id, string title, GameObject eventListener, string methodName )
	{
		// The close button stays disabled until EventGachaRoutine finishes the roll.
		closeButton.isEnabled = false;
		Texture texture = null;
		Show(title, texture, null, string.Empty, eventListener, methodName);
		// The coroutine is started by name, so its method name must match this string exactly.
		StartCoroutine( "EventGachaRoutine", item_id );
	}
	
	private IEnumerator GachaRoutine( int item_id )
	{
		Texture[] randomTextures = EquipDataManager.GetRandomIconTextures(item_id);
		int rand = Random.Range(0, randomTextures.Length);
		Vector2 scale;
		scale.x = randomTextures[0].width * 1.3f;
		scale.y = randomTextures[0].height * 1.3f;
		instance.iconTexture.transform.localScale = scale;
		float time = 3.0f;
		float checkTime = 0.1f;

		AudioManager.PlaySFX("item_lottery_loding", 0);
		while (true)
		{
			instance.iconTexture.mainTexture = randomTextures[rand];
			if (time <= 0.0f)
			{
				break;
			}
			while (checkTime > 0.0f)
			{
				time -= Time.deltaTime;
				checkTime -= Time.deltaTime;
				yield return 0;
			}

			while (true)
			{
				int nextRand = Random.Range(0, randomTextures.Length);
				if (nextRand != rand)
				{
					rand = nextRand;
					break;
				}
			}
			checkTime = 0.1f;
		}
		instance.iconTexture.mainTexture = randomTextures[0];
		closeButton.isEnabled = true;

		EquipData equip = EquipDataManager.GetEquipData(item_id);
		string msg = string.Format(Localization.Localize( "REWARD3" ), equip.grade, equip.name);
		instance.SetCountLabel(msg);
		if (!string.IsNullOrEmpty(chatMsgType_) && equip.grade >= 5)
		{
			ChatUI.SendChat(chatMsgType_, item_id.ToString());
			VibrationManager.Vibrate();
		}
		AudioManager.PlaySFX("item_lottery", 0);
	}
	
	private IEnumerator EventGachaRoutine( int item_id )
	{
		// Index 0 of the array holds the rewarded item, which is the texture the roll ends on.
		Texture[] randomTextures = ReadEventGachItemList( boxId_, item_id );
		int rand = Random.Range(0, randomTextures.Length);
		Vector2 scale = Vector2.zero;
		// Every texture in the roll uses a fixed icon size of 138.
		scale.x = 138;
		scale.y = 138;
		instance.iconTexture.transform.localScale = scale;
		// The roll lasts about 3 seconds and swaps every 0.1 seconds; at 60 frames per second that
		// is about 6 frames per texture and about 30 swaps.
		float time = 3.0f;
		float checkTime = 0.1f;

		AudioManager.PlaySFX("item_lottery_loding", 0);
		while (true)
		{
			instance.iconTexture.mainTexture = randomTextures[rand];
			if (time <= 0.0f)
			{
				break;
			}
			// Time is consumed only here, one frame per yield, so the 3-second check runs after
			// each swap interval and can overrun by up to one interval.
			while (checkTime > 0.0f)
			{
				time -= Time.deltaTime;
				checkTime -= Time.deltaTime;
				yield return 0;
			}

			// Draws until the index differs, so two consecutive textures are never the same.
			while (true)
			{
				int nextRand = Random.Range(0, randomTextures.Length);
				if (nextRand != rand)
				{
					rand = nextRand;
					break;
				}
			}
			checkTime = 0.1f;
		}
		// Ends on the reward texture that ReadEventGachItemList placed first.
		instance.iconTexture.mainTexture = randomTextures[0];
		closeButton.isEnabled = true;
		
		string msg = string.Empty;
		// rewardType_ selects character data or equipment data for the grade and name in the
		// REWARD3 text.
		if(rewardType_ == REWARD_TYPE.CHARACTER)
		{
			msg = string.Format(Localization.Localize( "REWARD3" ), CharacterDataManager.GetCharacterGrade(item_id), CharacterDataManager.GetCharacterName(item_id));			
		}
		else
		{
			EquipData equip = EquipDataManager.GetEquipData(item_id);
			msg = string.Format(Localization.Localize( "REWARD3" ), equip.grade, equip.name);
		}
		instance.SetCountLabel(msg);
		AudioManager.PlaySFX("item_lottery", 0);
	}
	
	private Texture[] ReadEventGachItemList( int boxId, int reward_item_id )
	{
		int box_id = 0;
		int item_id = 0;
		REWARD_TYPE rewardType = REWARD_TYPE.NONE;
		List<Texture> alphaTextures = new List<Texture>();
		
		// Streams the event gacha list token by token, remembering the last box_id, item_id and
		// reward_type values, and handles one entry at each object end.
		TextAsset textAsset = AssetBundleLoader.Load( "text/data/eventGachaList.txt", typeof(TextAsset)) as TextAsset;
		JsonReader reader = new JsonReader( textAsset.text );
		while( reader.Read() )
		{
			if ( "ObjectStart" == reader.Token.ToString())
			{
				// do nothing
			}
			else if ( "ObjectEnd" == reader.Token.ToString())
			{
				// Only entries of the requested box contribute; types other than character and
				// equipment give no texture and are skipped.
				if ( boxId == box_id )
				{
					Texture texture = null;
					if(rewardType == REWARD_TYPE.CHARACTER)
					{
						texture = AssetBundleLoader.Load( "ui/character/" + item_id + ".png", typeof(Texture) ) as Texture;
					}
					else if(rewardType == REWARD_TYPE.EQUIPMENT)
					{
						EquipData equip = EquipDataManager.GetEquipData(item_id);
						texture = equip.iconTexture;
					}

					if (texture != null)
					{
						// The rewarded item is inserted at the front and also appended, so it
						// appears twice: once at index 0 and once in list order.
						if (reward_item_id == item_id)
						{
							alphaTextures.Insert(0, texture);
						}
						alphaTextures.Add(texture);
					}
				}
			}
			else if ("PropertyName" == reader.Token.ToString())
			{
				if ( JsonUtil.IsPropertyName( reader, "box_id" ) )
				{
					box_id = JsonUtil.GetValueInt( reader );
				}
				else if ( JsonUtil.IsPropertyName( reader, "item_id" ) )
				{
					item_id = JsonUtil.GetValueInt( reader );
				}
				else if ( JsonUtil.IsPropertyName( reader, "reward_type" ) )
				{
					rewardType = (REWARD_TYPE)JsonUtil.GetValueInt( reader );
				}
			}
		}
		
		return alphaTextures.ToArray();
	}
	
	private void ShowNextEquipmentPopup( string title, GameObject eventListener, string methodName )
	{
		// An empty queue does nothing, so the popup stays as it was.
		if (itemList_.Count == 0)
		{
			return;
		}
		
		int item_id = itemList_[0];
		itemList_.RemoveAt(0);
		ShowEquipmentPopup( item_id, title, eventListener, methodName );
	}
	
	public static void ShowEquipment( int item_id, string title, GameObject eventListener = null, string methodName = "" )
	{
		// Non-gacha equipment popups clear the chat type, so nothing is posted to chat.
		instance.chatMsgType_ = string.Empty;
		instance.bShowMissionPopup_ = true;
		instance.itemList_.Clear();
		instance.ShowEquipmentPopup( item_id, title, eventListener, methodName );
	}
	
	public static void ShowEquipment( int[] item_id_list, string title, GameObject eventListener = null, string methodName = "" )
	{
		instance.chatMsgType_ = string.Empty;
		instance.bShowMissionPopup_ = true;
		instance.itemList_.Clear();
		// The first id is shown now; the rest are shown one by one from OnClose.
		instance.itemList_.AddRange(item_id_list);
		instance.ShowNextEquipmentPopup( title, eventListener, methodName );
	}
	
	public static void ShowEquipmentGacha( int item_id, string title, GameObject eventListener = null, string methodName = "" )
	{
		// Gacha entry points set a chat type, so results of grade 5 and higher are announced.
		instance.chatMsgType_ = "EQUTKT";
		instance.bShowMissionPopup_ = true;
		instance.itemList_.Clear();
		instance.ShowEquipmentPopup( item_id, title, eventListener, methodName );
	}
	
	public static void ShowEquipmentGacha( int[] item_id_list, string title, GameObject eventListener = null, string methodName = "" )
	{
		instance.chatMsgType_ = "EQU";
		instance.bShowMissionPopup_ = true;
		instance.itemList_.Clear();
		instance.itemList_.AddRange(item_id_list);
		instance.ShowNextEquipmentPopup( title, eventListener, methodName );
	}
	
	private static bool IsShop()
	{
		return LobbySceneBase.IsCurrentScene(LobbyScene.Shop) || LobbySceneBase.IsCurrentScene(LobbyScene.PointShop);
	}
	
	public static void ShowList( string title, string msg, List<KeyValuePair<REWARD_TYPE, int>> rewardList,
				GameObject eventListener = null, string methodName = "" )
	{
		// An empty list returns without opening the popup.
		if (rewardList.Count == 0)
		{
			return;
		}
		
		bool isShop = IsShop();
		// Shop scenes use the shop background and other scenes the default one; this is also set
		// before the single-reward shortcut below.
		instance.shopBgSprite.gameObject.SetActive(isShop);
		instance.defaultBgSprite.gameObject.SetActive(!isShop);
		
		instance.ClearItemSlots();
		
		// A single coin, crystal or stamina reward uses its dedicated popup instead of a slot
		// grid; other single rewards fall through to the grid.
		if (rewardList.Count == 1)
		{
			switch(rewardList[0].Key)
			{
				case REWARD_TYPE.COIN:
				ShowCoin(rewardList[0].Value, title,eventListener, methodName);
				return;
				case REWARD_TYPE.CASH:
				ShowCash(rewardList[0].Value, title,eventListener, methodName, string.Empty);
				return;
				case REWARD_TYPE.STAMINA:
				ShowLife(rewardList[0].Value, title,eventListener, methodName, msg);
				return;
			}
		}
		
		
		// Creates one slot per reward under the grid, with position and scale reset so the grid
		// can lay it out.
		for(int i=0;i<rewardList.Count;++i)
		{
			GameObject obj = (GameObject)Instantiate( instance.prefab );
			obj.transform.parent = instance.grid.transform;
			obj.transform.localPosition = Vector3.zero;
			obj.transform.localScale = Vector3.one;
			
			RewardItemSlot slot = obj.GetComponent<RewardItemSlot>();
			slot.SetData(rewardList[i]);
		}
		
		if ( rewardList.Count == 1 )
		{
			// A lone slot is moved down 80 units; several slots sit at 0.
			CommonUtil.SetLocalPositionY( instance.RewardListObj, -80 );
		}
		else
		{
			CommonUtil.SetLocalPositionY( instance.RewardListObj, 0 );
		}
		
		// Asks the grid to lay out its new children and scrolls the surrounding draggable panel
		// back to its start.
		instance.grid.repositionNow = true;
		UIDraggablePanel drag = NGUITools.FindInParents<UIDraggablePanel>(instance.grid.gameObject);
		drag.ResetPosition();
		
		instance.gameObject.SetActive(true);
		instance.EnableCollision( false );
		instance.SetCountLabel(string.Empty);
		instance.titleLabel.text = title;
		instance.descLabel.text = msg;
		// Hides the large icon, because the slots show the rewards.
		instance.iconTexture.mainTexture = null;
		instance.iconTexture.alpha = 0.0f;
		
		instance.eventListener_ = eventListener;
		instance.methodName_ = methodName;
	}
	
	/// Equipment item获得。
	public static void ShowEquipmentCharacterGacha( int box_id, REWARD_TYPE rewardType, int item_id, string title, GameObject eventListener = null, string methodName = "" )
	{
		// Box id and reward type are stored for EventGachaRoutine, which reads them after the
		// popup opens.
		instance.boxId_ = box_id;
		instance.rewardType_ = rewardType;
		instance.itemList_.Clear();
		instance.ShowEquipmentCharacterGachaPopup( item_id, title, eventListener, methodName );
	}
	
	public void SetNewbiePackageOpen(bool isOpen)
	{
		bOpenNewbiePackage = isOpen;
	}
	
	/// <summary>
	/// Called from Update when the back key is pressed.
	/// </summary>
	private void OnClose()
	{
		// UICamera eventFilter
		EnableCollision( true );
		
		gameObject.SetActive(false);
		
		if (0 < itemList_.Count)
		{
			// Shows the next queued equipment with the same title and listener; the listener is
			// not notified until the queue is empty.
			ShowNextEquipmentPopup(titleLabel.text, eventListener_, methodName_);
			return;
		}
		else
		{
			// Destroy takes effect at the end of the frame, so the rest of this method still runs;
			// clearing instance_ makes the next Show build a new popup.
			Destroy(gameObject);
			instance_ = null;
		}
		
		if(bOpenNewbiePackage)
		{
			bOpenNewbiePackage = false;
			LobbyMain.instance.CheckMessageTutorial();
		}
		
		// DontRequireReceiver avoids an error when the listener has no such method.
		if(null != eventListener_)
			eventListener_.SendMessage(methodName_, SendMessageOptions.DontRequireReceiver);
		else{
			if(bShowMissionPopup_)
				MissionSuccessPopupUI.instance.Show();
		}
	}
	
	private void EnableCollision( bool enable )
	{
		if( !enable )
		{
			// RewardItemUIIn use,rayCast disentangle.
			cameraList_.Clear();
			// Collects every UICamera in the scene except rootCamera, which keeps handling input
			// for this popup.
			UICamera[] list = FindObjectsOfType(typeof(UICamera)) as UICamera[];
			foreach (UICamera camera in list)
			{
				if ( null == camera )
				{
					continue;
				}
				if ( camera == rootCamera )
				{
					continue;
				}
				// Only cameras whose collision is currently enabled are disabled and recorded.
				if ( camera.IsCollisionEnabled() )
				{
					camera.EnableCollision( false );
					cameraList_.Add(camera);
				}
			}
		}
		else
		{
			// RewardItemUILeaving.
			foreach (UICamera camera in cameraList_)
			{
				camera.EnableCollision(true);
			}
		}
	}
	
	private void ClearItemSlots()
	{
		grid.ClearImmediate();
	}
	
	void Update()
	{
		if ( CommonUtil.IsBackKeyPressed( gameObject ) )
		{
			OnClose();
		}
	}
	
	private void SetCountLabel( string text )
	{
		countLabel.text = text;
		// The count background is hidden when the text is null or empty.
		countLabelBG.SetActive(!string.IsNullOrEmpty(text));
	}
}
