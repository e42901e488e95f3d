/*
 * Handles the pause panel buttons chosen by btnIndex: 1 resumes, 2 and 3 confirm then replay or
 * exit, and 4 opens settings. The confirm popup calls ClickReplay or ClickExit by name on this
 * object. In Stage and Hell modes, both go through SendGameOver, which reports the failed run to
 * the server; its reply handler updates the player's data and then calls SendFriendList. Other
 * modes call SendFriendList directly, and the flow ends in onSuccessFriendList, which exits the
 * level. The lobby entry behavior is stored in SharedData before leaving.
 */
using UnityEngine;

public class ClickPausePanelButton : MonoBehaviour {

	/// <summary>
	/// 1 resume, 2 replay, 3 exit, 4 settings; any other value does nothing on click.
	/// </summary>
	public int btnIndex = 0;

	void Awake()
	{	
		
	}

	void Update()
	{
		// The back key resumes the game unless the settings UI is open.
		if (ConfigUI.IsVisible() == false && CommonUtil.IsBackKeyPressed(gameObject))
		{
			LevelUIManager.instance.PauseGame(false);
		}
	}

	void OnClick()
	{
		switch(btnIndex)
		{
		case 1:
			LevelUIManager.instance.PauseGame(false);
			break;
		case 2:
			// Stage and Hell show message key GAME1 and other modes show GAME2; on confirm the
			// popup calls ClickReplay by name.
			if (SharedData.GetGameMode() == GameMode.Stage || SharedData.GetGameMode() == GameMode.Hell)
				PopupUI.instance.ShowOkCancel(Localization.Localize("GAME1"), gameObject, "ClickReplay");
			else
				PopupUI.instance.ShowOkCancel(Localization.Localize("GAME2"), gameObject, "ClickReplay");
			break;
		case 3:
			if (SharedData.GetGameMode() == GameMode.Stage || SharedData.GetGameMode() == GameMode.Hell)
				PopupUI.instance.ShowOkCancel(Localization.Localize("GAME1"), gameObject, "ClickExit");
			else
				PopupUI.instance.ShowOkCancel(Localization.Localize("GAME2"), gameObject, "ClickExit");
			break;
		case 4:
			ConfigUI.instance.Show();
			break;
		}
	}

	/// <summary>
	/// Replay leaves lobbyEnterBehavior as None, then follows the same server path as exiting in
	/// the current mode.
	/// </summary>
	void ClickReplay()
	{
		BattleLogManager.StageEnd();
		SharedData.lobbyEnterBehavior = LobbyEnterBehavior.None;
		if (SharedData.GetGameMode() == GameMode.Stage || SharedData.GetGameMode() == GameMode.Hell)
			SendGameOver();
		else
			SendFriendList();
	}

	void ClickExit()
	{
		BattleLogManager.StageEnd();
		if (SharedData.GetGameMode() == GameMode.Stage || SharedData.GetGameMode() == GameMode.Hell)
		{
			// Behavior is None when TUTORIAL_STEP.STAGE_1_1 is cleared but GATCHA is not, or for
			// daily and event stages; otherwise it is Dungeon.
			if ((FriendManager.CheckTutorialCleared(TUTORIAL_STEP.STAGE_1_1) == true && FriendManager.CheckTutorialCleared(TUTORIAL_STEP.GATCHA) == false)
				|| SharedData.IsDailyStage() || SharedData.IsEventStage() || SharedData.IsEventRandomStage())
			{
				SharedData.lobbyEnterBehavior = LobbyEnterBehavior.None;
			}
			else
			{
				SharedData.lobbyEnterBehavior = LobbyEnterBehavior.Dungeon;
			}
			SendGameOver();
		}
		else if (SharedData.GetGameMode() == GameMode.Survivor)
		{
			// Survivor, Boss and PvP each set their own behavior and skip the game-over request; a
			// mode matching none of these branches does nothing here.
			SharedData.lobbyEnterBehavior = LobbyEnterBehavior.Survivor;
			SendFriendList();
		}
		else if (SharedData.GetGameMode() == GameMode.Boss)
		{
			SharedData.lobbyEnterBehavior = LobbyEnterBehavior.Boss;
			SendFriendList();
		}
		else if (SharedData.GetGameMode() == GameMode.PvP)
		{
			SharedData.lobbyEnterBehavior = LobbyEnterBehavior.PvP;
			SendFriendList();
		}
	}
	
	/// <summary>
	/// Builds the gameoverfailed query from the game key, chest and tag counts, and autoplay as 0
	/// or 1. Stage and Hell also add the revival cash total, plus two event kill counts when the
	/// lobby background is Christmas. The battle log goes last under p, and onSuccessGameover and
	/// LoadTitle are passed as callback names on this object.
	/// </summary>
	void SendGameOver()
	{
		System.Text.StringBuilder url = new System.Text.StringBuilder (100);
		// Marks the shared score data as not cleared before reporting.
		LevelScoreData.instance.isCleared = false;
		url.Append( "gameoverfailed?gamekey=" ).Append( SharedData.gameKey ); 
		url.Append( "&chestopencnt=" ).Append( LevelScoreData.instance.chestOpenCount ); 
		url.Append( "&tagcnt=" ).Append( LevelScoreData.instance.tagCount );
		url.Append( "&autoplay=" ).Append( LevelScoreData.instance.autoPlayUsed == false ? "0":"1" );

		if( (SharedData.GetGameMode() == GameMode.Stage || SharedData.GetGameMode() == GameMode.Hell) )
		{
			if(FriendManager.lobbyBg == LobbyBg.Christmas)
			{
				url.Append("&snowman=").Append(LevelScoreData.instance.eventMobKillCount );
				url.Append("&mas=").Append(LevelScoreData.instance.eventMobKillCount2 );

			}
			url.Append( "&continue_cash=").Append( LevelUIManager.instance.GetRevivalTotalCash() );
		}

		url.Append( "&p=" );
		url.Append( BattleLogManager.LogString() );
		WWWTask task = WWWUtil.instance.Get( url.ToString(), gameObject,
		                                    "onSuccessGameover", "LoadTitle", true, false );
	}
	
	/// <summary>
	/// Reads the reply as a flat token stream and updates life, coin, cash, unread messages,
	/// character experience, one new character, one item, missions and the max-level list; life,
	/// coin and cash are also passed to tracking. The life timer is set up after the loop because
	/// now and lifecharge may arrive in any order.
	/// </summary>
	void onSuccessGameover(string text)
	{
		long now = 0;
		long lifecharge = 0;
		int itemId = 0;
		int addGold = 0;
		CharacterData charaData = null;
		
		LitJson.JsonReader reader = new LitJson.JsonReader(text);
		while(reader.Read())
		{
			if( JsonUtil.IsPropertyName(reader, "life" ) )
			{
				Plugins.thirdparty.trackKey(JsonUtil.GetValueInt(reader));
				FriendManager.myData.life = JsonUtil.GetValueInt(reader);
			}	
			else if( JsonUtil.IsPropertyName(reader, "coin" ) )
			{
				Plugins.thirdparty.trackCoin(JsonUtil.GetValueInt(reader));
				FriendManager.myData.coin = JsonUtil.GetValueInt(reader);
			}
			else if( JsonUtil.IsPropertyName(reader, "addcoin" ) )
			{
				addGold = JsonUtil.GetValueInt(reader);
				Plugins.GameCenter.ReportEvent (1, addGold);
			}
			else if( JsonUtil.IsPropertyName(reader, "now" ) )
				now = JsonUtil.GetValueLong(reader);
			else if( JsonUtil.IsPropertyName(reader, "lifecharge" ) )
				lifecharge = JsonUtil.GetValueLong(reader);
			else if( JsonUtil.IsPropertyName(reader, "unread_msg_cnt" ) )
			{ 
				FriendManager.myData.unread_msg = JsonUtil.GetValueInt(reader);
			}
			else if( JsonUtil.IsPropertyName(reader, "cash" ) )
			{
				Plugins.thirdparty.trackCash(JsonUtil.GetValueInt(reader));
				FriendManager.myData.cash = JsonUtil.GetValueInt(reader);
			}
			else if( JsonUtil.IsPropertyName(reader, "updatecharacter" ) )
			{
				int csn = 0;
				int exp = 0;
				// Reads until ArrayEnd and applies csn and exp at each ObjectEnd; a field missing
				// from an object keeps the previous object's value.
				while(reader.Read())
				{
					if("ArrayEnd" == reader.Token.ToString())
						break;
					
					if("ObjectEnd" == reader.Token.ToString())
					{
						FriendManager.SetCharacterExp( csn, exp );
					}
					else if("PropertyName" == reader.Token.ToString())
					{
						if (JsonUtil.IsPropertyName(reader, "csn" ))
							csn = JsonUtil.GetValueInt(reader);
						else if (JsonUtil.IsPropertyName(reader, "exp" ))
							exp = JsonUtil.GetValueInt(reader);
					}
				}
			}
			else if( JsonUtil.IsPropertyName(reader, "addcharacter" ) )
			{
				bool isHistoryNew = false;
				// Reads one character object: a null token stops without adding anything, and the
				// first ObjectEnd adds the character and stops.
				while(reader.Read())
				{
					if("null" == reader.Token.ToString().ToLower())
					{
						break;
					}
					
					if("ObjectStart" == reader.Token.ToString())
					{
						charaData = new CharacterData();
					}
					else if("ObjectEnd" == reader.Token.ToString())
					{
						if (isHistoryNew == true)
						{
							// The character is marked new in the history only when new_char_hist
							// was true.
							CharacterDataManager.SetHistoryNew(charaData.character, true);
						}
						FriendManager.AddMyCharacter(charaData);
						break;
					}
					else if("PropertyName" == reader.Token.ToString())
					{
						if (JsonUtil.IsPropertyName(reader, "csn" ))
							charaData.csn = JsonUtil.GetValueInt(reader);
						else if (JsonUtil.IsPropertyName(reader, "ctype" ))
							charaData.character = JsonUtil.GetValueInt(reader);
						else if (JsonUtil.IsPropertyName(reader, "exp" ))
							charaData.exp = JsonUtil.GetValueInt(reader);
						else if( JsonUtil.IsPropertyName(reader, "new_char_hist" ) )
							isHistoryNew = JsonUtil.GetValueBoolean(reader);
					}
				}
			}
			else if( JsonUtil.IsPropertyName(reader, "item" ) )
			{
				long isn = 0L;
				// Same pattern for one item: null stops, and ObjectEnd adds isn with item_id and
				// stops.
				while(reader.Read())
				{
					if("null" == reader.Token.ToString().ToLower())
					{
						break;
					}
					
					if("ObjectEnd" == reader.Token.ToString())
					{
						FriendManager.AddInventory(isn, itemId);
						break;
					}
					else if("PropertyName" == reader.Token.ToString())
					{
						if (JsonUtil.IsPropertyName(reader, "isn" ))
							isn = JsonUtil.GetValueLong(reader);
						else if (JsonUtil.IsPropertyName(reader, "item_id" ))
							itemId = JsonUtil.GetValueInt(reader);
					}
				}
			}
			else if( JsonUtil.IsPropertyName(reader, "mission_list" ) )
				MissionManager.UpdateMissionList(reader, true, true, false);
			else if( JsonUtil.IsPropertyName(reader, "maxlv_list" ) )
				CharacterDataManager.UpdateMaxLvList(reader);
		}
		
		TimerManager.instance.SetupLifeChargeTimer(now, lifecharge);

		SendFriendList();

		NMLog.GameEnd(addGold, 1, 0, 0, null, 0);        //게임 오버.
	}
	
	/// <summary>
	/// Shows the progress UI, then sends a friend-list update when CheckFriendListUpdate returns
	/// false; otherwise it calls onSuccessFriendList directly with an empty string.
	/// </summary>
	void SendFriendList()
	{
		Debug.Log("[ProgressUI] show SendFriendList");
		ProgressUI.instance.Show();
		
		if (!SharedData.CheckFriendListUpdate())
			FriendManager.SendUpdateFriendList(gameObject, "onSuccessFriendList", false);
		else
			onSuccessFriendList(string.Empty);
	}
	
	void onLocalUserComplete(string result)
	{
	}

	/// <summary>
	/// Each of these handlers resends the friend-list request with the last argument set to true.
	/// </summary>
	void onLocalUserError(string result)
	{
		FriendManager.SendUpdateFriendList(gameObject, "onSuccessFriendList", true);
	}

	
	void onFriendsComplete(string result)
	{
		FriendManager.SendUpdateFriendList(gameObject, "onSuccessFriendList", true);
	}
	void onFriendsError(string result)
	{
		FriendManager.SendUpdateFriendList(gameObject, "onSuccessFriendList", true);
	}

	/// <summary>
	/// End of the exit flow: hands the text to FriendManager.FriendList, then exits the level.
	/// </summary>
	void onSuccessFriendList(string text)
	{
		FriendManager.FriendList(text);

		LevelManager.instance.ExitGame();
	}
}
