/*
 * Plays the league result sequence for a game mode: the previous league emblem, an animation to
 * the current emblem, the promotion, relegation or stay text, and finally the reward panel.
 * UpdateLeagueInfo must run first to set the sprites, texts and leagueChanged, and enabling the
 * object then starts the sequence on the next Update. When the league changed, PlayTween leads
 * into OnSpriteCurrentGradeEnd and then UpdateText. Otherwise the fixed emblem plays once and
 * UpdateText follows directly. OnUpdateTextEnd ends the sequence by showing gamesReward.
 */
using UnityEngine;
using System.Collections;

public class LeagueReward : MonoBehaviour {
	public GameObject gamesReward;

	public UITweener spritePreviousGrade;
	public UITweener spriteCurrentGrade;
    public UITweener spriteCurrentGradeFixed;
    public UITweener spriteResultText;

    public UISprite spritePreviousSprite;
    public UISprite gamesImage;
    public UILabel rewardTitle;

	public UILabel rankLable;
	public UISprite rankReward;
	public UISprite playCountReward;
	public UILabel rankRewardLabel;
	public UILabel participationRewardLabel;

    public LevelResultTextObject resultText;
    public UISprite resultImage;

	/// <summary>
	/// Set on each enable and cleared by the first Update after it, so the sequence runs once per
	/// enable.
	/// </summary>
	private bool update_ = false;

    /// <summary>
    /// Starts as true, so if UpdateLeagueInfo has not run, the animated path is taken.
    /// </summary>
    private bool leagueChanged = true;

    void Start()
    {
        HideTweener();
    }

    void HideTweener()
    {
        gamesReward.gameObject.SetActive(false);
        spritePreviousGrade.gameObject.SetActive(false);
        spriteCurrentGrade.gameObject.SetActive(false);
        spriteResultText.gameObject.SetActive(false);
        spritePreviousSprite.gameObject.SetActive(false);
    }
	
	void OnEnable()
    {
		update_ = true;
	}
	
	void Update()
    {
		if(update_)
        {
			update_ = false;
            
			if(leagueChanged) //레벨 다름
            {
				// These coroutines are started by name string, so renaming PlayTween or UpdateText
				// breaks the calls that start them.
				StartCoroutine("PlayTween");
            }
			else
            {
                HideTweener();
                spriteResultText.Reset();

                spriteCurrentGradeFixed.Reset();
                spriteCurrentGradeFixed.style = UITweener.Style.Once;
                spriteCurrentGradeFixed.gameObject.SetActive(true);
                spriteCurrentGradeFixed.Play(true);
                
                StartCoroutine("UpdateText");
            }
		}
	}

    public void UpdateLeagueInfo()
    {
        // For modes other than the three cases below, both grades stay at 1, which counts as an
        // unchanged league.
        int currentLeague = 1;
        int previousLeague = 1;


        switch (GamesMain.currentGameMode)
        {
            case GAME_MODE.SURVIVOR:
                currentLeague = FriendManager.myData.survival_league_grade;
                previousLeague = FriendManager.myData.survival_prev_league_grade;
                gamesImage.spriteName = "survivor_img_1";
                // The player's pending reward flag for this mode is cleared as soon as the result
                // is prepared.
                FriendManager.myData.has_survival_reward = false;
                rewardTitle.text = Localization.LocalizeStaticCDN("GAMES59");
                break;
            case GAME_MODE.PVP:
                currentLeague = FriendManager.myData.pvp_league_grade;
                previousLeague = FriendManager.myData.pvp_prev_league_grade;
                gamesImage.spriteName = "pvp_img_2";
                FriendManager.myData.has_pvp_reward = false;
                rewardTitle.text = Localization.LocalizeStaticCDN("GAMES56");
                break;
            case GAME_MODE.BOSS:
                currentLeague = FriendManager.myData.boss_league_grade;
                previousLeague = FriendManager.myData.boss_prev_league_grade;
                gamesImage.spriteName = "img_boss_" + FriendManager.myData.boss_id;
                FriendManager.myData.has_boss_reward = false;
                rewardTitle.text = Localization.LocalizeStaticCDN("GAMES33");
                break;
        }


        // Grade 3 gives the sprite name "emb_3b".
        string currentLeagueSpriteName = string.Format("emb_{0}b", currentLeague);
        string previousLeagueSpriteName = string.Format("emb_{0}b", previousLeague);

        SetTweenerSprite(spritePreviousGrade, previousLeagueSpriteName);
        spritePreviousSprite.spriteName = previousLeagueSpriteName ;

        SetTweenerSprite(spriteCurrentGrade, currentLeagueSpriteName);
        SetTweenerSprite(spriteCurrentGradeFixed, currentLeagueSpriteName);
        
        // Previous 2 and current 3 gives "result_2" and key LEAGUE5. Previous 3 and current 2
        // gives "result_1" and LEAGUE6 with SetTextColor(true). Equal grades give "result_3" and
        // LEAGUE4.
        string playCountResultName = previousLeague < currentLeague ? "result_2" : previousLeague > currentLeague ? "result_1" : "result_3";
        resultImage.spriteName = playCountResultName;
        
        var leagueText = previousLeague < currentLeague ? "LEAGUE5" : previousLeague > currentLeague ? "LEAGUE6" : "LEAGUE4";
        resultText.SetText(Localization.LocalizeStaticCDN(leagueText));
        resultText.SetTextColor(previousLeague > currentLeague);

        leagueChanged = currentLeague != previousLeague; 
    }

    void SetTweenerSprite(UITweener tweener, string spriteName)
    {
        // Only a tweener with a UISprite on the same GameObject gets the sprite; any other tweener
        // is left as it is.
        UISprite tweenSpirte = tweener.GetComponent<UISprite>();

        if (tweenSpirte != null)
        {
            tweenSpirte.spriteName = spriteName;
        }
    }

	public void SetRewardInfo(int rank,
		string rankSpriteName, 
		string rankLabel,
		string participationSpriteName,
		string participationLabel
		)
	{
        // The rank text is the COMMON114 string, a space, then the rank number.
        rankLable.text = Localization.LocalizeStaticCDN("COMMON114") + " " + rank;
		rankReward.spriteName = rankSpriteName;
		playCountReward.spriteName = participationSpriteName;
		rankRewardLabel.text = rankLabel;
		participationRewardLabel.text = participationLabel;
	}

    /// <summary>
    /// Shows the previous emblem alone for one second, resets all four tweeners, then plays the
    /// current-grade animation.
    /// </summary>
    public IEnumerator PlayTween()
    {
        HideTweener();
        spriteCurrentGradeFixed.gameObject.SetActive(false);
        spritePreviousSprite.gameObject.SetActive(true);
        yield return new WaitForSeconds(1.0f);

        spritePreviousGrade.Reset();
        spriteCurrentGrade.Reset();
        spriteCurrentGradeFixed.Reset();
        spriteResultText.Reset();

        spriteCurrentGrade.gameObject.SetActive(true);
        spriteCurrentGrade.Play(true);
    }

	/// <summary>
	/// Switches the fixed emblem to ping-pong and plays it alongside the previous emblem, then
	/// starts UpdateText.
	/// </summary>
	public void OnSpriteCurrentGradeEnd()
    {
        spriteCurrentGrade.gameObject.SetActive(false);
        spritePreviousSprite.gameObject.SetActive(false);
        spriteCurrentGradeFixed.style = UITweener.Style.PingPong;
        spriteCurrentGradeFixed.gameObject.SetActive(true);
        spriteCurrentGradeFixed.Play(true);
        spritePreviousGrade.gameObject.SetActive(true);
        spritePreviousGrade.Play(true);

        StartCoroutine("UpdateText");
	}

    IEnumerator UpdateText()
    {
        yield return new WaitForSeconds(0.5f);
        
        // After half a second, the fixed emblem is set back to Once and the result text tween
        // starts.
        spriteCurrentGradeFixed.style = UITweener.Style.Once;
        spriteResultText.gameObject.SetActive(true);
        spriteResultText.Play(true);
    }
    
    /// <summary>
    /// Last step of the sequence: the reward panel becomes visible.
    /// </summary>
    public void OnUpdateTextEnd()
    {
		gamesReward.gameObject.SetActive (true);
	}

}
