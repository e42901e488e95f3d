/*
 * Runs the in-level HUD for a Unity/NGUI scene. Awake registers the component as a static
 * singleton, hides HUD groups that the current game mode does not use and builds the buff icons;
 * OnDestroy destroys the marker objects and clears the singleton. Markers for the move target,
 * enemy target, ground target and dust effect are created lazily on first use and then reused.
 * Skill and tag buttons are kept in lists whose positions are used as indices by later calls, so
 * the add order matters. Fades run as a coroutine that tells LevelManager by message when the
 * screen is fully covered, and tutorial steps and warnings change Time.timeScale.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;

public class LevelUIManager : MonoBehaviour 
{
	/// <summary>
	/// Set in Awake and cleared in OnDestroy. IsFading and the PvP delay coroutines read it, and it
	/// points at whichever manager woke most recently.
	/// </summary>
	public static LevelUIManager instance;
	
	public GameObject hudMainCamera;

	public GameObject enemyTargetPrefab;
	public GameObject enemyTargetBottomPrefab;
	public GameObject moveTargetPrefab;
	public GameObject dustEffectPrefab;

	public UITexture fade;

	public UICamera levelClear;

	public UIPanel pausePanel;

	public UIPanel pvpHUD;
	public UIPanel pvpStartPanel;

	public GameObject skillButtonPivot;
	public GameObject tagButtonPivot;
	public GameObject buffIconPivot;
	public GameObject autoButton;
	public GameObject summonButton;
	public GameObject pauseButton;

	public UILabel scoreLabel;
	public UILabel stageLabel;
	public UILabel scoreStaticLabel;
	public UILabel coinLabel;
	public UILabel timerLabel;
	public UILabel cameraDescLabel;

	public UISprite themeSprite;

	public BossHPBar bossHPBar;
	public BossWeeklyTimeBar bossWeeklyTimeBar;
	public UILabel bossBerserkerTimer;
	public SurvivalBossHPBar survivalBossHPBar;

	public LevelRoundUIPanel roundPanel;
    public GameObject roundPanelCover;
    public LevelStartUIPanel startPanel;
	public LevelPowerUpUIPanel powerUpPanel;
	public LevelChangeBossPhaseUIPanel changeBossPhasePanel;
		
	public UISprite warningSprite;

	public StageRevivalUIPanel revivalPanel;

	/// <summary>
	/// These markers are created on first use at the scene root and reused after that. If a marker
	/// was parented to an object that has since been destroyed, Unity's overloaded null check makes
	/// it read as null, so the next call creates a new one.
	/// </summary>
	private GameObject enemyTarget_ = null;
	private GameObject enemyTargetBottom_ = null;

	private GameObject moveTarget_ = null;
	private GameObject dustEffect_ = null;
	private bool bFristLevelFlag = true;
	
	/// <summary>
	/// A pending warning state: -1 means nothing is pending, 1 means ShowWarning(true) was called
	/// and 0 means ShowWarning(false) was called. Update handles it once and sets it back to -1.
	/// </summary>
	private int showWarning_ = -1;

	public List<GameObject> skillButtonList = new List<GameObject>();

	public List<ClickTag> tagButtonList = new List<ClickTag>();
	/// <summary>
	/// Update counts this down by deltaTime while it is positive, so it can end slightly below
	/// zero. Restart sets it back to 0.
	/// </summary>
	public float tagDelay_ = 0f;

	public PVPCharacterView pvpCharacterView;
	public GameObject pvpVSObj;

	public GameObject leftCharInfo;
	public GameObject rightCharInfo;

	public GameObject leftProfile;
	public GameObject rightProfile;
    public GameObject Fevermode;


    void Awake()
    {
        instance = this;

        // FadeOut treats an active overlay as a fade that is already running, so the overlay must
        // start hidden.
        fade.gameObject.SetActive(false);

        if (null != pausePanel)
        {
            NGUITools.SetActive(pausePanel.gameObject, false);
        }


        if( null != bossBerserkerTimer )
        {
            // 우선 상시 비활성화.
            NGUITools.SetActive( bossBerserkerTimer.transform.parent.gameObject , false );            
        }
                    
        // Per-mode HUD: tutorial hides the stage, score and coin groups. Event survivor hides
        // stage and score. Stage and Hell hide score only. PvP keeps all three. Boss hides stage
        // and coin. Any other mode hides stage.
        if (SharedData.IsTutorial())
		{
			NGUITools.SetActive(stageLabel.transform.parent.gameObject, false);
			NGUITools.SetActive(scoreLabel.transform.parent.gameObject, false);
			NGUITools.SetActive(coinLabel.transform.parent.gameObject, false);
		}
		else if(SharedData.IsEventSurvivor())
		{
			NGUITools.SetActive(stageLabel.transform.parent.gameObject, false);
			NGUITools.SetActive(scoreLabel.transform.parent.gameObject, false);
			
			// The last two digits become the displayed stage number, while UpdateThemeSprite uses
			// stageIndex / 10000. For example, 30215 shows "15" and picks theme 3.
			stageLabel.text = (SharedData.stageIndex % 100).ToString();
			UpdateThemeSprite();
		}
		else if (GameMode.Stage == SharedData.GetGameMode() || GameMode.Hell == SharedData.GetGameMode())
		{
			NGUITools.SetActive(scoreLabel.transform.parent.gameObject, false);
			
			stageLabel.text = (SharedData.stageIndex % 100).ToString();
			UpdateThemeSprite();
		}
		else if(SharedData.GetGameMode() == GameMode.PvP)
		{
		}
		else if(SharedData.GetGameMode() == GameMode.Boss)
		{
			NGUITools.SetActive(stageLabel.transform.parent.gameObject, false);
			NGUITools.SetActive(coinLabel.transform.parent.gameObject, false);
		}
		else
		{
			NGUITools.SetActive(stageLabel.transform.parent.gameObject, false);
		}
		
		// Restart calls this again after destroying the old icons, so icons are not duplicated.
		AddBuffIcons();
    }

	void Start () 
    {
      
	}
	
	void OnDestroy()
	{
		// Only markers that were actually created get destroyed. Ones destroyed together with a
		// parent already compare equal to null.
		if(null != enemyTarget_) 
		{
			Destroy(enemyTarget_);
		}

		if(null != enemyTargetBottom_)
		{
			Destroy(enemyTargetBottom_);
		}
				
		if(null != moveTarget_) 
		{
			Destroy(moveTarget_);
		}
		
		if(null != dustEffect_) 
		{
			Destroy(dustEffect_);
		}
		
		// Clearing the singleton makes IsFading return false after teardown instead of touching a
		// destroyed fade texture.
		instance = null;
	}

	/// <summary>
	/// Resets the timers and destroys the tag, buff and skill UI under their pivots. The lists must
	/// be cleared as well, because AddSkillButton and AddTagButton append, and leftover entries
	/// would shift every index. The icons are then rebuilt from the current item state.
	/// </summary>
	public void Restart()
	{
        showWarning_ = -1;
        tagDelay_ = 0f;

        CommonUtil.DestroyAllChildren(tagButtonPivot);
        CommonUtil.DestroyAllChildren(buffIconPivot);
        CommonUtil.DestroyAllChildren(skillButtonPivot);

        skillButtonList.Clear();

        tagButtonList.Clear();

        AddBuffIcons();
	}
	
	// Update is called once per frame
	void Update () 
    {
		if (tagDelay_ > 0)	{
			tagDelay_ -= Time.deltaTime;
		}
		// The tutorial description stays visible only when a warning was raised in Stage mode
		// without autoplay. Clearing a warning, or raising one in any other case, hides it. The
		// state is then reset so this runs once per ShowWarning call.
		if (showWarning_ != -1)
		{
			if (showWarning_ == 1 && !SharedData.GetAutoPlay() && GameMode.Stage == SharedData.GetGameMode())
			{
			}
			else
			{
				TutorialUI.HideDesc();
			}
			showWarning_ = -1;
		}
	}

	/// <summary>
	/// v is either a boxed Vector3 or null; any other boxed type makes the cast throw. Null hides
	/// the marker. A position shows the marker there and hides the enemy marker.
	/// </summary>
	public void SetMoveTarget(object v)
	{
		if(null == moveTargetPrefab) 
		{
			return;
		}
		
		if(null == moveTarget_) 
		{
			moveTarget_ = Instantiate(moveTargetPrefab, Vector3.zero, Quaternion.identity) as GameObject;
		}
		
		if(null != v) 
		{
			// Only one of the two markers is visible at a time. The mutual calls stop because each
			// passes null, which only takes the hide branch.
			SetMonsterTarget(null);
			
			moveTarget_.SetActive(true);		
			moveTarget_.transform.position = (Vector3)v;
		}
		else
		{
			moveTarget_.SetActive(false);
		}
	}
	
	public void SetMonsterTarget(GameObject targetObject)
	{
		if(null == enemyTargetPrefab) 
		{
			return;
		}
		
		if(null == enemyTarget_) 
		{
			enemyTarget_ = Instantiate(enemyTargetPrefab, Vector3.zero, Quaternion.identity) as GameObject;
		}
				
		if(null != targetObject) 
		{
			SetMoveTarget(null);
			
			if(null != enemyTarget_) 
			{
				enemyTarget_.SetActive(true);
				// Parenting makes the marker follow the target. Its height is at least 0.5, or
				// half the NavMeshAgent height: an agent of height 2.4 gives y = 1.2, and one of
				// height 0.6 gives 0.5.
				enemyTarget_.transform.parent = targetObject.transform;
				float y = 0.5f;
				NavMeshAgent agent = targetObject.GetComponent<NavMeshAgent>();
				if(null != agent) {
					y = Mathf.Max(y, agent.height * 0.5f);
				}
				enemyTarget_.transform.localPosition = new Vector3(0, y, 0);
			}
		}
		else
		{
			if(null != enemyTarget_) 
			{
				enemyTarget_.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Creates the effect once, copying the prefab's pose. Each call lifts the position by 0.5,
	/// then turns the object off and on so components that start on enable play again.
	/// </summary>
	public void ShowDustEffect(Vector3 position)
	{
		if(null == dustEffect_) 
		{
			dustEffect_ = Instantiate(dustEffectPrefab, Vector3.zero, Quaternion.identity) as GameObject;
			dustEffect_.transform.localPosition = dustEffectPrefab.transform.position;
			dustEffect_.transform.localRotation = dustEffectPrefab.transform.rotation;
		}
		position.y += 0.5f;
		dustEffect_.transform.position = position;
		dustEffect_.SetActive(false);
		dustEffect_.SetActive(true);
	}
	
	/// <summary>
	/// Covers the screen instantly with no coroutine; FadeIn can then animate the overlay from 1
	/// down to 0.
	/// </summary>
	public void FadeInNow()
	{
		fade.gameObject.SetActive(true);
		fade.alpha = 1;
	}
	
	public void FadeIn()
	{
		StartCoroutine(FadeAlpha(1,0, 0.5f));
	}
	
	public void FadeOut()
	{
		// Ignored while the overlay is active, which covers a running fade-in or the opaque state
		// left by FadeInNow. The level-clear UI is hidden before the screen darkens.
		if( fade.gameObject.activeSelf)	return;
        NGUITools.SetActive(levelClear.gameObject, false);
		
		fade.gameObject.SetActive(true);
		StartCoroutine(FadeAlpha(0,1, 0.5f));
	}
	
	/// <summary>
	/// Also true right after FadeInNow, since that leaves the overlay active at alpha 1.
	/// </summary>
	public bool IsFadeOutComplete()
	{
		return fade.gameObject.activeSelf && 1 <= fade.alpha;
	}

    public static bool IsFading()
    {
        if (instance == null) return false;
        return instance.fade.gameObject.activeSelf;
    }
	
	/// <summary>
	/// Interpolates using Time.time, which is scaled time, so a fade stalls while timeScale is 0.
	/// For example, fading 0→1 over 0.5 s gives alpha 0.4 at 0.2 s. The loop can end short of the
	/// target, so the final assignment snaps alpha exactly to it.
	/// </summary>
	System.Collections.IEnumerator FadeAlpha(float from, float to, float duration)
	{
		fade.gameObject.SetActive(true);
		float startTime = Time.time;
		fade.alpha = from;
		while(Time.time - startTime < duration) 
		{
			fade.alpha = Mathf.Lerp(from, to, (Time.time-startTime)/duration);
			yield return 0;
		}
        
		fade.alpha = to;

        // Reaching 0 hides the overlay. Reaching 1 keeps the screen covered and sends
        // "OnFadeOutComplete" to LevelManager; plain SendMessage requires a receiver, so Unity
        // logs an error if nothing handles it.
        if (to <= 0 )
        {
            fade.gameObject.SetActive(false);
            OnFadeInComplete();
        }
        else if (1 <= to)
        {
            LevelManager.instance.SendMessage("OnFadeOutComplete");
        }

    }
	
	void OnFadeInComplete()
	{

	}
	
	/// <summary>
	/// Saves the revival panel's total cash into SharedData.continue_cash before marking the level
	/// cleared and showing the result UI.
	/// </summary>
	void OnLevelClear()
	{
		if( null != revivalPanel )
			SharedData.continue_cash = revivalPanel.GetTotalCash();

		LevelScoreData.instance.isCleared = true;
		NGUITools.SetActiveSelf(levelClear.gameObject, true);
	}
	
	/// <summary>
	/// Marks a draw as not cleared. Unlike clear and game over, it leaves continue_cash unchanged.
	/// </summary>
	void OnDraw()
	{
		LevelScoreData.instance.isCleared = false;
		LevelScoreData.instance.isDrawed = true;
		NGUITools.SetActiveSelf(levelClear.gameObject, true);
	}
	
	void OnGameOver()
	{
		LevelScoreData.instance.isCleared = false;

        NGUITools.SetActiveSelf(levelClear.gameObject, true);

		if (null != revivalPanel)
			SharedData.continue_cash = revivalPanel.GetTotalCash();

	}

	public int GetRevivalTotalCash()
	{
		if (revivalPanel == null)
			return 0;

		return revivalPanel.GetTotalCash();
	}
	
	/// <summary>
	/// skillIndex is 1-based and reuses the button stored at skillIndex-1 if there is one. A new
	/// button is appended to the list, so list slots match skill indices only when buttons are
	/// added in order 1, 2, 3. Buttons step left by 190: index 1 sits at x 0 and index 3 at x -380.
	/// </summary>
	public void AddSkillButton(int skillIndex, Texture texture)
	{
		GameObject skillButtonObj = null;
		
		if( skillIndex-1 < skillButtonList.Count)
		{
			skillButtonObj = skillButtonList[skillIndex-1];
		}

		if(null == skillButtonObj)
		{
			GameObject skillButtonPrefab = AssetBundleLoader.Load("ui/SkillButton.prefab", typeof(GameObject)) as GameObject;
			skillButtonObj = Instantiate(skillButtonPrefab) as GameObject;
            skillButtonObj.transform.parent = skillButtonPivot.transform;
            skillButtonObj.transform.localPosition = new Vector3((skillIndex - 1) * -190.0f, 0, 0);
            skillButtonObj.transform.localScale = Vector3.one;
			skillButtonList.Add(skillButtonObj);
		}
		
		// DontRequireReceiver keeps these messages silent if the button has no matching handler.
		skillButtonObj.SendMessage("ChangeSkillIcon", texture, SendMessageOptions.DontRequireReceiver);
		skillButtonObj.SendMessage("SetSkillIndex", skillIndex, SendMessageOptions.DontRequireReceiver);

		// During the stage tutorial the button is still created and listed, only hidden.
		if (FriendManager.IsTutorialPlaying(TUTORIAL_STEP.STAGE))
		{
			skillButtonObj.SetActive(false);
		}

	}
	
	public void ClearSkillButton()
	{
		foreach (GameObject go in skillButtonList)
		{
			Destroy(go);
		}
		skillButtonList.Clear();
	}
	
	public int GetSkillCount()
	{
		return skillButtonList.Count;
	}

    /// <summary>
    /// A pending PvP retry item value replaces itemInfo once and is then reset to -1. The random
    /// item id is read from the field for the current mode, and the mode checks exclude each other.
    /// </summary>
    public void AddBuffIcons()
    {
		if (SharedData.pvpRetryItemInfo != -1)
		{
			SharedData.itemInfo = SharedData.pvpRetryItemInfo;
			SharedData.pvpRetryItemInfo = -1;
		}

		int randomitemid = FriendManager.myData.randomitemid;

		if(GameMode.PvP == SharedData.GetGameMode())
		{
			randomitemid = FriendManager.myData.pvprandomitemid;
		}	
		
		if (GameMode.Boss == SharedData.GetGameMode())
		{
			randomitemid = FriendManager.myData.bossrandomitemid;
		}	
		
		if (GameMode.Survivor == SharedData.GetGameMode())
		{
			randomitemid = FriendManager.myData.survivalrandomitemid;
		}

		int cnt = 0;
        // Each icon shown takes the next grid slot through cnt, so icons pack without gaps in this
        // fixed order. Random ids 2/102, 1/101 and 3/103 also trigger the first, second and fourth
        // icons.
        if (SharedData.CheckItemInfo(ONESHOT_ITEM_TYPE.ATK_5) || SharedData.CheckItemInfo(ONESHOT_ITEM_TYPE.ATK_BATTLE_5) || 2 == randomitemid || 102 == randomitemid)
        {
            AddBuffIcon(cnt++, "ico_buff1");
        }

        if (SharedData.CheckItemInfo(ONESHOT_ITEM_TYPE.DEF_5) || SharedData.CheckItemInfo(ONESHOT_ITEM_TYPE.DEF_BATTLE_5) || 1 == randomitemid || 101 == randomitemid)
        {
            AddBuffIcon(cnt++, "ico_buff2");
        }

        if (SharedData.CheckItemInfo(ONESHOT_ITEM_TYPE.SUMMON))
        {
            AddBuffIcon(cnt++, "ico_buff3");
        }

        if (SharedData.CheckItemInfo(ONESHOT_ITEM_TYPE.HEAL_10) || 3 == randomitemid || 103 == randomitemid)
        {
            AddBuffIcon(cnt++, "ico_buff4");
        }

        // The experience boost icon is not shown in Survivor, Boss or PvP.
        if (SharedData.exp_boosted &&
            GameMode.Survivor != SharedData.GetGameMode() &&
            GameMode.Boss != SharedData.GetGameMode() &&
            GameMode.PvP != SharedData.GetGameMode())
        {
            AddBuffIcon(cnt++, "ico_buff5_exp");
        }

        if (SharedData.CheckItemInfo(ONESHOT_ITEM_TYPE.AUTOPLAY) || SharedData.CheckItemInfo(ONESHOT_ITEM_TYPE.AUTOPLAY_BATTLE))
        {
            AddBuffIcon(cnt++, "ico_buff6");
        }

        if (SharedData.CheckItemInfo(ONESHOT_ITEM_TYPE.AUTOSKILL))
        {
            AddBuffIcon(cnt++, "ico_buff7");
        }
    }

    /// <summary>
    /// The prefab is loaded on every call. Icons fill a grid three columns wide with 80-unit
    /// spacing: index 4 is column 1, row 1, at (80, -80).
    /// </summary>
    private void AddBuffIcon(int index, string spriteName)
    {
        GameObject buffIconPrefab = AssetBundleLoader.Load("ui/buffIcon.prefab", typeof(GameObject)) as GameObject;
        GameObject buffIconObj = Instantiate(buffIconPrefab) as GameObject;
        buffIconObj.transform.parent = buffIconPivot.transform;
        buffIconObj.transform.localPosition = new Vector3((index % 3) * 80.0f, (index / 3) * -80.0f, 0);
        buffIconObj.transform.localScale = new Vector3(74f, 74f, 1f);

        UISprite uiSprite = buffIconObj.GetComponent<UISprite>();
        uiSprite.spriteName = spriteName;
    }
	
	/// <summary>
	/// Appends the button, so its list position is its call order. ChangeTextureAndHeal,
	/// UpdateTagHPbar, AddTagHPbar and TagRemainTimeReset index by that position, so call this with
	/// tagIndex 0, 1, … in order. Each button sits 126 units below the previous one.
	/// </summary>
	public void AddTagButton(int tagIndex, int characterId)
	{
		GameObject tagButtonPrefab = AssetBundleLoader.Load("ui/TagButton.prefab", typeof(GameObject)) as GameObject;
		
		GameObject tagButtonObj = Instantiate(tagButtonPrefab) as GameObject;
        ClickTag tagBtnScript = tagButtonObj.GetComponent<ClickTag>();
		tagButtonObj.transform.parent = tagButtonPivot.transform;
		tagButtonObj.transform.localPosition = new Vector3(0, tagIndex * -126.0f, 0);
        tagButtonObj.transform.localScale = Vector3.one;
		tagButtonList.Add(tagBtnScript);
		
		tagBtnScript.ChangeTagButton(characterId);
		tagBtnScript.SetTagIndex(tagIndex);
	}
	
	/// <summary>
	/// tagIndex is not range-checked; an index past the list throws ArgumentOutOfRangeException.
	/// </summary>
	public void ChangeTextureAndHeal(int tagIndex, int characterId, float hpRate)
	{
		tagButtonList[tagIndex].ChangeTagButton(characterId);
		tagButtonList[tagIndex].StartCool(hpRate);
	}

	public void UpdateTagHPbar(int tagIndex, float hpRate)
	{
		tagButtonList[tagIndex].SetHPRate(hpRate);
	}

	public void AddTagHPbar(int tagIndex, float addRate)
	{
		tagButtonList[tagIndex].AddHPRate(addRate);
	}
	
	bool IsTagEnabled()
	{
		foreach (ClickTag clickTag in tagButtonList)
		{
			if(clickTag.IsEnabled())
				return true;
		}
		return false;
	}

	
	/// <summary>
	/// Expects a 1-based skillIndex and ignores indices beyond the created buttons.
	/// </summary>
	public void UpdateSkillCooltime(int skillIndex, float delta)
	{
		if (skillIndex-1 >= skillButtonList.Count)	return;
		
		skillButtonList[skillIndex-1].SendMessage("UpdateSkillCooltime", delta, SendMessageOptions.DontRequireReceiver);
	}
	
	/// <summary>
	/// Only Survivor and Boss show a score. The static caption is placed to the left of the printed
	/// number with a 4-unit gap: score x 100 and width 60 put it at x 36.
	/// </summary>
	public void SetScore(int score)
	{
		if( GameMode.Survivor != SharedData.GetGameMode() && 
            GameMode.Boss != SharedData.GetGameMode() )
		{
			return;
		}
		
		scoreLabel.text = CommonUtil.GetNumFromLanguage(score);
        Vector2 size = CommonUtil.CalculatePrintedSize(scoreLabel);
		scoreStaticLabel.transform.localPosition = new Vector3(scoreLabel.transform.localPosition.x - size.x-4f, 0, 0);
	}
	
	public void SetCoin(int coin)
	{
        coinLabel.text = CommonUtil.GetNumFromLanguage(coin);
	}   

	/// <summary>
	/// Negative values clamp to 0, and fractions are truncated. For example, 125.7 gives m = 2 and
	/// s = 5, displayed as "2:05".
	/// </summary>
	public void SetTimer(float timer)
	{
		if(timer < 0) timer = 0;
		int m = Mathf.FloorToInt(timer / 60);
		int s = ((int)timer) % 60;
		timerLabel.text = m.ToString() + ":" + string.Format("{0:00}", s);
	}
	
	public void SetCameraDesc(bool enabled)
	{
		if (cameraDescLabel == null)	return;
		cameraDescLabel.gameObject.SetActive(enabled);
	}
	
	/// <summary>
	/// Survivor uses its own bar; every other mode links the standard boss bar to the AI.
	/// </summary>
	public void ShowBossHPBar(AI ai)
	{
		if (SharedData.GetGameMode() != GameMode.Survivor)
		{
			NGUITools.SetActive(bossHPBar.gameObject, true);
			bossHPBar.Link(ai);
		}
		else
		{
			NGUITools.SetActive(survivalBossHPBar.gameObject, true);
			survivalBossHPBar.Link(ai);
		}
	}

    public void ShowBossWeeklyTimeBar()
    {
		if( GameMode.Boss == SharedData.GetGameMode() )
		{
            NGUITools.SetActive(bossWeeklyTimeBar.gameObject, true);
		}
    }

	public void ShowBossBerserkerTimer()
	{
		NGUITools.SetActive(bossBerserkerTimer.gameObject, true);
	}


    public void ShowRoundPanel(int round)
    {
        NGUITools.SetActive(roundPanel.gameObject, true);
        roundPanel.Show(round);
    }

    /// <summary>
    /// The tutorial skips the panel but still clears the first-level flag.
    /// </summary>
    public void ShowStartPanel()
    {
        if (!SharedData.IsTutorial())
        {
            NGUITools.SetActive(startPanel.gameObject, true);
            startPanel.Show();
        }

        bFristLevelFlag = false;
    }
    public void ShowPowerUpPanel()
    {
        NGUITools.SetActive(powerUpPanel.gameObject, true);
        powerUpPanel.Show();
    }    	

	public void ShowChangeBossPhase(string messageID)
    {
        NGUITools.SetActive(changeBossPhasePanel.gameObject, true);
        changeBossPhasePanel.Show(Localization.Localize("CHAT12"));
    }

    /// <summary>
    /// Swaps the PvP HUD for the start panel and round panel. The VS object is collapsed at once.
    /// The profile and info tweens start 0.1 s apart after a 1.0 s offset, the character view
    /// appears at 1.4 s, and the VS scale-in from 10 to 1 is timed at 1.5 s.
    /// </summary>
    public void ShowPVPRoundPanel()
    {
        NGUITools.SetActive(pvpHUD.gameObject, false);
        NGUITools.SetActive(pvpStartPanel.gameObject, true);

        NGUITools.SetActive(roundPanelCover.gameObject, true);
        NGUITools.SetActive(roundPanel.gameObject, true);
        roundPanel.Show();

        CommonUtil.AddTweenScale(pvpVSObj, new Vector2(0.001f, 0.001f), new Vector2(0.001f, 0.001f), 0.0f, 0f);

        CommonUtil.AddTweenPosition(leftProfile, new Vector2(-580, 0), new Vector2(0, 0), 0.1f, 0f + 1.0f);
        CommonUtil.AddTweenPosition(leftCharInfo, new Vector2(-400, 0), new Vector2(0, 0), 0.1f, 0.1f + 1.0f);

        CommonUtil.AddTweenPosition(rightProfile, new Vector2(537, 0), new Vector2(-43, 0), 0.1f, 0.2f + 1.0f);
        CommonUtil.AddTweenPosition(rightCharInfo, new Vector2(400, 0), new Vector2(0, 0), 0.1f, 0.3f + 1.0f);

        StartCoroutine("DelayPvpCharacterViewShow", 1.0f + 0.4f);

        CommonUtil.AddTweenScale(pvpVSObj, new Vector2(10f, 10f), new Vector2(1f, 1f), 0.2f, 0.5f + 1.0f);
    }

    private IEnumerator DelayPvpCharacterViewShow(float delay)
    {
        yield return new WaitForSeconds(delay);

        LevelUIManager.instance.InitPvPCharacterView();
    }

    /// <summary>
    /// Reverses the slide-ins with no offset. After 0.1 s the coroutine hides the character view
    /// and restores the normal PvP HUD.
    /// </summary>
    public void HidePVPRoundPanel()
    {
        CommonUtil.AddTweenPosition(leftProfile, new Vector2(0, 0), new Vector2(-580, 0), 0.1f, 0f);
        CommonUtil.AddTweenPosition(leftCharInfo, new Vector2(0, 0), new Vector2(-400, 0), 0.1f, 0f);

        CommonUtil.AddTweenPosition(rightProfile, new Vector2(-43, 0), new Vector2(537, 0), 0.1f, 0f);
        CommonUtil.AddTweenPosition(rightCharInfo, new Vector2(0, 0), new Vector2(400, 0), 0.1f, 0f);

        StartCoroutine("DelayPvpCharacterViewHide", 0.1f);

        CommonUtil.AddTweenScale(pvpVSObj, new Vector2(0f, 0f), new Vector2(5f, 5f), 0.1f, 0f);
    }

    private IEnumerator DelayPvpCharacterViewHide(float delay)
    {
        yield return new WaitForSeconds(delay);

        LevelUIManager.instance.HidePvPCharacterView();
        NGUITools.SetActive(pvpHUD.gameObject, true);
        NGUITools.SetActive(pvpStartPanel.gameObject, false);

        NGUITools.SetActive(roundPanelCover.gameObject, false);
        NGUITools.SetActive(roundPanel.gameObject, false);
    }

    /// <summary>
    /// Ignored once the game is over. timeScale 0 also freezes scaled-time coroutines such as
    /// FadeAlpha and WaitForSeconds.
    /// </summary>
    public void PauseGame(bool pause)
    {
        if( LevelManager.instance.IsGameOver() ) return;

        if (pause)
        {
            Time.timeScale = 0;
        }
        else
        {
            Time.timeScale = 1;
        }
        NGUITools.SetActive(pausePanel.gameObject, pause);
    }
	
	public void SendSummonStart(float timer)
	{
		summonButton.SendMessage("SummonStart", timer, SendMessageOptions.DontRequireReceiver);
	}
	
	public void SendSummonEnd()
	{
		summonButton.SendMessage("SummonEnd", SendMessageOptions.DontRequireReceiver);
	}
	
	/// <summary>
	/// While warning, a tag button warns when its AI's hp is positive and above maxhp*5/10, or when
	/// it has no AI; with maxhp 1000, hp 501 warns and 500 does not. The tag tutorial is wanted
	/// only if such a button is also enabled.
	/// </summary>
	public void ShowWarning(bool isWarning)
	{
		bool isShowTutorial = false;
		
		foreach (ClickTag clickTag in tagButtonList)
		{
			if (isWarning)
			{
				AI ai = LevelManager.instance.GetDeckPlayerAI(clickTag.index);
				if (null != ai)
				{
					if (ai.status.hp > ai.status.maxhp * 5 / 10 && ai.status.hp > 0)
					{
						if (clickTag.IsEnabled())
							isShowTutorial = true;
						clickTag.ShowWarning(true);
					}
					else
					{
						clickTag.ShowWarning(false);
					}
				}
				else
				{
					clickTag.ShowWarning(true);
				}
			}
			else
			{
				clickTag.ShowWarning(false);
			}
		}
		
		warningSprite.gameObject.SetActive(isWarning);
		
        if (isWarning)
        {
            // Picked up by the next Update, which decides whether the tutorial description stays
            // visible.
            showWarning_ = 1;
        }
        else
        {
            showWarning_ = 0;
        }

		if (isWarning)
		{
			if (isShowTutorial)
			{
				// Tutorial step 1010 starts only until the tag tutorial is recorded as cleared.
				if (!FriendManager.CheckTutorialCleared(TUTORIAL_STEP.TAG))
				{
					FriendManager.SetTutorialPlay(TUTORIAL_STEP.TAG);

					TutorialUI.Show(1010, gameObject);
				}
			}
		}
	}


	/// <summary>
	/// Unity calls this when the app is suspended or resumed. Suspension auto-pauses only in normal
	/// play; resuming does nothing, so the game stays paused until the pause panel unpauses it.
	/// </summary>
	void OnApplicationPause( bool pause )
	{
		if( SharedData.IsTutorial() ||
			SharedData.GetGameMode() == GameMode.PvP )
		{
			return;
		}

		if( TutorialUI.IsPlaying() )
		{
			return;
		}

		if( IsFading() )
		{
			return;
		}

		// Already paused, or frozen by tutorial step 1010.
		if( Time.timeScale <= 0.0f )
		{
			return;
		}

		if( ProgressUI.IsVisible() )
		{
			return;
		}

		// 부활창
		if( null != revivalPanel && 
			revivalPanel.isShowRevival() )
		{
			return;
		}
	
		if( true == pause )
		{
			PauseGame( true );
		}
	}

	/// <summary>
	/// theme = stageIndex / 10000, so 30215 gives theme 3. Themes 1 through 6 set the sprite, and
	/// any other value hides the stage label group.
	/// </summary>
	private void UpdateThemeSprite()
	{
		int theme = SharedData.stageIndex / 10000;
		
		switch (theme)
		{
		case 1: case 2: case 3:	case 4: case 5:	case 6:
			themeSprite.spriteName = CommonUtil.GetThemeSpriteName(theme);
			break;
		default:
			NGUITools.SetActive(stageLabel.transform.parent.gameObject, false);
			break;
		}
	}
	
	/// <summary>
	/// Converts the object's position through the camera for layer 10 into viewport coordinates
	/// (0–1) for the tooltip bubble.
	/// </summary>
	private void SetBubblePosition(GameObject obj)
	{
		Vector3 position = obj.transform.position;
		Camera camera = NGUITools.FindCameraForLayer(10);
		position = camera.WorldToViewportPoint(position);
		TooltipUI.SetBubblePosition(position);
	}

	private void MoveArrowToSummon()
	{
		Vector3 position = summonButton.transform.position;
		Camera camera = NGUITools.FindCameraForLayer(10);
		position = camera.WorldToViewportPoint(position);
		TutorialUI.SetArrowPosition(position, false);
	}


	private void MoveArrowToAuto()
	{
		Vector3 position = autoButton.transform.position;
		Camera camera = NGUITools.FindCameraForLayer(10);
		position = camera.WorldToViewportPoint(position);
		TutorialUI.SetArrowPosition(position, false);
	}

	
	/// <summary>
	/// Picks the first enabled tag button whose AI is above half hp, the same rule ShowWarning uses
	/// to request step 1010. It needs such a button to exist, because target is dereferenced
	/// without a check.
	/// </summary>
	void MoveCutOutToTag()
	{
		GameObject target = null;
		foreach (ClickTag clickTag in tagButtonList)
		{
			AI ai = LevelManager.instance.GetDeckPlayerAI(clickTag.index);
			if (null != ai && clickTag.IsEnabled() && ai.status.hp > ai.status.maxhp * 5 / 10 )
			{
				target = clickTag.gameObject;
				break;
			}
		}
		
		TutorialUI.OnDim(true, false);
		TutorialUI.ShowCutOutClick(true, new Vector3(220, 120, 1), target.transform.position, "Black_16by16", 20);
	}

	void onAutoplayTutorialEnd()
	{
		autoButton.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
	}

				
	/// <summary>
	/// Places the ground marker slightly above y = 0 at the given x and z. It keeps any parent set
	/// by the GameObject overload, since only the world position changes.
	/// </summary>
	public void ShowBottomTarget(Vector3 pos)
	{
		
		if(null == enemyTargetBottom_) 
		{
			enemyTargetBottom_ = Instantiate(enemyTargetBottomPrefab, Vector3.zero, Quaternion.identity) as GameObject;
		}
		enemyTargetBottom_.SetActive(true);
		
		enemyTargetBottom_.transform.position = new Vector3(pos.x, 0.05f, pos.z);
	}
	
	/// <summary>
	/// Parents the ground marker to obj at its origin so it follows that object.
	/// </summary>
	public void ShowBottomTarget(GameObject obj)
	{
		if(null == enemyTargetBottom_) 
		{
			enemyTargetBottom_ = Instantiate(enemyTargetBottomPrefab, Vector3.zero, Quaternion.identity) as GameObject;
		}
		enemyTargetBottom_.SetActive(true);
		
		enemyTargetBottom_.transform.parent = obj.transform;
		enemyTargetBottom_.transform.localPosition = Vector3.zero;
	}
	
	public void HideBottomTarget()
	{
		if(null != enemyTargetBottom_)
			enemyTargetBottom_.SetActive(false);
	}

	public void ToggleHUD()
	{
		if (hudMainCamera != null)		hudMainCamera.SetActive(!hudMainCamera.activeSelf);
	}
	
	public bool IsHUDEnabled()
	{
		if (hudMainCamera == null)	return false;
			
		return hudMainCamera.activeSelf;
	}

	/// <summary>
	/// When the revival panel's SetTime returns false, LevelManager is told the revival did not
	/// happen; otherwise the warning sprite is hidden.
	/// </summary>
	void SetRevivalTime()
	{
		if( !revivalPanel.SetTime() )
		{
			LevelManager.instance.OnRevival( false );
		}
		else
		{
			warningSprite.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Checks the first two slots; a slot whose value is above 0 sends Reset to the tag button at
	/// the same list index, so at least that many buttons must exist.
	/// </summary>
	public void TagRemainTimeReset()
	{
		for (int i = 0; i < 2; ++i)
		{
			if (0 < SharedData.slot[i].Get())
			{
				tagButtonList[i].SendMessage("Reset", SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	private void OnStepStart(TutorialData data)
	{
		Debug.Log ("LobbyMain TutorialOnStepStart : " + data.step.ToString());

		switch (data.step)
		{
		// Step 212 hides the tutorial UI. Step 1010 highlights the tag button and freezes time
		// until OnStepEnd.
		case 212:
			TutorialUI.Hide();
			break;
		case 1010:
			MoveCutOutToTag();

			Time.timeScale = 0;

			break;
		}
	}

	private void OnStepEnd(TutorialData data)
	{
		Debug.Log ("LobbyMain TutorialOnStepStart : " + data.step.ToString());

		switch (data.step)
		{

		// Reports the tag tutorial as finished, presses the highlighted button and restores normal
		// time.
		case 1010:
		
			FriendManager.SendTutorialEnd(TUTORIAL_STEP.TAG);
			
			
			ClickTutorialTagButton();

			Time.timeScale = 1;

			break;
		}
	}
	
	
	/// <summary>
	/// Uses the same selection rule as MoveCutOutToTag, so the button that gets clicked is the one
	/// that was highlighted.
	/// </summary>
	private void ClickTutorialTagButton()
	{
		foreach (ClickTag clickTag in tagButtonList)
		{
			AI ai = LevelManager.instance.GetDeckPlayerAI(clickTag.index);

			if (null != ai && clickTag.IsEnabled() && ai.status.hp > ai.status.maxhp * 5 / 10 ) {
				clickTag.Click();
				break;
			} 
		}
	}

    /// <summary>
    /// Used by the PvP show coroutine; does nothing when no character view is assigned.
    /// </summary>
    public void InitPvPCharacterView(){
        if(null != pvpCharacterView){
            pvpCharacterView.gameObject.SetActive(true);
            pvpCharacterView.SetCameraPosition();
        }
    }

    public void HidePvPCharacterView(){

        if(null != pvpCharacterView){
			pvpCharacterView.gameObject.SetActive(false);
        }
    }

    public void OnFevermode(bool on)
    {
        Fevermode.SetActive(on);
    }
}
