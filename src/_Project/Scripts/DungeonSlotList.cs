/*
 * Builds the dungeon stage list. It loads the player's clear times once, then picks the theme
 * page. It shows the unlock, reward and review popups and fills the grid of stage buttons. Theme
 * selection is deferred: ClickTab and the unlock panel set newThemeIndex_, and the next Update
 * calls SelectTheme. SelectTheme refreshes each grid item by message and scrolls toward the last
 * played stage.
 */
using UnityEngine;
using LitJson;

public class DungeonSlotList : MonoBehaviour {
	public GameObject prefabTheme;
	public GameObject prefab;
	
	public UICamera infoUI;
	public UIPanel panel;
	
	public GameObject unlockPanel;
	public ClearRewardPanel _clearRewardUI;
	
	public UIDungeonTab uiDungeonTab;
	
	void Start() {		
		// Clear times are fetched only while none are cached; otherwise the cached SharedData
		// values drive the UI directly.
		if(SharedData.stageClearTimeCount == 0) {
			string url = "getmydungeoncleartime";
			WWWUtil.instance.Get(url, this.gameObject, "onSuccess", "LoadTitle", true);
		} else {
			InitUI();
		}
	}
	
	int newThemeIndex_;
	void ClickTab(int themeIndex) {
		// A pending theme is not overwritten, so the first selection made before the next Update
		// wins.
		if(newThemeIndex_ == 0) newThemeIndex_ = themeIndex;
	}
	
	void onSuccess(string text)
	{
		int stageDataIndex = 0;
        int sec = 0;
		JsonReader reader = new JsonReader(text);		
        while (reader.Read())
        {
            if (JsonUtil.IsPropertyName(reader, "records"))
            {
                while (reader.Read())
                {
                    if (JsonUtil.IsValueNull(reader) == true)
                        break;
                    if (JsonUtil.IsArrayEndToken(reader))
                        break;

                    // Each record's object end stores its dungeon_id and sec. Parsing stops at the
                    // array end or at a null value.
                    if (JsonUtil.IsObjectEndToken(reader))
                    {
                        SharedData.SetStageClearTime(stageDataIndex, sec);
                    }
                    else if (JsonUtil.IsPropertyToken(reader))
                    {
                        if (JsonUtil.IsPropertyName(reader, "dungeon_id"))
                        {
                            stageDataIndex = JsonUtil.GetValueInt(reader);
                        }
                        else if (JsonUtil.IsPropertyName(reader, "sec"))
                        {
                            sec = JsonUtil.GetValueInt(reader);
                        }
                    }
                }
            }
        }
		
		// After loading, every theme the player has cleared reports SharedData.GetThemeClearTime
		// for that theme to its Game Center leaderboard.
		for(int theme = 1; theme <= CommonUtil.NumOfTheme; ++theme) {
			if(CommonUtil.IsClearedTheme(theme)) {
				Plugins.GameCenter.ReportScore(Plugins.GameCenter.GetDungeonLeaderBoardID(theme), SharedData.GetThemeClearTime(theme));
			}
		}
		
		InitUI();
	}
	
	void InitUI()
	{
        uiDungeonTab.SetThemeIndex(GetLastPlayedThemeIndex() - 1); // 페이지 를 스르르 넘기기 위해서..

        if (SharedData.unlockedStageTheme != StageTheme.None)
        {
	        // A newly unlocked theme other than Nature opens the unlock panel, unless the current
	        // stage is already the highest unlocked one.
	        if(SharedData.unlockedStageTheme != StageTheme.Nature && !UnlockManager.isMaxUnlockStage(SharedData.stageIndex))
	        {
			    ShowDungeonUnlockPannel();
	        }
		}

        if (SharedData.clearRewardNoticeType == ClearRewardNoticeType.Notify)
        {
            _clearRewardUI.Show();
            // Reset so the reward popup shows once per notification.
            SharedData.clearRewardNoticeType = ClearRewardNoticeType.None;
        }
        
		if(PlayerPrefs.GetInt("Stage1_7_FirstClear", 0) == 1)
		{
			Plugins.FenretoS.ShowReviewView();
			// The flag is cleared so the review prompt appears once each time the flag is set.
			PlayerPrefs.SetInt("Stage1_7_FirstClear", 0);
		}
	}

	void OnCloseRewardPopup()
	{
		// 리뷰요청 띄우기.		
		Plugins.FenretoS.ShowReviewView();
	}
	void CheckTutorial()
	{
		// Tutorial steps run in order. While the gacha step is not cleared, tutorial 200 is shown.
		// Once it is cleared and the character step is not, the first stage's enter is clicked
		// automatically.
		if(FriendManager.IsGenericTutorialCleared() == false) {		
			if(FriendManager.CheckTutorialCleared(TUTORIAL_STEP.GATCHA) == false) {
				TutorialUI.Show(200, this.gameObject);
			} else if(FriendManager.CheckTutorialCleared(TUTORIAL_STEP.CHARACTER) == false) {
				UIGrid grid = (UIGrid)GetComponent<UIGrid>();
				GameObject item = grid.GetItem(0);		
				item.SendMessage("ClickEnter",SendMessageOptions.DontRequireReceiver);				
			}
		}
	}

	private void ShowDungeonUnlockPannel()
	{
		
		DungeonUnlockPanel msg = unlockPanel.GetComponent<DungeonUnlockPanel>();
		// The theme must be set before activation, because the panel's OnEnable builds its banner
		// from it.
		msg._openedTheme = SharedData.unlockedStageTheme;
		this.unlockPanel.SetActive(true);
       // 페이지 를 스르르 넘기기 위해서..
        newThemeIndex_ = (int)SharedData.unlockedStageTheme;
        uiDungeonTab.SetThemeIndex(newThemeIndex_ - 1);
		
		// Cleared so the panel appears once per unlock.
		SharedData.unlockedStageTheme = StageTheme.None;
	}
	void Update()
	{
		if( newThemeIndex_ > 0 ) {
			SelectTheme( newThemeIndex_ );
			newThemeIndex_ = 0;
		}
  	}
	void UpdateList(int themeIndex)
	{
		UIGrid grid = (UIGrid)GetComponent<UIGrid>();
		int numOfStagePerTheme = CommonUtil.GetNumOfStagePerTheme(themeIndex);
				
		for(int i = 0; i < grid.GetItemCount(); ++i)
		{	
			GameObject item = grid.GetItem(i);
			// For example, theme 2 and item 0 give stage 20101.
			int stage = themeIndex * 10000 + 100 + (i + 1);
			// Items past the highest unlocked stage or past the theme's stage count are hidden and
			// skip SetTime and SetData.
			if(stage > UnlockManager.getMaxUnlockStage() || i >= numOfStagePerTheme)
			{
				item.SetActive(false);
				continue;	
			}
			else
			{
				item.SetActive(true);
			}
			
			// SetTime is sent before SetData; DungeonSelectButton handles both.
			item.SendMessage("SetTime", SharedData.GetStageClearTime(stage));
			item.SendMessage("SetData", stage);
		}
		
		CheckTutorial();
	}

	void SelectTheme(int themeIndex)
	{
		// select theme slot
		UpdateList(themeIndex);
		UpdateDelta(themeIndex);
	}
	
	void UpdateDelta(int themeIndex)
	{
		float delta = 0;
		// Other themes scroll to the top; only the last played theme scrolls toward its stage.
		if(GetLastPlayedThemeIndex() == themeIndex)
		{
			int lastStage = GetLastPlayedStageOffset();
			int count = CommonUtil.GetNumOfStagePerTheme(themeIndex);
			
			if(count <= 4) {
				delta = 0;
			}
			else {
				// With 10 stages and last stage 7, delta is (7-3)/(10-4), about 0.67. Stage 2
				// gives a negative value, which is clamped to 0.
				delta = (float) (lastStage-3) / (float) (count-4);  // 4는 한번에 보여지는 갯수.
			}
			if(delta < 0)
				delta = 0;
		}
		
		UIGrid grid = (UIGrid)GetComponent<UIGrid>();
		grid.ScrollTo(delta);
	}
	
	int GetLastPlayedStageOffset()
	{
		int stage;
        // In Normal or Hell mode the stage just played is used; otherwise the next stage after the
        // player's progress is used.
        if (SharedData.GetGameMode() == GameMode.Normal || SharedData.GetGameMode() == GameMode.Hell)
        {
            stage = SharedData.stageIndex;
        }
        else
        {
			stage = CommonUtil.GetNextStageIndex(FriendManager.myData.stage);
        }
		
		int ret = (stage % 100);
		// Stage number within the theme, at least 1: 20107 gives 7.
		return Mathf.Max(1, ret);
	}
	int GetLastPlayedThemeIndex()
	{
		int stage;
        // Event, daily and random event stages also fall back to the player's progress, so their
        // index does not pick the page.
        if( (SharedData.GetGameMode()==GameMode.Normal || SharedData.GetGameMode()==GameMode.Hell) 
				&& !SharedData.IsEventStage() && !SharedData.IsDailyStage() && !SharedData.IsEventRandomStage()) 
        {
            stage = SharedData.stageIndex;
        }
        else
        {
			stage =  CommonUtil.GetNextStageIndex(FriendManager.myData.stage);
        }
		
		// For example, 30105 gives theme 3. A result of 0 becomes 1, and theme 6 becomes 5 while
		// hell is closed.
		int ret= (stage / 10000 ) ;
		
		if(ret == 0)
			ret = 1;
		if(!UnlockManager.isOpenHell() && ret == 6) {
			ret = 5;
		}
		return ret;
	}
	
	void ShowInfo()
	{		
		infoUI.gameObject.SetActive(true);
	}
			
	void OnStepStart(TutorialData data)
	{
		Debug.Log("DungeonSlotList OnStepStart : " + data.step);
		switch(data.step)
		{
		// Tutorial step 201 enables input through the tutorial overlay and enters the first stage.
		case 201:
			TutorialUI.instance.EnableCollision(true);
			UIGrid grid = (UIGrid)GetComponent<UIGrid>();
			GameObject item = grid.GetItem(0);		
			item.SendMessage("ClickEnter",SendMessageOptions.DontRequireReceiver);
			break;
		}
	}
	void OnStepEnd(TutorialData data)
	{	
	}
	
	void LateUpdate()
	{
	}
	
	void onChanged()
	{
		// Marks the panel's widgets as non-static so the panel keeps updating them after a change.
		panel.widgetsAreStatic = false;
	}
}
