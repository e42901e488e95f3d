/*
 * Popup shown when a new theme unlocks. On enable it replays a scale-in tween, builds the banner
 * and reward list for _openedTheme and blocks input on every UI camera that had it. OnEnd restores
 * that input and reveals the OK button. Closing hides the popup, may ask for a review, moves the
 * world's clouds to the theme and opens the max-level popup.
 */
using System.Collections.Generic;
using UnityEngine;

public class DungeonUnlockPanel : MonoBehaviour {
	
	/// <summary>
	/// Set by DungeonSlotList before activation, since OnEnable reads it.
	/// </summary>
	public StageTheme _openedTheme = StageTheme.Nature;
	
	public UISprite[] _clearSprite;
	public GameObject[] _clearGaugeObject;
	public UITexture[] _clearTexture;
	public UILabel[] _clearMessageCount;
	public UILabel _clearMessageMain;
	
	public UISprite _themeIcon;
	public GameObject _ThemeInfoObj;
	
	public GameObject okButton;

	void OnEnable()
	{		
		tween(_ThemeInfoObj);
		SetBannerForm();
		okButton.SetActive(false);
		EnableCollision(false);
	}
	void tween(GameObject gameObj, int x = 1600, int y = 0)
	{
		// Starts at 30% scale and restarts the attached TweenScale.
		_ThemeInfoObj.transform.localScale = new Vector3(0.3f,0.3f,1f);
		var tweenScale = _ThemeInfoObj.GetComponent<TweenScale>();
		tweenScale.enabled = true;
		tweenScale.Reset();
	}
	
	private void SetBannerForm()
	{
		int RewardMessage = (int)_openedTheme;
		
		// Themes are one-based while message keys and reward lists are zero-based: theme 3 uses
		// UNLOCK2 and reward list 2.
		string str_message = "UNLOCK" + (RewardMessage - 1).ToString();
		
		_clearMessageMain.text = Localization.Localize(str_message);
		
		List< ThemeClearReward > listRewards = DungeonGrowUpWorldMain.instance.GetThemeClearReward ((int)_openedTheme - 1);;
	
		string strTemp = string.Empty;
		
		if( listRewards != null )
		{
			int index = 0;
			foreach( ThemeClearReward item in listRewards )
			{					
				// Rewards beyond the shortest slot array are skipped, and since index no longer
				// advances, all later ones are too. With two slots and three rewards, only two are
				// shown.
				if( _clearTexture.Length <= index || _clearMessageCount.Length <= index || _clearSprite.Length <= index || _clearGaugeObject.Length <= index )
					continue;
				// 문구 설정
				if( index > 0 ) strTemp += "\n";
				// 기존 이미지 제거
				_clearTexture[index].gameObject.SetActive( false );
				_clearSprite[index].gameObject.SetActive( false );
				_clearGaugeObject[index].gameObject.SetActive( false );				
				
				// The message key is CLEAR_REWARD followed by the reward type's number.
				str_message = "CLEAR_REWARD" ;
				str_message += ((int)item.eType).ToString() ;				
				
				// Character rewards use a sprite and a gauge keyed by the character type parsed
				// from icon; their line gives grade and name.
				if( item.eType == REWARD_TYPE.CHARACTER )
				{
					_clearSprite[index].gameObject.SetActive( true );
					_clearGaugeObject[index].gameObject.SetActive( true );
					int ctype = System.Convert.ToInt32(item.icon);		
					
					CommonUtil.SetCharacterIcon(_clearSprite[index], ctype);
					_clearGaugeObject[index++].GetComponentInChildren<UIImageGauge>().SetCharacter(ctype);			
					
					strTemp += string.Format(Localization.Localize( str_message ), CharacterDataManager.GetCharacterGrade(ctype), CharacterDataManager.GetCharacterName(ctype));
				}
				else
				{
					_clearTexture[index].gameObject.SetActive( true );
					
					Texture tex = null ;
					Texture tex_nonAlpha = null ;
					
					// Other rewards load a color texture and a separate alpha texture from the
					// asset bundle, then scale them by reward type.
					tex = AssetBundleLoader.Load( "downloadUI/shopItem/" + item.icon + ".png" , typeof(Texture) ) as Texture;
					tex_nonAlpha = AssetBundleLoader.Load( "downloadUI/shopItem/" + item.icon + "_alpha.png" , typeof(Texture) ) as Texture;
					CommonUtil.SetExtendTexture( _clearTexture[index] , tex , tex_nonAlpha );
					
					_clearTexture[index].alpha = 1f ;
					if( item.eType == REWARD_TYPE.STAMINA )
						_clearTexture[index++].transform.localScale = new Vector3(480,480);	
					else if ( item.eType == REWARD_TYPE.CASH)
						_clearTexture[index++].transform.localScale = new Vector3(512,512);	
					else	
						_clearTexture[index++].transform.localScale = new Vector3(400,400);					
					
					strTemp += string.Format(Localization.Localize( str_message ), item.count);
				}
				
			}
			
			// All reward lines go into the first count label, separated by newlines.
			_clearMessageCount[0].text = strTemp;
		}
		
		_themeIcon.spriteName = CommonUtil.GetThemeSpriteName((int)_openedTheme);
	}
	/// <summary>
	/// UI cameras whose collision this popup turned off, so only those are turned back on.
	/// </summary>
	List<UICamera> cameraList_ = new List<UICamera>();	
	
	void EnableCollision(bool enable)
	{
		if(!enable) {
			cameraList_.Clear();
			// Only cameras that had collision on are recorded, so cameras that were already off
			// stay off when input returns.
			UICamera[] camArray = FindObjectsOfType(typeof(UICamera)) as UICamera[];
			foreach(UICamera cam in camArray) {
				if(cam.IsCollisionEnabled()) {
					cam.EnableCollision(false);
					cameraList_.Add(cam);
				}
			}
		} else {
			foreach(UICamera cam in cameraList_) {
				if(cam != null) {
					cam.EnableCollision(true);					
				}
			}			
		}
	}
	
	void OnEnd()
	{
		EnableCollision(true);
		okButton.SetActive(true);
	}
	void OnCloseRewardPopup()
	{
		this.gameObject.SetActive(false);
		
		// The review prompt is shown only for themes after the second.
		if((int)_openedTheme > 2) {
			Plugins.FenretoS.ShowReviewView();
		}
		DungeonGrowUpWorldMain.instance.SetCloudPosition((int)_openedTheme);
		
		// CheckAfterClearTutorial decides which flags the max-level popup opens with.
		if(DungeonGrowUpWorldMain.instance.CheckAfterClearTutorial()) {
			MaxLevelPopupUI.instance.Show(false, true);
		} else {
			MaxLevelPopupUI.instance.Show(true, false);
		}
	}	
	bool IsOpenDungeon()
	{
		// True for Darkness, or for Hero once the boss is open.
		if( _openedTheme == StageTheme.Darkness 
			|| (_openedTheme == StageTheme.Hero && UnlockManager.isOpenBoss() == true ) )
		{
			return true;
		}
				
		return false;
	}
}
