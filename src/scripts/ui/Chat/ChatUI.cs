/*
 * Runs one persistent chat overlay. Install loads the prefab once, puts the component in the
 * static instance, puts it into preview mode and loads the ban-word list. The chat panel and its
 * button slide between x = CHAT_WIDTH (closed) and x = 0 (open) by TweenPosition, and ChatTweenEnd
 * settles _eChatAction when a slide finishes. While a panel is up, EnableCollision turns off input
 * on other UICameras and records them in cameraList_ so they can be turned back on. Outgoing "CO"
 * messages pass through Filter, which masks letter runs equal to a ban word, before ChatClient
 * sends them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;
using LitJson;
using ArabicSupport;

public class ChatUI : MonoBehaviour 
{
	/// <summary>
	/// Set by Install and cleared in OnDestroy; the static entry points return early while it is
	/// null.
	/// </summary>
	public static ChatUI instance = null;
	public UICamera rootCamera;
	public UICamera channelInfoCamera;
	public UICamera characterInfoCamera;
	public UIPanel inputPanel;
	public UIPanel listPanel;
	public GameObject chatObject;
	public GameObject chatButtonObject;
	
	//채팅창 open,close 상태
	CHAT_ACTION _eChatAction;
	/// <summary>
	/// Changed only inside this class: CHAT_MOVE while a slide runs, CHAT_OPEN when a slide ends at
	/// x = 0, and CHAT_CLOSE otherwise or on ShowPreview.
	/// </summary>
	public CHAT_ACTION eChatAction
	{
		get
		{
			return _eChatAction;
		}
	}
	
	/// <summary>
	/// Looks up ChatClient on the instance's GameObject on every read, so it needs instance to be
	/// set.
	/// </summary>
	public ChatClient chatClient
	{
		get
		{
			return instance.GetComponent<ChatClient>();
		}
	}
	
	/// <summary>
	/// Cameras whose collision EnableCollision switched off, kept so they can be switched back on.
	/// </summary>
	private List<UICamera> cameraList_ = new List<UICamera>();
	
	/// <summary>
	/// Local X of the closed position; OnClickOpenChat and ChatTweenEnd compare positions against
	/// this and 0 exactly.
	/// </summary>
	private const float CHAT_WIDTH = 1300.0f;
	
	// 나라별 채팅 상단 국기,언어표시
	public UISprite languageFlag;
	public UILabel languageLabel;
	
	/// <summary>
	/// Holds only the words whose table entry has type 1.
	/// </summary>
	private List<string> banWordList_ = new List<string>();
	
	/// <summary>
	/// Used for the flag and label when the current channel matches no nation range.
	/// </summary>
	private CHAT_NATION _chatNationType = CHAT_NATION.en;
	public CHAT_NATION chatNationType
	{
		set
		{
			_chatNationType = value;
		}
		
		get
		{
			return _chatNationType;
		}
	}
	
	#region instance function
	
	/// <summary>
	/// ShowPreview must come after instance is assigned, because it returns at once while instance
	/// is null.
	/// </summary>
	public static void Install()
	{
		if (null != instance)
			return;
		
		GameObject go = AssetBundleLoader.Load("ui/ChatUI.prefab", typeof(GameObject)) as GameObject;
		
		GameObject instanceObj = Instantiate(go) as GameObject;
		instance = instanceObj.GetComponent<ChatUI>();
		
		ChatUI.ShowPreview(true);
		instance.LoadBanWords();
	}
	
	void Awake()
	{
		DontDestroyOnLoad(gameObject);
		
		// Start both objects in the closed position, so the first click opens the chat.
		CommonUtil.SetLocalPositionX(chatObject, CHAT_WIDTH);
		CommonUtil.SetLocalPositionX(chatButtonObject, CHAT_WIDTH);
		
		channelInfoCamera.gameObject.SetActive(false);
		chatObject.SetActive(false);
	}
	
	void OnDestroy()
	{
		instance = null;
	}
 	
	public static void ShowPreview( bool bShow )
	{
		if(null == instance)
		{
			return;
		}
		
		// Resets to the closed state whatever the previous state was, dropping any slide in
		// progress.
		instance._eChatAction = CHAT_ACTION.CHAT_CLOSE;
		CommonUtil.SetLocalPositionX(instance.chatButtonObject, CHAT_WIDTH);
		
		CommonUtil.SetLocalPositionX(instance.chatObject, CHAT_WIDTH);
		instance.chatObject.SetActive(false);
		
		instance.rootCamera.gameObject.SetActive(bShow);
		// HideChannelInfo, called next, re-enables the cameras this call recorded, so afterwards
		// they still accept input.
		instance.EnableCollision(!bShow, instance.rootCamera);
		instance.HideChannelInfo();
		
		instance.chatButtonObject.SetActive( bShow );
	}
	
	public static void SendChat(string msg_type, string msg)
	{
		if( null == ChatUI.instance )
			return;
		
		// Only "CO" messages are filtered; every other type is sent unchanged.
		if (msg_type == "CO")
		{
			msg = instance.Filter(msg);
		}
		
		instance.GetComponent<ChatClient>().SendChat(msg_type, msg);
	}
	
	// 캐릭터정보
	
	public static void ShowCharacterInfo(int character)
	{
		if( null == instance )
			return;
		
		// Chat lookups always show the character at enchant level 0.
		instance.ShowCharacterInfoUI (character, 0);
	}
	
	// 캐릭터 정보
	public void ShowCharacterInfoUI (int character, int enchant_lv)
	{
		// The info prefab is created on demand under this object; HideCharacterInfo destroys it
		// and clears the field, so the next showing loads it again.
		if (null == characterInfoCamera)
		{
			GameObject go = AssetBundleLoader.Load("ui/ChatCharacterInfo.prefab", typeof(GameObject)) as GameObject;
			
			GameObject instanceObj = Instantiate(go) as GameObject;
			instanceObj.transform.parent = this.transform;
			instanceObj.transform.localPosition = Vector3.zero;
			instanceObj.transform.localScale = Vector3.one;
			
			characterInfoCamera = instanceObj.GetComponent<UICamera>();
		}
		
		// Closes the channel picker first, then leaves the character info camera as the only one
		// taking input.
		HideChannelInfo();
		EnableCollision (false, characterInfoCamera);
		
		CharacterData data = new CharacterData ();
		data.character = character;
		data.enchant_lv = enchant_lv; // 강화수치
		// The character is always shown at its maximum level.
		data.level = CharacterDataManager.GetMaxLevel(data.character);
		
		ChatCharacterInfo info = instance.characterInfoCamera.GetComponent<ChatCharacterInfo> ();
		info.gameObject.SetActive (true);
		info.data = data;
		info.characterLayer = 28;
		
		// UpdateUI is called by name, after data has been assigned.
		info.SendMessage ("UpdateUI");
	}
	
	public void HideCharacterInfo ()
	{
		if (null != characterInfoCamera)
		{
			EnableCollision(true, characterInfoCamera);
			Destroy (instance.characterInfoCamera.gameObject) ;
			instance.characterInfoCamera = null;
			// Frees the assets that the destroyed info object no longer uses.
			Resources.UnloadUnusedAssets ();
		}
	}
	
	/// <summary>
	/// With enable false: re-enables the cameras recorded last time, clears the list, then disables
	/// every other UICamera that has collision on and records it. With enable true: re-enables the
	/// recorded cameras but keeps the list. Example: cameras A and B on, chat root R, then
	/// EnableCollision(false, R) leaves A and B off with list [A, B]. A later EnableCollision(true,
	/// X) turns A and B back on.
	/// </summary>
	private void EnableCollision (bool enable, UICamera targetCamera)
	{
		if (!enable)
		{
			for(int i = 0; i < cameraList_.Count; ++i)
			{
				// Skips entries whose camera has been destroyed since it was recorded.
				if (null != cameraList_[i])
				{
					cameraList_[i].EnableCollision(true);
				}
			}
			
			cameraList_.Clear();
			
			UICamera[] cameras = FindObjectsOfType(typeof(UICamera)) as UICamera[];
			for (int i = 0; i < cameras.Length; ++i)
			{
				if (cameras[i] == targetCamera)
					continue;
				
				if(cameras[i].IsCollisionEnabled())
				{
					cameras[i].EnableCollision(false);
					cameraList_.Add(cameras[i]);
				}
			}
		}
		else
		{
			for(int i = 0; i < cameraList_.Count; ++i)
			{
				if (null != cameraList_[i])
				{
					cameraList_[i].EnableCollision(true);
				}
			}
		}
	}

	/// <summary>
	/// Reads the JSON token stream. When an object ends, it adds the last word read if the last
	/// type read was 1.
	/// </summary>
	void LoadBanWords()
	{
		TextAsset data = AssetBundleLoader.Load("text_lo/TB_M_BAN_WORD.txt", typeof(TextAsset)) as TextAsset;
		// Without the table the list stays empty and Filter returns messages unchanged.
		if (null == data)
			return;
		
		int type = 0;
		string word = null;
		
		JsonReader reader = new JsonReader(data.text);
		while (reader.Read())
		{
			if (JsonUtil.IsObjectEndToken(reader))
			{
				if (type == 1)
				{
					banWordList_.Add(word);
				}
			}
			else if (JsonUtil.IsPropertyToken(reader))
			{
				if (JsonUtil.IsPropertyName(reader, "word"))
				{
					word = JsonUtil.GetValue(reader);
				}
				
				else if (JsonUtil.IsPropertyName(reader, "type"))
				{
					type = JsonUtil.GetValueInt(reader);
				}
			}
		}
	}
	
	string ChangeSharp(string m)
	{
    	StringBuilder sb = new StringBuilder(m.Length);
   		 for (int i = 0; i < m.Length; ++i)
        	sb.Append("#");
    	return sb.ToString();
	}
	
	/// <summary>
	/// Flushes the buffered letter run into ret. If the whole run equals a ban word (ordinal,
	/// case-insensitive), it writes one '#' per character; otherwise it writes the run unchanged.
	/// sb is emptied either way, and an empty sb adds nothing.
	/// </summary>
	void CheckFilter(StringBuilder sb, StringBuilder ret)
	{
		bool bWord = false;
    	if (sb.Length > 0)
    	{
			bWord = false;
        	string str = sb.ToString();
        	sb.Remove(0, sb.Length);
		
		
		    for (int i = 0; i < banWordList_.Count; ++i) 
			{
			            if (banWordList_[i].Equals(str, System.StringComparison.OrdinalIgnoreCase)) 
						{
			                for (int jp = 0; jp < banWordList_[i].Length; ++jp)  ret.Append("#");
			                bWord = true;
							break;
			            }
			}
			if (false == bWord) ret.Append(str);
    	}
	}
		
	/// <summary>
	/// Splits msg into runs of Char.IsLetter characters. Each non-letter flushes the current run
	/// and is then copied. Example with ban word "bar": "Foo, Bar!" gives "Foo, ###!", while "barn"
	/// or "bar2x" as part of a longer run is not matched unless the run itself equals the word.
	/// </summary>
	string Filter(string msg)
	{
    	StringBuilder sb = new StringBuilder();
    	StringBuilder ret = new StringBuilder(msg.Length);
 
    	for (int i= 0; i < msg.Length; ++i)
    	{
	        if (Char.IsLetter(msg[i]))
	        	sb.Append(msg[i]);
	        else 
	        {
	        	CheckFilter(sb, ret);
				ret.Append(msg[i]);
	        }
    	}
		
		// Flushes the run at the end of the message, which has no trailing non-letter.
		CheckFilter(sb, ret);
		
    	return ret.ToString();
	}
	
	string GetReplaceWord(string banWord)
	{
		string strReturn;
		int nWordLen = banWord.Length - 1; // 첫글자는 그대로 나가기때문에 -1
		
		if( banWord.Length == 1 )
			return "#";
		
		strReturn = banWord.Substring(0, 1);
		while(nWordLen-- > 0)
		{
			strReturn += "#";
		}
		
		return strReturn;
	}
	
	void Update()
	{
		if (rootCamera.gameObject.activeSelf && chatObject.activeSelf)
		{
			// The back key works only while the chat is fully open, and closes it through the same
			// toggle as a click.
			if (CommonUtil.IsBackKeyPressed(rootCamera.gameObject) && _eChatAction == CHAT_ACTION.CHAT_OPEN)
			{
				OnClickOpenChat();
			}
		}
	}
	
	public static bool IsListVisible()
	{
		if (null == instance)
			return false;
		
		return instance.rootCamera.gameObject.activeSelf && instance.chatObject.activeSelf;
	}
	
	public int channel
	{
		get
		{
			return GetComponent<ChatClient>().CurChannelIndex;
		}
	}
	#endregion
	
	#region Button Action
	
 	/// <summary>
 	/// Clicks during a slide are ignored. A panel that is active or away from the closed position
 	/// is closed; otherwise it opens.
 	/// </summary>
 	private void OnClickOpenChat()
	{
		if(_eChatAction == CHAT_ACTION.CHAT_MOVE)
		{
			return;
		}
		
		_eChatAction = CHAT_ACTION.CHAT_MOVE;
		
		if (chatObject.activeSelf || chatObject.transform.localPosition.x != CHAT_WIDTH)
		{
			ActionCloseChat();
		}
		else
		{
			ActionOpenChat();
		}
	}
	
	private void ActionOpenChat()
	{
		// Activated before sliding in so it is visible during the slide.
		SetVisibleChatObject(true);
		
  		ChatTweenPosition(chatObject, new Vector3(0, 0, 0));
		ChatTweenPosition(chatButtonObject, new Vector3(0, 0, 0));
		SetLanguageInfo();
	}
	
	private void ActionCloseChat()
	{
		ChatTweenPosition(chatObject, new Vector3(CHAT_WIDTH, 0, 0));
		ChatTweenPosition(chatButtonObject, new Vector3(CHAT_WIDTH, 0, 0));
		// The panel stays active until ChatTweenEnd deactivates it at the end of the slide.
		if (channelInfoCamera.gameObject.activeSelf)
		{
			HideChannelInfo();
		}
	}
	
	/// <summary>
	/// Both tweens started by open or close call this, so it runs once per finished tween. The
	/// state comes from where chatObject ended.
	/// </summary>
	private void ChatTweenEnd()
	{
		if (chatObject.transform.localPosition.x == 0)
		{
			_eChatAction = CHAT_ACTION.CHAT_OPEN;
		}
		else
		{
			_eChatAction = CHAT_ACTION.CHAT_CLOSE;
			SetVisibleChatObject(false);
		}
	}
	
	// 채팅창 Tween
	public void ChatTweenPosition(GameObject obj, Vector3 to, float duration = 0.5f)
	{
        // NGUI calls callWhenFinished by name on eventReceiver when the tween completes.
        TweenPosition tweenPos = TweenPosition.Begin(obj, duration, to);
		tweenPos.eventReceiver = gameObject;
		tweenPos.callWhenFinished = "ChatTweenEnd";
	}
	
	//Chat
	private void SetVisibleChatObject(bool o)
	{
		chatObject.SetActive(o);
		EnableCollision(!o, rootCamera);
	}
	
	// 채팅방 리스트 보여줌
	private void ShowChannelInfo ()
	{
		EnableCollision (false, channelInfoCamera);
		
		channelInfoCamera.gameObject.SetActive (true);
		ChatChannelSelect channel = instance.channelInfoCamera.GetComponent<ChatChannelSelect> ();
		if (channel != null)
		{
			channel.gameObject.SetActive (true);
			channel.OpenChannelInfo (chatClient.CurChannelIndex);
		}
	}
	
	
	//채팅방 리스트 카메라 비활성화, 충돌박스 활성화
	private void HideChannelInfo ()
	{
		EnableCollision (true, channelInfoCamera);
		channelInfoCamera.gameObject.SetActive (false);
	}
	
	//리스트 데이터
	public void SetChannelGroup(int nCurGroup)
	{
		ChatChannelSelect channel = instance.channelInfoCamera.GetComponent<ChatChannelSelect> ();
		channel.ShowChannelList (nCurGroup);
		channel._nCurSelectGroup = nCurGroup;
	}
	
	//채팅 서버 초이스
	public  void SetChannel(int nChannel)
	{
		if (chatClient != null)
		{
			chatClient.SendJoinChannel(nChannel, false);
		}
		
		HideChannelInfo();
	}
	
	//현재 채널
	public bool IsCurChannel(int nChannel)
	{
		if (chatClient == null)
			return false;
		
		if (chatClient.CurChannelIndex == nChannel)
		{
			return true;
		}
		return false;
	}
	
	//현재 그룹
	public bool IsCurChannelGroup(int nGroup)
	{
		if (chatClient == null)
			return false;

		int curGroup = (chatClient.CurChannelIndex - 1) / 50;
		
		if (curGroup == nGroup)
		{
			return true;
		}
		return false;
	}
	
	//언어 표시
	public void SetLanguageInfo()
	{
		if(chatClient.CurChannelIndex != -1)
		{
			string strNation = string.Empty;
			for(int i = 0; i < 3; ++i)
			{
				strNation = Enum.GetName(typeof(CHAT_NATION), i);
				if( chatClient.CurChannelIndex >= ServerInfo.GetMinChatServerIdx(strNation)
					&& chatClient.CurChannelIndex <= ServerInfo.GetMaxChatServerIdx(strNation))
				{
					chatNationType = (CHAT_NATION)i;
					break;
				}
			}
		}
		
		string strFlag = string.Empty;
		string strLanguage = string.Empty;
		// Any other nation leaves the sprite name and label empty.
		switch(_chatNationType)
		{
		case CHAT_NATION.tr:
			strFlag = "img_flag_tr";
			strLanguage = Localization.Localize("CHAT_LANGUAGE_TR");
			break;
		case CHAT_NATION.arab:
			strFlag = "img_flag_arab";
			strLanguage = Localization.Localize("CHAT_LANGUAGE_ARAB");
			break;
		case CHAT_NATION.en:
			strFlag = "img_flag_en";
			strLanguage = Localization.Localize("CHAT_LANGUAGE_EN");
			break;
		}
		
		languageFlag.spriteName = strFlag;
		languageLabel.text = strLanguage;
		
		// With channel -1 the flag and label are hidden.
		languageFlag.gameObject.SetActive( !(chatClient.CurChannelIndex == -1) );
		languageLabel.gameObject.SetActive( !(chatClient.CurChannelIndex == -1) );
	}
	
	#endregion
}
