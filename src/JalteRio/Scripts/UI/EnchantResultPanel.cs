/*
 * Plays the result sequence after a character enhance, a character evolve or compose, or an
 * equipment enhance, and applies the server's JSON result to local character and inventory data.
 * Callers first store the response with SetData or SetEquipmentData, and for evolve set the status
 * with SetEvolveStatus. Enabling the object then runs OnEnable, which resets the visuals, loads
 * the model or slot, and starts one coroutine picked by EnchantMain.mode. Each coroutine waits
 * through timed effect stages, parses the result under the white flash and then fills the info
 * panels and buttons. The result JSON, evolve status and retry count are static, so every instance
 * shares them across activations.
 */
using System.Collections;
using UnityEngine;
using LitJson;

public class EnchantResultPanel : MonoBehaviour 
{
	public CustomEffectComponent buildUpEndEnhance;
	public CustomEffectComponent buildUpEndEvolve;
	
	public EnhancePointProgress enhancePointProgress;
	
	public LobbyCharacterView characterView;
	
	public EnchantWihte whitePanel;
	
	public GameObject _enchantBG;
	public EnchantResultEffects _reusltEffects;
	public GameObject spriteBg;
	public GameObject enhanceEffectBg;
	public GameObject evolveEffectBg;
	public GameObject resultObj;
	public UILabel resultLabel;
	
	public LevelResultTextObject titleText;
	public LevelResultTextObject titleFailText;
	
	public UIButton uiButtonConfirm;
	public UIButton uiButtonConfirmLong;
	public UIButton uiButtonRetry;
	
	private CharacterData mCharacterData;
	private InventoryData mEquipmentData;
	
	public GameObject enhanseInfo;
	public UILabel uiLabelName;
	public UILabel uiLabelLevel;
	
	public GameObject enhanceEffect;
	public GameObject greateEnhanceEffect;
	public GameObject evolveEffect;
	public GameObject composeEffect;
	public GameObject evolveInfo;
	
	public UIImageGauge uiImageGuageStarGrade;
	public UILabel uiLableEvolveType;
	public UILabel uiLableEvolveHP;
	public UILabel uiLabelEvolvePower;
	public UILabel uiLableEvolveDefence;
	public UILabel uiLableEvolveLevel;
	public UILabel uiLableEvolveName;
	
	public MyCharacterSkillIcons skillIcons;
	
	public GameObject equipmentEnhanceInfo;
	public EquipmentItemSlotBase equipmentSlot;
	public EnhancePointProgress equipmentEnhancePointProgress;
	public UILabel equipmentEnhanceName;

	/// <summary>
	/// Written by SetData and SetEquipmentData and read by the Update...Result methods;
	/// OnComposeRetrySuccess overwrites it with the recompose response before replaying.
	/// </summary>
	private static string mResultJsonData;
	/// <summary>
	/// Seconds used for the opening pause and for the charging stage in each coroutine; with 2.0,
	/// an enhance reaches its result parse after 2.0 + 2.0 + 0.6 + 0.2 = 4.8 s.
	/// </summary>
	private float mWaitTime = 2.0f;
	/// <summary>
	/// EVOLVE and COMPOSE pick the effect objects, the log call and the close path; END is the
	/// starting value.
	/// </summary>
	public enum eEVOLVE_STATUS
	{
		EVOLVESTATUS_EVOLVE,
		EVOLVESTATUS_COMPOSE,
		EVOLVESTATUS_END,
	}
	/// <summary>
	/// Static, so it keeps its value between activations; OnEnable's Shop check reads whatever the
	/// last SetEvolveStatus call stored.
	/// </summary>
	private static eEVOLVE_STATUS _evolve_status = eEVOLVE_STATUS.EVOLVESTATUS_END;

	/// <summary>
	/// Set from the negated detail.success field; the tutorial enhance path leaves it unchanged.
	/// </summary>
	private bool isEnhanceFail = false;
	/// <summary>
	/// New enhance level from the server (1 in the tutorial); OnEnhanceComplte writes it into
	/// enchant_lv. If the local character or item isn't found, it keeps its earlier value.
	/// </summary>
	private int mEnhanceLevelUp;
	/// <summary>
	/// Starts at 1, rises by one per successful recompose and drops back to 1 after compose is
	/// confirmed; IsComposeRetry is true from 2 upward.
	/// </summary>
	private static int retryCount = 1;
	
	/// <summary>
	/// Clears the result visuals, restores spriteBg, then sends "Run" with an empty string to the
	/// components on this GameObject.
	/// </summary>
	private void HidePanel()
	{
		_reusltEffects.HideAll();
		_enchantBG.SetActive(false);
		spriteBg.SetActive(true);
		SendMessage("Run", string.Empty);
	}
	
	private void ClosePanel()
	{
		// In compose mode the panel stays up here; it is hidden in OnComposeOKSuccess once the
		// server confirms.
		if(EnchantMain.mode == EnchantMain.ENCHANT_MODE.EVOLVE && _evolve_status == eEVOLVE_STATUS.EVOLVESTATUS_COMPOSE)
		{
		}
		else
		{
			HidePanel();
		}
		
		if(EnchantMain.mode == EnchantMain.ENCHANT_MODE.ENHANCE)
		{
			// During the growth tutorial the player goes straight back, with no event or popup.
			if(FriendManager.IsTutorialPlaying(TUTORIAL_STEP.GROWTH))
			{
				LobbySceneBase.instance.SwitchToPrevScene();
				return;
			}
			
			// At the enhance cap for this character type, it returns to the previous scene and
			// dispatches UI_CLICK_CHARACTER with the character and the scene now current.
			if (mCharacterData != null && mCharacterData.enchant_lv >= CharacterDataManager.GetMaxEnhance(mCharacterData.character))
			{
				LobbySceneBase.instance.SwitchToPrevScene();

				CustomEventObj evt = new CustomEventObj(CustomEventObj.UI_CLICK_CHARACTER);
				evt.arguments.Add("data" , mCharacterData);
				evt.arguments.Add("scene" , LobbySceneBase.GetCurrentScene());
				SingletonMono<EventManager>.Instance.dispatchEvent(evt);
			}
			// Runs on every non-tutorial enhance close, whether or not the cap was reached.
			MaxLevelPopupUI.instance.Show(false, false);
		}
		else if(EnchantMain.mode == EnchantMain.ENCHANT_MODE.EVOLVE)
		{
			if(FriendManager.IsTutorialPlaying(TUTORIAL_STEP.GROWTH))
			{
				LobbySceneBase.instance.SwitchToPrevScene();
				return;
			}
			
			// A compose needs a server confirm before leaving; an evolve moves on at once.
			if(_evolve_status == eEVOLVE_STATUS.EVOLVESTATUS_COMPOSE)
			{
				sendComposeOK();
			}
			else
			{
				MoveToManage();
			}
		}
		else if(EnchantMain.mode == EnchantMain.ENCHANT_MODE.ULTIMATE_ENCHANT )
		{
			// Ultimate enchant leaves only at MAX_ULTIMATE_ENCHANT_LEVEL; below it the player
			// stays on the enchant screen.
			if (mCharacterData != null && mCharacterData.enchant_lv >= CharacterDataManager.MAX_ULTIMATE_ENCHANT_LEVEL)
			{
				LobbySceneBase.instance.SwitchToPrevScene();
			}			
		}
		else if(EnchantMain.mode == EnchantMain.ENCHANT_MODE.EQUIPMENT)
		{
			// Equipment leaves only once enchant_lv reaches that item id's maximum.
			if (mEquipmentData != null && mEquipmentData.enchant_lv >= EquipDataManager.GetMaxEnhanceLevel(mEquipmentData.data.id))
			{
				LobbySceneBase.instance.SwitchToPrevScene();
			}
		}
	}
	
	/// <summary>
	/// Must run before the panel is enabled, because OnEnable and the coroutines read the captured
	/// character and JSON; OnComposeRetrySuccess also calls it with the retry response.
	/// </summary>
	public void SetData(string serverJsonData)
	{
		mCharacterData = EnchantMain.TargetCharacterData;
		
		mResultJsonData = serverJsonData;
	}

	/// <summary>
	/// Equipment counterpart of SetData; StartEquipmentEnhanceEffect and OnEnhanceComplte read
	/// mEquipmentData.
	/// </summary>
	public void SetEquipmentData(string serverJsonData)
	{
		mEquipmentData = EnchantMain.TargetEquipmentData;
		mResultJsonData = serverJsonData;
	}
	
	/// <summary>
	/// Only the target is captured; the tutorial result methods never read mResultJsonData.
	/// </summary>
	public void SetTutorialData()
	{
		mCharacterData = EnchantMain.TargetCharacterData;
	}
	
	/// <summary>
	/// Sends a GET of "confirmcomposecharacter?csn=&lt;csn&gt;". The success handler is passed by
	/// method name, so renaming OnComposeOKSuccess breaks the link.
	/// </summary>
	private void sendComposeOK()
	{
		var builder = new System.Text.StringBuilder();
		builder.Append("confirmcomposecharacter?");
		builder.Append("csn=");		builder.Append(mCharacterData.csn);
	
		WWWUtil.instance.Get(builder.ToString(), gameObject, "OnComposeOKSuccess", "LoadTitle", true);
	}
	
	/// <summary>
	/// Walks the response token by token, passing the reader to the mission and max-level managers
	/// at their property names and reporting evolve_compose_cnt as a leaderboard score. It then
	/// resets the retry count so the next compose starts fresh, and only now hides the panel and
	/// leaves.
	/// </summary>
	private void OnComposeOKSuccess(string text)
	{
		JsonReader reader = new JsonReader(text);
		while (reader.Read())
		{
			if (JsonUtil.IsPropertyName(reader, "mission_list"))
				MissionManager.UpdateMissionList(reader, true, true, false); // 미션 리스트 업데이트
			else if (JsonUtil.IsPropertyName(reader, "maxlv_list")) // 진화수 최대레벨 업데이트
				CharacterDataManager.UpdateMaxLvList(reader);
			else if (JsonUtil.IsPropertyName(reader, "evolve_compose_cnt"))
				Plugins.GameCenter.ReportScore(PluginsGameCenter.eLeaderBoardID.TotalNumberofEvolves, JsonUtil.GetValueInt(reader));
		}
		retryCount = 1;
		
		HidePanel();
		MoveToManage();
	}	

	
	/// <summary>
	/// Returns to the previous scene and dispatches UI_CLICK_CHARACTER. For grade 5 or higher it
	/// first sends a chat: a grade 5 compose sends "COM" with the character id. With no character,
	/// only the popup is shown.
	/// </summary>
	private void MoveToManage()
	{
		if (mCharacterData != null)
		{
			string type = _evolve_status != eEVOLVE_STATUS.EVOLVESTATUS_COMPOSE ? "EVO" : "COM";
			if(mCharacterData.grade >= 5)
				ChatUI.SendChat(type, mCharacterData.character.ToString());

			LobbySceneBase.instance.SwitchToPrevScene();

			CustomEventObj evt = new CustomEventObj(CustomEventObj.UI_CLICK_CHARACTER);
			evt.arguments.Add("data" , mCharacterData);
			evt.arguments.Add("scene" , LobbySceneBase.GetCurrentScene());
			SingletonMono<EventManager>.Instance.dispatchEvent(evt);
		}
		MaxLevelPopupUI.instance.Show(false, false);
	}

	/// <summary>
	/// Unity calls this on every activation, and OnComposeRetrySuccess calls it directly to replay
	/// the compose.
	/// </summary>
	void OnEnable()
	{
		// Coming back from the Shop during a compose leaves the current result screen as it is,
		// with no reset or new coroutine.
		if(LobbySceneBase.IsPrevScene(LobbyScene.Shop) && _evolve_status == eEVOLVE_STATUS.EVOLVESTATUS_COMPOSE)
		{
			return;
		}
		ResetScene();

		resultObj.SetActive(false);
		titleText.gameObject.SetActive(false);
		titleFailText.gameObject.SetActive(false);
		uiButtonConfirm.gameObject.SetActive(false);
		uiButtonConfirmLong.gameObject.SetActive(false);
		uiButtonRetry.gameObject.SetActive(false);
		enhanseInfo.gameObject.SetActive(false);
		equipmentEnhanceInfo.gameObject.SetActive(false);
		
		equipmentSlot.gameObject.SetActive(false);
		characterView.gameObject.SetActive(false);
		
		if(EnchantMain.mode == EnchantMain.ENCHANT_MODE.EQUIPMENT)
		{
			equipmentSlot.SetData(mEquipmentData);
		}
		else if(EnchantMain.mode == EnchantMain.ENCHANT_MODE.EVOLVE && _evolve_status == eEVOLVE_STATUS.EVOLVESTATUS_COMPOSE && !IsComposeRetry())
		{
			characterView.gameObject.SetActive(true);
			characterView.LoadCharacter(1, mCharacterData.character);
			characterView.LoadCharacter(2, EnchantMain.instance.evolveInfo.SacrificeCharacterDataList[0].character);
			CharacterViewData data = characterView.dataList[0];
			TweenPosition.Begin(data.characterObj_, 0f, new Vector3(-1.8f, data.localPosition.y, data.localPosition.z));
		}
		else
		{
			characterView.gameObject.SetActive(true);
			characterView.LoadCharacter(1, mCharacterData.character);
		}
		
		// Evolve and ultimate enchant both fall through to StartEvolveEffect.
		if(EnchantMain.mode == EnchantMain.ENCHANT_MODE.ENHANCE)
		{
			StartCoroutine("StartEnhanceEffect");
		}
		else if(EnchantMain.mode == EnchantMain.ENCHANT_MODE.EQUIPMENT)
		{
			StartCoroutine("StartEquipmentEnhanceEffect");
		}
		else
		{
			StartCoroutine("StartEvolveEffect");
		}
	}
	
	/// <summary>
	/// Stops the end effects, recentres both cameras, and parks the three info panels hidden at x =
	/// -510 so the coroutines can tween them in to 0. On a compose retry the enchant background
	/// stays on.
	/// </summary>
	void ResetScene()
	{
		buildUpEndEnhance.Stop();
		buildUpEndEvolve.Stop();
		_reusltEffects.HideAll();
		_reusltEffects.camera.transform.localPosition = Vector3.zero;
		
		characterView.mainCamera.transform.localPosition = Vector3.zero;
		if(!IsComposeRetry())
		{
			_enchantBG.SetActive(false);
		}

		evolveInfo.transform.localPosition = new Vector3(-510, 0, 0);
		evolveInfo.gameObject.SetActive(false);
		enhanseInfo.transform.localPosition = new Vector3(-510, 0, 0);
		enhanseInfo.gameObject.SetActive(false);
		equipmentEnhanceInfo.transform.localPosition = new Vector3(-510, 0, 0);
		equipmentEnhanceInfo.gameObject.SetActive(false);
		resultObj.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Removes each material character by mcsn, reads the new enhance level and the fail flag,
	/// plays the success or fail animation, reports enhance_cnt, updates missions and max levels,
	/// dispatches UI_ENCHANT_RESULT and zeroes the pending added points.
	/// </summary>
	private void UpdateEnhanceResult()
	{
		EnhanceSeverData data = new EnhanceSeverData(new JSONObject(mResultJsonData));
		
		// Each mcsn entry is parsed with Convert.ToInt32, so an entry that isn't numeric throws
		// FormatException.
		for(int i = 0 ; i < data.mcsn.Length ; ++i)
		{
			int mcsn = System.Convert.ToInt32(data.mcsn[i]);
			FriendManager.RemoveMyCharacter(mcsn);
		}
		
		EnhanceSeverCharacterData sCharacter = new EnhanceSeverCharacterData(data.character);
		CharacterData character = FriendManager.GetMyCharacterData (System.Convert.ToInt64(data.csn));
		if(character != null)
		{
			mEnhanceLevelUp = sCharacter.enhanceLv;
		}
		
		isEnhanceFail = data.enhancefail;
		
		characterView.LoadCharacter(1, character.character, true);
		if(!isEnhanceFail)
		{
			characterView.PlayAnimation(1, "succ", "wait");
		}
		else
		{
			characterView.PlayAnimation(1, "fail");
		}

		Plugins.GameCenter.ReportScore(PluginsGameCenter.eLeaderBoardID.TotalNumberofCretureUpgrades, data.enhance_cnt);
		
		// Reads the same text again token by token; mission_list and maxlv_list are handed over
		// while the reader sits on those names.
		JsonReader reader = new JsonReader(mResultJsonData);
		while (reader.Read())
		{
			if (JsonUtil.IsPropertyName(reader, "mission_list"))
				MissionManager.UpdateMissionList(reader, true, true, false); // 미션 리스트 업데이트
			if (JsonUtil.IsPropertyName(reader, "maxlv_list")) // 진화수 최대레벨 업데이트
				CharacterDataManager.UpdateMaxLvList(reader);
		}
		
		SingletonMono<EventManager>.Instance.dispatchEvent(new CustomEventObj(CustomEventObj.UI_ENCHANT_RESULT));
		EnchantMain.instance.enhanceInfo.TotalAddPoint = 0;
	}
	
	/// <summary>
	/// No server data is read; isEnhanceFail is left alone, so the success path follows.
	/// </summary>
	private void UpdateEnhanceResultTutorial()
	{
		mEnhanceLevelUp = 1;//강화 레벨 1 고정
	
		characterView.PlayAnimation(1, "succ", "wait");
		EnchantMain.instance.enhanceInfo.TotalAddPoint = 0;
	}
	
	/// <summary>
	/// Replaces mCharacterData with a new object holding only the evolved id, so the info UI shows
	/// the evolved form and every other field keeps its default.
	/// </summary>
	private void UpdateEvolveResultTutorial()
	{
		mCharacterData = new CharacterData();
		mCharacterData.character = EnchantMain.TargetCharacterData.evolveID;
		characterView.LoadCharacter(1, mCharacterData.character, true);
		characterView.PlayAnimation(1, "succ", "wait");
	}
	
	/// <summary>
	/// Removes the single material, updates the local character from the server's character block,
	/// marks history, updates missions and max levels, and logs the evolve or compose.
	/// </summary>
	private void UpdateEvolveResult()
	{
		EnhanceSeverData data = new EnhanceSeverData(new JSONObject(mResultJsonData));
		
		int mcsn = System.Convert.ToInt32(data.mcsn_evolve);
		// A value of 0 means there is no material to remove.
		if(mcsn != 0)
		{
			FriendManager.RemoveMyCharacter(mcsn);
		}

		EnhanceSeverCharacterData sCharacter = new EnhanceSeverCharacterData(data.character);
		CharacterData character = null;
		// A retry looks the character up by the returned csn and changes only its type and csn. A
		// first evolve or compose looks it up by detail.csn, copies level, exp and enchant level,
		// and flags it new.
		if(IsComposeRetry())
		{
			character = FriendManager.GetMyCharacterData(System.Convert.ToInt64(sCharacter.csn));
			if(character != null)
			{
				character.character = sCharacter.ctype;
				character.csn = sCharacter.csn;
			}
		}
		else
		{
			character = FriendManager.GetMyCharacterData (System.Convert.ToInt64(data.csn));
			if(character != null)
			{
				character.character = sCharacter.ctype;
				character.csn = sCharacter.csn;
				character.enchant_lv = sCharacter.enhanceLv;
				character.level = sCharacter.level;
				character.exp = sCharacter.exp;
				character.isNew = true;
			}
		}
		characterView.LoadCharacter(1, character.character, true);
		characterView.PlayAnimation(1, "succ", "wait");
		
		// Only evolves report here; compose counts are reported in OnComposeOKSuccess.
		if(_evolve_status == eEVOLVE_STATUS.EVOLVESTATUS_EVOLVE)
		{
			Plugins.GameCenter.ReportScore(PluginsGameCenter.eLeaderBoardID.TotalNumberofEvolves, data.evolve_cnt);
		}
		
		CharacterDataManager.SetHistory(character.character, true);
		if(sCharacter.new_char_hist)
		{
			CharacterDataManager.SetHistoryNew(character.character, true);
		}
		
		JsonReader reader = new JsonReader(mResultJsonData);
		while (reader.Read())
		{
			if (JsonUtil.IsPropertyName(reader, "mission_list"))
				MissionManager.UpdateMissionList(reader, true, true, false); // 미션 리스트 업데이트
			if (JsonUtil.IsPropertyName(reader, "maxlv_list")) // 진화수 최대레벨 업데이트
				CharacterDataManager.UpdateMaxLvList(reader);
		}

		if(_evolve_status == eEVOLVE_STATUS.EVOLVESTATUS_EVOLVE)
		{
			NMLog.EvolveChar(character.character, character.csn);
		}
		else
		{
			NMLog.ComposeChar(character.character, character.csn, IsComposeRetry());
		}
	}
	
	/// <summary>
	/// On a first run the timeline is 2.0 pause, 2.0 effect, 0.6, white flash, 0.2, result, 1.2,
	/// panel in, 1.0, star tween, 1.0, title and buttons. A compose retry skips the first pause, so
	/// the result arrives at 2.8 s instead of 4.8 s.
	/// </summary>
	IEnumerator StartEvolveEffect()
	{
		_enchantBG.SetActive(true);
		if(!IsComposeRetry())
		{
			yield return new WaitForSeconds(mWaitTime);
		}
		// A compose hides the models while its effect plays; they reappear under the white flash.
		if(_evolve_status == eEVOLVE_STATUS.EVOLVESTATUS_COMPOSE)
		{
			characterView.gameObject.SetActive(false);
		}
		spriteBg.SetActive(true);
		evolveEffectBg.SetActive(true);
		if(_evolve_status == eEVOLVE_STATUS.EVOLVESTATUS_COMPOSE)
		{
			composeEffect.SetActive(true);
		}
		else
		{
			evolveEffect.SetActive(true);
		}
		
		AudioManager.PlaySFX("compose_loding", 0);
		yield return new WaitForSeconds(mWaitTime);
		if(_evolve_status == eEVOLVE_STATUS.EVOLVESTATUS_COMPOSE)
		{
			composeEffect.SetActive(false);
		}
		else
		{
			evolveEffect.SetActive(false);
		}
		
		evolveEffectBg.SetActive(false);
		buildUpEndEvolve.Play();
		
		yield return new WaitForSeconds(0.6f);
		whitePanel.Show(0.5f);
		yield return new WaitForSeconds(0.2f);
		// Under the flash, the first model is moved back to x = 0 and the sacrifice in slot 2 is
		// unloaded before the view is shown again.
		if(_evolve_status == eEVOLVE_STATUS.EVOLVESTATUS_COMPOSE)
		{
			CharacterViewData _data = characterView.dataList[0];
			TweenPosition.Begin(_data.characterObj_, 0f, new Vector3(0, _data.localPosition.y, _data.localPosition.z));
			if(null != characterView.dataList[1])
			{
				characterView.Unload(1);
			}
			characterView.gameObject.SetActive(true);
		}
		
		if(FriendManager.IsTutorialPlaying(TUTORIAL_STEP.GROWTH))
		{
			UpdateEvolveResultTutorial();
		}
		else
		{
			UpdateEvolveResult();
		}
		
		// Grade 
		_reusltEffects.Show(mCharacterData.grade);
		AudioManager.PlaySFX("intension_succeed", 0);
		yield return new WaitForSeconds(1.2f);
		whitePanel.Hide();
		
		evolveInfo.gameObject.SetActive(true);
		TweenPosition.Begin(evolveInfo, 0.4f, new Vector3(0, 0, 0));
		
		UpdateEvolveInfoUI();
		
		yield return new WaitForSeconds(1.0f);
		
		// GetComponentsInChildren includes the gauge's own Transform at index 0, so the grade
		// indexes its descendants in hierarchy order. The chosen star tweens from the 80 x 80 set
		// in UpdateEvolveInfoUI to 40 x 42 over 0.4 s.
		Transform pocus = uiImageGuageStarGrade.GetComponentsInChildren<Transform>()[mCharacterData.grade];
		TweenScale.Begin(pocus.gameObject, 0.4f, new Vector3(40, 42, 0));
		
		yield return new WaitForSeconds(1.0f);

		titleText.gameObject.SetActive(true);
		titleText.SetText(Localization.LocalizeStaticCDN("ENCHANT40"));
		
		// A compose shows the long confirm and a retry button whose label formats the grade's
		// compose cost into the ENHANCE5 text.
		if(_evolve_status == eEVOLVE_STATUS.EVOLVESTATUS_COMPOSE)
		{
			uiButtonConfirmLong.gameObject.SetActive(true);
			uiButtonRetry.gameObject.SetActive(true);


			string str = string.Empty;
			UILabel label = uiButtonRetry.GetComponentInChildren<UILabel>();
			str = CommonUtil.GetNumFromLanguage(CharacterDataManager.EnhanceDatas.GetComposeCostFromGrade(mCharacterData.grade));
			label.text = string.Format(Localization.Localize("ENHANCE5"), str);
		}
		else
		{
			uiButtonConfirm.gameObject.SetActive(true);
		}
		
		// Cleared once the sequence ends.
		EnchantMain.instance.evolveInfo.SacrificeCharacterDataList.Clear();
		
		// Tutorial step 708 is shown here; OnStepEnd closes the panel on step 709.
		if(FriendManager.IsTutorialPlaying(TUTORIAL_STEP.GROWTH))
		{
			TutorialUI.Show(708, gameObject);
		}
	}

	/// <summary>
	/// Same timing as an evolve: 2.0 pause, 2.0 effect, 0.6, flash, 0.2, result, 1.2, then the info
	/// panel and completion.
	/// </summary>
	IEnumerator StartEnhanceEffect()
	{
		_enchantBG.SetActive(true);
		yield return new WaitForSeconds(mWaitTime);
		spriteBg.SetActive(true);
		enhanceEffectBg.SetActive(true);
		enhanceEffect.SetActive(true);
		AudioManager.PlaySFX("intension_loding", 0);
		
		yield return new WaitForSeconds(mWaitTime);
		enhanceEffect.SetActive(false);
		enhanceEffectBg.SetActive(false);
		buildUpEndEnhance.Play();
		
		yield return new WaitForSeconds(0.6f);
		whitePanel.Show(0.5f);
		yield return new WaitForSeconds(0.2f);

		if(FriendManager.IsTutorialPlaying(TUTORIAL_STEP.GROWTH))
		{
			UpdateEnhanceResultTutorial();
		}
		else
		{
			UpdateEnhanceResult();
		}
		
		// On failure there is no grade effect and the info panel stays hidden, though the same
		// sound still plays.
		if(!isEnhanceFail)
		{
			_reusltEffects.Show(mCharacterData.grade);
		}
		
		AudioManager.PlaySFX("intension_succeed", 0);
		yield return new WaitForSeconds(1.2f);
		whitePanel.Hide();
	
		if(!isEnhanceFail)
		{
			enhanseInfo.gameObject.SetActive(true);
			TweenPosition.Begin(enhanseInfo, 0.4f, new Vector3(0, 0, 0));
		}
		UpdateEnhanceInfoUI();
		
		OnEnhanceComplte();
	}
	
	/// <summary>
	/// Shared ending for character and equipment enhance. It picks the fail or success title and
	/// text, adds 100 to the right progress bar on success, writes mEnhanceLevelUp into enchant_lv,
	/// shows confirm, and raises tutorial step 606; OnStepEnd closes on 607.
	/// </summary>
	private void OnEnhanceComplte()
	{
		resultObj.SetActive(true);

		if(isEnhanceFail)
		{
			titleFailText.gameObject.SetActive(true);
			titleFailText.SetText(Localization.LocalizeStaticCDN("ENCHANT42"));
			titleText.gameObject.SetActive(false);
			resultLabel.text = Localization.LocalizeStaticCDN("ENCHANT43");
		}
		else
		{
			titleText.gameObject.SetActive(true);
			titleText.SetText(Localization.LocalizeStaticCDN("ENCHANT41"));
			titleFailText.gameObject.SetActive(false);
			if(EnchantMain.mode == EnchantMain.ENCHANT_MODE.EQUIPMENT)
			{
				equipmentEnhancePointProgress.AddPoint(100);
			}
			else
			{
				enhancePointProgress.AddPoint(100);
			}
			resultLabel.text = Localization.LocalizeStaticCDN("ENCHANT44");
		}

		if(EnchantMain.mode == EnchantMain.ENCHANT_MODE.EQUIPMENT)
		{
			// Runs on failure too, with whatever level mEnhanceLevelUp holds.
			mEquipmentData.enchant_lv = mEnhanceLevelUp;
			EnchantMain.instance.equipEnhanceInfo.SetData(mEquipmentData);
			equipmentEnhanceName.text = mEquipmentData.data.name;
			equipmentSlot.SetData(mEquipmentData);
		}
		else
		{
			mCharacterData.enchant_lv = mEnhanceLevelUp;
			EnchantMain.instance.enhanceInfo.SetData(mCharacterData);
		}

		uiButtonConfirm.gameObject.SetActive(true);

		if(FriendManager.IsTutorialPlaying(TUTORIAL_STEP.GROWTH))
		{
			TutorialUI.Show(606, gameObject);
		}
	}	

	/// <summary>
	/// The slot's TweenScale runs only during the charge. The slot fades to alpha 0 over 0.5 s,
	/// then back to 1 over 0.1 s while the white panel is up, and its data is refreshed right
	/// after.
	/// </summary>
	IEnumerator StartEquipmentEnhanceEffect()
	{
		equipmentSlot.gameObject.SetActive(true);
		_enchantBG.SetActive(true);
		
		yield return new WaitForSeconds(mWaitTime);
		spriteBg.SetActive(true);
		enhanceEffectBg.SetActive(true);
		enhanceEffect.SetActive(true);

		TweenScale ts = equipmentSlot.GetComponent<TweenScale>();
		if(ts != null)
			ts.enabled = true;
		
		AudioManager.PlaySFX("intension_loding", 0);
		
		yield return new WaitForSeconds(mWaitTime);
		enhanceEffect.SetActive(false);
		enhanceEffectBg.SetActive(false);
		if(ts != null)
			ts.enabled = false;
		buildUpEndEnhance.Play();
		TweenAlpha.Begin(equipmentSlot.gameObject, 0.5f, 0f);
		
		yield return new WaitForSeconds(0.6f);
		whitePanel.Show(0.5f);
		yield return new WaitForSeconds(0.2f);
		TweenAlpha.Begin(equipmentSlot.gameObject, 0.1f, 1f);

		UpdateEquipmentEnhanceResult();

		if(!isEnhanceFail)
		{
			_reusltEffects.Show(mEquipmentData.data.grade);
		}
		
		AudioManager.PlaySFX("intension_succeed", 0);
		yield return new WaitForSeconds(1.2f);
		whitePanel.Hide();
	
		if(!isEnhanceFail)
		{
			equipmentEnhanceInfo.gameObject.SetActive(true);
			TweenPosition.Begin(equipmentEnhanceInfo, 0.4f, new Vector3(0, 0, 0));
		}

		UpdateEuquipmentEnhanceInfoUI();
		OnEnhanceComplte();
	}
	
	/// <summary>
	/// Removes each consumed item by m_isn, refreshes the slot and level from the returned
	/// equipment, sets the fail flag, reports enhance_cnt and updates only mission_list; max levels
	/// aren't read here.
	/// </summary>
	private void UpdateEquipmentEnhanceResult()
	{
		EquipmentEnhanceSeverData data = new EquipmentEnhanceSeverData(new JSONObject(mResultJsonData));
		
		for(int i = 0 ; i < data.m_isn.Length ; ++i)
		{
			int m_isn = System.Convert.ToInt32(data.m_isn[i]);
			FriendManager.RemoveInventory(m_isn);
		}
		
		EnhanceSeverEquipmentData sEquipment = new EnhanceSeverEquipmentData(data.equipment);
		InventoryData equipment = FriendManager.FindInventoryItem(sEquipment.isn);
		if(equipment != null)
		{
			equipmentSlot.SetData(equipment);
			equipmentSlot.gameObject.SetActive(true);
			mEnhanceLevelUp = sEquipment.enhanceLv;
		}
		
		isEnhanceFail = data.enhancefail;
		
		Plugins.GameCenter.ReportScore(PluginsGameCenter.eLeaderBoardID.TotalNumberofItemUpgrades, data.enhance_cnt);

		JsonReader reader = new JsonReader(mResultJsonData);
		while (reader.Read())
		{
			if (JsonUtil.IsPropertyName(reader, "mission_list"))
				MissionManager.UpdateMissionList(reader, true, true, false); // 미션 리스트 업데이트
		}
		
		SingletonMono<EventManager>.Instance.dispatchEvent(new CustomEventObj(CustomEventObj.UI_ENCHANT_RESULT));
		EnchantMain.instance.equipEnhanceInfo.TotalAddPoint = 0;
	}

	private void UpdateEuquipmentEnhanceInfoUI()
	{
		equipmentEnhancePointProgress.SetData(mEquipmentData);
	}

	private void UpdateEnhanceInfoUI()
	{
		// The level text is wrapped in NGUI colour tags, for example the tag, the localized
		// prefix, 12 and "[FFFFFF]".
		uiLabelLevel.text = "[EEAC4D]" + Localization.Localize("PRIVETOR_COMMON_LEVEL") + mCharacterData.level + "[FFFFFF]";
		uiLabelName.text = CharacterDataManager.GetCharacterName(mCharacterData.character);

		enhancePointProgress.SetData(mCharacterData);
	}
	
	private void UpdateEvolveInfoUI()
	{
		uiLableEvolveLevel.text = "[EEAC4D]" + Localization.Localize("PRIVETOR_COMMON_LEVEL") + mCharacterData.level + "[FFFFFF]";
		uiLableEvolveName.text = CharacterDataManager.GetCharacterName(mCharacterData.character);
		int charGrade = CharacterDataManager.GetCharacterGrade(mCharacterData.character);
		
		uiImageGuageStarGrade.SetCharacter(mCharacterData.character);
		// Enlarges the star for the character's grade; the coroutine then tweens it down.
		Transform pocus = uiImageGuageStarGrade.GetComponentsInChildren<Transform>()[charGrade];
		pocus.transform.localScale = new Vector3(80, 80, 0);
		
		uiLableEvolveType.text = CommonUtil.GetAtkTypeText(CharacterDataManager.GetAttackType(mCharacterData.character));
		
		// HP, attack and defence come from the status computed for this csn, type and level as a
		// player character.
		sStatusData status = CharacterDataManager.GetStatusData(mCharacterData.csn, mCharacterData.character, mCharacterData.level, CharacterType.Player, false);
		uiLableEvolveHP.text = status.hp.ToString();
		uiLabelEvolvePower.text = status.atk.ToString();
		uiLableEvolveDefence.text = status.def.ToString();
		
		skillIcons.UpdateUI(mCharacterData.character);
	}


	#region TEMP Tutoiral
	/// <summary>
	/// Step 607 follows the enhance tutorial's 606 and step 709 follows the evolve tutorial's 708;
	/// both close the panel.
	/// </summary>
	void OnStepEnd(TutorialData data)
	{
		switch(data.step)
		{
		case 607:
			ClosePanel();
			break;
		case 709:
			ClosePanel();
			break;
		}
	}
	#endregion

	/// <summary>
	/// Checks the grade's compose cost against the player's cash. A short balance opens the shop
	/// prompt; otherwise a confirm popup calls sendComposeRetry by name.
	/// </summary>
	void onRetry()
	{
		long composeCost = CharacterDataManager.EnhanceDatas.GetComposeCostFromGrade(mCharacterData.grade);
		if(FriendManager.myData.cash < composeCost)
		{
			PopupUI.instance.ShowOkCancel(Localization.Localize("SHOP3"), gameObject, "onSmallShop");
			return;
		}
		
		PopupUI.instance.ShowOkCancel(string.Format(Localization.Localize("ENHANCE6"),composeCost), gameObject, "sendComposeRetry");
	}

	void onSmallShop()
	{
		ShopPopupUI.instance.Show();
	}
	
	/// <summary>
	/// Sends a GET of "recomposecharacter?csn=&lt;csn&gt;" and routes the result to the two
	/// handlers below by name.
	/// </summary>
	private void sendComposeRetry()
	{
		var builder = new System.Text.StringBuilder();
		builder.Append("recomposecharacter?");
		builder.Append("csn=");		builder.Append(mCharacterData.csn);

		WWWUtil.instance.Get(builder.ToString(), gameObject, "OnComposeRetrySuccess", "OnComposeRetryFail", true);
	}

	/// <summary>
	/// retryCount goes up first, so IsComposeRetry is already true when OnEnable replays. The local
	/// cash takes the server value, history is cleared if the server asks, and then the new
	/// response is stored and the sequence runs again.
	/// </summary>
	void OnComposeRetrySuccess(string text)
	{
		retryCount += 1;
		EnhanceSeverData data = new EnhanceSeverData(new JSONObject(text));
		EnhanceSeverCharacterData sCharacter = new EnhanceSeverCharacterData(data.character);

		FriendManager.myData.cash = data.cash;
		// 합성 History 관련
		if(sCharacter.delete_from_char_hist)
		{
			CharacterDataManager.SetHistory(mCharacterData.character, false);
			CharacterDataManager.SetHistoryNew(mCharacterData.character, false);
		}
		
		SetData(text);
		OnEnable();
	}

	/// <summary>
	/// Known cash and coin errors open shop prompts. Anything else becomes a code whose absolute
	/// value picks the message key; a code of -12 uses "ERROR_COMMENT12" and formats -12 into it.
	/// </summary>
	void OnComposeRetryFail(string error)
	{
		if("not-enough-cash" == error)
		{
			PopupUI.instance.ShowOkCancel(Localization.Localize("SHOP3"), gameObject, "onSmallShop");
		}
		else if("not-enough-coin" == error)
		{
			PopupUI.instance.ShowOkCancel(Localization.Localize("SHOP1"), gameObject, "MoveToCoinShop");
		}
		else
		{
			int code = Error.StringToCode(error);
			PopupUI.instance.ShowOk( string.Format( Localization.Localize( string.Format( "ERROR_COMMENT{0}", Mathf.Abs( code ) ) ), code ), gameObject, "LoadTitle" );
		}
	}

	/// <summary>
	/// The status is static, so this affects every instance and must be set before the panel is
	/// enabled.
	/// </summary>
	public void SetEvolveStatus(eEVOLVE_STATUS e)
	{
		_evolve_status = e;
	}

	/// <summary>
	/// True only for a compose after at least one successful recompose in the current session.
	/// </summary>
	bool IsComposeRetry()
	{
		return _evolve_status == eEVOLVE_STATUS.EVOLVESTATUS_COMPOSE && retryCount > 1;
	}
}

/// <summary>
/// Read-only accessors over a server response. Each getter reads the JSON again, and every field
/// except err and reason sits under "detail".
/// </summary>
public class EnhanceSeverData : JSONData
{
    public EnhanceSeverData(JSONObject data)
    {
		jsonData = data;
    }
	
	public int error
	{
		get { return jsonData.GetInt("err"); }
	}
	
	public string reason
	{
		get { return jsonData.GetString("reason"); }
	}
	
	/// <summary>
	/// True when detail.success is false.
	/// </summary>
	public bool enhancefail
	{
        get { return !jsonData.GetJSONObject("detail").GetBoolean("success"); }
	}
	
	public int enhance_cnt
	{
		get { return jsonData.GetJSONObject("detail").GetInt("enhance_cnt"); }
	}
	
	public int evolve_cnt
	{
		get { return jsonData.GetJSONObject("detail").GetInt("evolve_compose_cnt"); }
	}
	
	public int tutorial_step
	{
		get { return jsonData.GetJSONObject("detail").GetInt("tutorial_step"); }
	}
	
	public string csn
	{
        get { return jsonData.GetJSONObject("detail").GetString("csn"); }
	}
	
	public string[] mcsn	// 강화재료 삭제용 CSN
	{
        get { return jsonData.GetJSONObject("detail").GetStringArray("m_csn"); }
	}
	
	/// <summary>
	/// Reads the same m_csn key as a single string; evolve results use this form, and enhance
	/// results use the array above.
	/// </summary>
	public string mcsn_evolve	// 강화재료 삭제용 CSN
	{
        get { return jsonData.GetJSONObject("detail").GetString("m_csn"); }
	}
	
	public JSONObject character
	{
        get { return jsonData.GetJSONObject("detail").GetJSONObject("character"); }
	}

	public int coin
	{
		get { return jsonData.GetJSONObject("detail").GetInt("coin"); }
	}

	/// <summary>
	/// OnComposeRetrySuccess copies this into the player's local cash.
	/// </summary>
	public int cash
	{
		get { return jsonData.GetJSONObject("detail").GetInt("cash"); }
	}
}
