/*
 * Fortune-draw event popup. Awake loads a table of fortune outcomes keyed by id from a JSON text
 * asset and adds bounce tweens to the scroll sprites. Each enable hides the previous result and
 * refreshes the ticket count. The use button sends a "fortuneevent" request; onSuccess stores the
 * new count and shows the outcome whose id the server returned, revealing the scroll by growing
 * the panel clip. onFail handles an empty ticket count or shows an error popup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class NewyearEventPopupUI : AbstractPopupUI_NonDestroy<NewyearEventPopupUI> {
	// ---- inspecterItems ----
	public UILabel fortuneCountLabel;
	/// <summary>
	/// UpdateCount enables this only while the ticket count is positive.
	/// </summary>
	public UIButton useFortuneButton;
	public CustomEffectComponent fxComponent;

	// ---- scroll ----
	[System.Serializable]
	public class FortuneResult
	{
		public UIPanel scrollPanel;
		public UIPanel resultPanel;
		public UISprite scrollTop;
		public UISprite scrolllBottom;
		public UILabel title;
		public UILabel desc;
	}
	public FortuneResult resultScroll;
	public FortuneReward rewardMonster;
	public FortuneReward rewardGold;
	public FortuneReward rewardGacha;
	public FortuneReward rewardKey;
	[System.Serializable]
	public class FortuneReward
	{
		public GameObject root;
		public UILabel descLabel;
		public UISprite sprite;
	}

	// ---------------------------------
	private Dictionary<int, FortuneData> dataTable_ = new Dictionary<int, FortuneData>();
	private enum FortuneRewardType {
		KEY = 0,
		COIN = 1,
		MOB_GACHA = 2,
		MOB = 3,
		EQUIP_GACHA = 4
	}

	// ---------------------------------
	public static void Show () {
		instance.OnShow( null, string.Empty );
	}

	protected override void Awake()
	{
		// Loading only into an empty table avoids a repeated Add, which would throw on the ids
		// already present.
		if( dataTable_.Count == 0 )
		{
			LoadData();
		}

		// animation
		var defaultScale = resultScroll.scrolllBottom.transform.localScale;
		var endScale = new Vector2( defaultScale.x, defaultScale.y );
		// The bottom sprite bounces 5 wider and 1 taller; a bottom scale of (200, 40) goes to
		// (205, 41) and back. The top sprite grows by 5 in both axes, and z is dropped by the
		// Vector2.
		var bounceScale = new Vector2( endScale.x + 5.0f, endScale.y + 1.0f );
		CommonUtil.AddTweenScale( resultScroll.scrolllBottom.gameObject, endScale, bounceScale, 0.05f, 0.0f );
		CommonUtil.AddTweenScale( resultScroll.scrolllBottom.gameObject, bounceScale, endScale, 0.1f, 0.05f );
		defaultScale = resultScroll.scrollTop.transform.localScale;
		endScale = new Vector2( defaultScale.x, defaultScale.y );
		bounceScale = new Vector2( endScale.x + 5.0f, endScale.y + 5.0f );
		CommonUtil.AddTweenScale( resultScroll.scrollTop.gameObject, endScale, bounceScale, 0.05f, 0.0f );
		CommonUtil.AddTweenScale( resultScroll.scrollTop.gameObject, bounceScale, endScale, 0.1f, 0.05f );

		base.Awake();
	}

	// ---------------------------------
	private void LoadData() {
		// load file
		TextAsset dataFile = (TextAsset)AssetBundleLoader.Load( "text/data/eventFortune.txt", typeof(TextAsset));
		// Message values in the data file are keys looked up in this dictionary, not display text.
		StringDictionary dic = new StringDictionary( "eventFortune.txt" );

		FortuneData data = null;
		int id = 0;
		JsonReader reader = new JsonReader( dataFile.text );
		// Streaming parse: an object start creates a FortuneData, the property tokens fill it, and
		// the object end adds it under the last id read.
		while( reader.Read() ) {
			if( JsonUtil.IsObjectEndToken( reader ) ) {
				dataTable_.Add( id, data );

			} else if( JsonUtil.IsObjectStartToken( reader ) ) {
				data = new FortuneData();

			} else if( JsonUtil.IsPropertyToken( reader ) ) {
				if( JsonUtil.IsPropertyName( reader, "id" ) ) {
					id = JsonUtil.GetValueInt( reader );

				} else if( JsonUtil.IsPropertyName( reader, "reward_type" ) ) {
					data.rewardType = (FortuneRewardType)JsonUtil.GetValueInt( reader );

				} else if( JsonUtil.IsPropertyName( reader, "title_id" ) ) {
					data.titleId = JsonUtil.GetValueInt( reader );

				} else if( JsonUtil.IsPropertyName( reader, "msg" ) ) {
					data.msg = dic.Get( JsonUtil.GetValue( reader ) );
				}
			}
		}
	}
	private class FortuneData {
		/// <summary>
		/// Fields not present in the data keep these defaults: KEY reward, title 1, empty message.
		/// </summary>
		public FortuneRewardType rewardType = 0;
		public int titleId = 1;
		public string msg = "";
	}

	protected override void OnEnable () {
		// Each activation starts with the result hidden and the count taken from FriendManager.
		HideResult();

		UpdateCount();
	}

	private void HideResult () {
		resultScroll.resultPanel.gameObject.SetActive( false );
		resultScroll.scrollPanel.gameObject.SetActive( false );
		// Resetting the tweens lets the bounce replay on the next reveal.
		CommonUtil.ResetTweens( resultScroll.scrollTop.gameObject );
		CommonUtil.ResetTweens( resultScroll.scrolllBottom.gameObject );
	}

	void UpdateCount () {
		// UI
		int count = FriendManager.myData.fortune_qty;
		fortuneCountLabel.text = count.ToString();
		useFortuneButton.isEnabled = (count > 0);
	}

	void OnClickUseFortune () {
		// request
		string url = "fortuneevent";

		// Results come back by method name to onSuccess or onFail on this gameObject.
		WWWUtil.instance.Get(
			url,
			gameObject,
			"onSuccess",
			"onFail",
			true,
			true
			);
	}

	private void onSuccess ( string text ) {
		int message_id = 0;
		REWARD_TYPE rewardType = REWARD_TYPE.NONE;
		int message_string_id = 0;
		int character_id = 0;

		JsonReader reader = new JsonReader( text );
		while( reader.Read() ) {
			// Each matching property name is read wherever it appears, and a repeated name keeps
			// its last value. The "qty" value becomes the reward count shown in ShowResult.
			if( JsonUtil.IsPropertyName( reader, "message" ) ) {
				message_id = JsonUtil.GetValueInt( reader );

			} else if( JsonUtil.IsPropertyName( reader, "fortune_qty" ) ) {
				FriendManager.myData.fortune_qty = JsonUtil.GetValueInt( reader );

			} else if( JsonUtil.IsPropertyName( reader, "msg_type" ) ) {
				rewardType = (REWARD_TYPE)JsonUtil.GetValueInt( reader );

			} else if( JsonUtil.IsPropertyName( reader, "qty" ) ) {
				message_string_id = JsonUtil.GetValueInt( reader );

			} else if( JsonUtil.IsPropertyName( reader, "char_id" ) ) {
				character_id = JsonUtil.GetValueInt( reader );
			}
		}

		// Runs after the server's fortune_qty is stored, so the label and button show the server's
		// count.
		CommonUtil.UpdateNewIcon();
		UpdateCount();

		ShowResult( message_id, rewardType, message_string_id, character_id );
	}

	private void ShowResult ( int message_id, REWARD_TYPE reward_type, int reward_count, int character_id ) {
		// An unknown id logs an error and shows nothing, although the count has already been
		// updated.
		if( !dataTable_.ContainsKey( message_id ) ) {
			Debug.LogError( "[ERROR] message_id(" + message_id + ") is NOT EXIST in fortuneEvent.txt" );
			return;
		}

		resultScroll.resultPanel.gameObject.SetActive( true );
		resultScroll.scrollPanel.gameObject.SetActive( true );
		
		FortuneData data = dataTable_[message_id];
		resultScroll.title.text = Localization.Localize( "NEWYEAREVENT" + data.titleId );
		resultScroll.desc.text = data.msg;
		rewardMonster.root.SetActive( data.rewardType == FortuneRewardType.MOB );
		rewardGold.root.SetActive( data.rewardType == FortuneRewardType.COIN );
		// Exactly one reward root is active for a known type; both gacha types share rewardGacha.
		rewardGacha.root.SetActive( data.rewardType == FortuneRewardType.EQUIP_GACHA || data.rewardType == FortuneRewardType.MOB_GACHA );
		rewardKey.root.SetActive( data.rewardType == FortuneRewardType.KEY );

		switch( data.rewardType ) {
		case FortuneRewardType.KEY:
			rewardKey.descLabel.text = reward_count.ToString();
			break;

		case FortuneRewardType.COIN:
			rewardGold.descLabel.text = reward_count.ToString();
			break;

		case FortuneRewardType.MOB_GACHA:
		case FortuneRewardType.EQUIP_GACHA:
			// Gacha rewards take their sprite and name from the server's reward type; a value of 5
			// reads "REWARDNAME5".
			CommonUtil.SetSprite( rewardGacha.sprite, CommonUtil.GetRewardSpriteName(reward_type), 1.0f, true );
			rewardGacha.descLabel.text = Localization.Localize( "REWARDNAME" + (int)reward_type );
			break;

		case FortuneRewardType.MOB:
			rewardMonster.sprite.spriteName = character_id.ToString();
			rewardMonster.descLabel.text = CharacterDataManager.GetCharacterName( character_id );
			break;
		}

		StartCoroutine( OpenScroll() );
	}
	private IEnumerator OpenScroll() {
		// The clip starts 48 high, centered at y 78. Each step moves the center down 3 and adds 6
		// to the height, keeping the top edge at 102 while the bottom drops 6. The bottom sprite
		// follows it by moving down 6 per step.
		resultScroll.resultPanel.clipRange = new Vector4( -102.0f, 78.0f, 250.0f, 48.0f );
		resultScroll.scrolllBottom.transform.localPosition = new Vector3( -102.0f, 76.0f, 0.0f );
		// 카메라 press 방지
		rootCamera_.EnableCollision( false );

		AudioManager.PlaySFX( "item_lottery", 0.0f );
		CommonUtil.ResetTweens( resultScroll.scrollTop.gameObject, true );
		CommonUtil.ResetTweens( resultScroll.scrolllBottom.gameObject, true );
		fxComponent.Play();

		var clipRange = resultScroll.resultPanel.clipRange;
		// The condition checks the height read before the latest update, so it lags one step. The
		// loop runs 28 times and stops at a height of 216.
		while( clipRange.w < 210.0f ) {
			clipRange = resultScroll.resultPanel.clipRange;
			resultScroll.resultPanel.clipRange = new Vector4( -102.0f, clipRange.y - 3.0f, 250.0f, clipRange.w + 6.0f );
			CommonUtil.SetLocalPositionY( resultScroll.scrolllBottom.gameObject, resultScroll.scrolllBottom.transform.localPosition.y - 6.0f );

			yield return new WaitForSeconds(0.01f);
		}
		// Input returns only once the reveal has finished.
		rootCamera_.EnableCollision( true );
	}

	private void onFail ( string error ) {
		// The local count is zeroed, and dismissing the OK popup calls UpdateCount, which disables
		// the use button.
		if( error == "not-enough-fortune_qty" ) {
			FriendManager.myData.fortune_qty = 0;
			PopupUI.instance.ShowOk( Localization.Localize( "NEWYEAREVENT7" ), this.gameObject, "UpdateCount" ); // 운세권이 없습니다
			return;
		}

		int code = Error.StringToCode( error );
		// The key uses the absolute code, and the text is formatted with the signed code; a code
		// of -3 reads "ERROR_COMMENT3". Dismissing the popup sends "LoadTitle" to this object.
		PopupUI.instance.ShowOk( string.Format( Localization.Localize( string.Format( "ERROR_COMMENT{0}", Mathf.Abs( code ) ) ), code ), this.gameObject, "LoadTitle" );
	}
}
