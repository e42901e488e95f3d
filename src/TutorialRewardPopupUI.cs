/*
 * Runs the tutorial reward popup. Show opens it with collision disabled, the reward content
 * appears when the move animation ends, and claiming sends the tutorial end request. The reply
 * updates coin, life, cash and unread messages, may start the newbie package, raises a UI update
 * and closes the popup.
 */
using UnityEngine;
using LitJson;

public class TutorialRewardPopupUI : AbstractPopupUI<TutorialRewardPopupUI>
{
	public	UnityEngine.GameObject		Obj_rewardPopup;

	/// <summary>
	/// Keeps the reward content hidden until the move animation reports its end.
	/// </summary>
	protected override void Awake()
	{
		Obj_rewardPopup.SetActive(false);
	}

	public	static	void Show() 
	{ 
		instance.OnShow(null, string.Empty);
		instance.EnableCollision(false);

		AudioManager.PlaySFX("item_lottery", 0.0f); // 따로 소리 없는 lottery
	}

	void OnTutorialReward()
	{
		// The reply is delivered to OnTutorialRewardSuccess by name on this object.
		FriendManager.SendTutorialEnd(TUTORIAL_STEP.TUTORIAL_REWARD, gameObject, "OnTutorialRewardSuccess");
	}
	
	void	OnTutorialRewardSuccess( string text )
	{
		
		long beginner_dt        = 0;
		long now                = 0;
		
		JsonReader reader = new JsonReader( text );
		while ( reader.Read() )
		{
			// Each of coin, life and cash is sent to tracking and also stored in the player data.
			if      ( JsonUtil.IsPropertyName( reader, "coin" ) )            {Plugins.thirdparty.trackCoin( JsonUtil.GetValueInt( reader ) );  FriendManager.myData.coin = JsonUtil.GetValueInt( reader );}
			else if ( JsonUtil.IsPropertyName( reader, "life" ) )            {Plugins.thirdparty.trackKey( JsonUtil.GetValueInt( reader ) );  FriendManager.myData.life = JsonUtil.GetValueInt( reader );}
			else if ( JsonUtil.IsPropertyName( reader, "cash" ) )            {Plugins.thirdparty.trackCash( JsonUtil.GetValueInt( reader ) );  FriendManager.myData.cash = JsonUtil.GetValueInt( reader );}
			else if ( JsonUtil.IsPropertyName( reader, "beginner_dt" ) )     beginner_dt    = JsonUtil.GetValueLong( reader );
			else if ( JsonUtil.IsPropertyName( reader, "now" ) )             now            = JsonUtil.GetValueLong( reader );
			else if ( JsonUtil.IsPropertyName( reader, "unread_msg_cnt") )		FriendManager.myData.unread_msg = JsonUtil.GetValueInt( reader );
			
		}
		
		// A positive beginner_dt sets up the newbie package timer from now and beginner_dt, and
		// sets the pack type and the lobby trigger. The lobby button is refreshed only when the
		// main lobby scene is current.
		if(beginner_dt > 0)
		{
			//패키지 뉴비팩 생성
			TimerManager.instance.newbiePackData.Setup(now, beginner_dt);
			FriendManager.myData.newbie_pack_type = ePackageType.PT_NEWBIEPACK1;
			LobbyMain.instance.newbieEventTriger = true;

			if( LobbySceneBase.IsCurrentScene(LobbyScene.Main) == true)
			{
				LobbyMain.instance.SetNewbiePackButton();
			}
		}

		// Raised after every field is stored, so listeners see the new values.
		SingletonMono<EventManager>.Instance.dispatchEvent( new CustomEventObj( CustomEventObj.UI_UPDATE ) );

		OnClose();
	}

	void onAnimetionMoveEnd()
	{
		Obj_rewardPopup.SetActive(true);
	}
}
