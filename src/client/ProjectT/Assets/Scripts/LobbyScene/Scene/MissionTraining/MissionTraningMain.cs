/*
 * Scene controller for mission training. Each enable flags a request, and the next Update sends
 * getmissionlist. onSuccess has MissionManager parse the response, rebuilds the id-sorted tutorial
 * list, picks the first mission not both accomplished and rewarded, and refreshes the bottom strip
 * and detail labels. If that mission is accomplished but unrewarded, a reward request and popup
 * follow. Closing the popup marks the mission rewarded and SetNextMission advances, and the strip
 * animation ends in OnBottomMoveActionEnd with another reward check. Finished rewards are thus
 * claimed one after another, and an all-clear popup finally returns to the previous scene.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[SceneMainAttribute(LobbyScene.MissionTraining)]
public class MissionTraningMain : SceneMain<MissionTraningMain>
{
    public RewardIcon m_rewardIcon;
    public UILabel m_rewardLabel;
    public UILabel m_missionTitle;
    public UILabel m_missionDesc;

    public UILabel m_missionCount;    
    public UILabel m_totalProgressLabel;
    public UIButton m_quickLinkButton;

    public MissionTraningBottomView m_bottomView;    

	List<MissionData> m_missionList;
    /// <summary>
    /// Index into m_missionList of the current mission, or -1 when none is chosen.
    /// </summary>
    int m_missionIndex = -1;
    /// <summary>
    /// Set by OnEnable, so the list request goes out from the next Update.
    /// </summary>
    bool isRequested_ = false;
	/// <summary>
	/// True only after a list response arrives. SetMissionList does nothing without it.
	/// </summary>
	bool isDataReceived_ = false;
    /// <summary>
    /// Set once every mission is rewarded. UpdateUI then shows full progress and disables the quick
    /// link.
    /// </summary>
    bool isAllClear = false;

    public MissionData GetNowMission()
    {
        if(m_missionIndex >= 0 && m_missionIndex < m_missionList.Count)        
            return m_missionList[m_missionIndex];

        return null;
    }

    protected override void Awake()
    {
		base.Awake();
        m_missionList = new List<MissionData>();       
    }
	
	void OnDestroy()
	{		
        m_missionList.Clear();   		
	}

    protected override void OnEnable()
    {
        base.OnEnable();
        isAllClear = false;
        m_quickLinkButton.isEnabled = false;
        isRequested_ = true;
    }
	
	void OnDisable()
	{

	}

    void Update()
    {
        // The request is sent once per enable, because the flag is cleared right after.
        if (isRequested_)
        {
            SendGetMissionList();
            isRequested_ = false;
        }

        // Escape returns to the previous lobby scene.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            LobbySceneBase.instance.SwitchToPrevScene();
        }
    }
	
	void SendGetMissionList()
	{
        // Cleared before each request so stale data is not reused while the reply is pending.
        isDataReceived_ = false;
        string url = "getmissionlist?sid=" + FriendManager.myData.sid;
        // Replies arrive by message name: success goes to onSuccess, and the failure callback is
        // named LoadTitle.
        WWWUtil.instance.Get(url, gameObject, "onSuccess", "LoadTitle");
    }

    void onSuccess(string text)
    {
        isDataReceived_ = true;

        // Order matters: the manager parses the response before SetMissionList reads it. The index
        // chosen there then feeds the bottom strip, the labels and the reward check.
        MissionManager.ReceiveMissionList(text);
        SetMissionList();
        m_bottomView.UpdateUI(m_missionList, m_missionIndex);
        UpdateUI(m_missionIndex);
        CheckMissionReward();
    }

    void SendGetReward(int mission_id)
    {
        string url = "getmissionreward?sid=" + FriendManager.myData.sid;
        url += "&id=" + mission_id;
        WWWUtil.instance.Get(url, gameObject, "onSuccessReward", "LoadTitle", false);            
    }

    void onSuccessReward(string text)
    {
        bool level_up;
        bool is_contents;
        List<KeyValuePair<REWARD_TYPE, int>> reward = new List<KeyValuePair<REWARD_TYPE, int>>();

        // The parser fills level_up and the reward list. The popup's second line appears only on
        // level up, and closing the popup calls OnCloseRewardPanel.
        MissionList.ParseSuccessReward(text, gameObject, out level_up, out is_contents, reward);
        RewardItemUI.ShowList(Localization.Localize("MISSION7"), level_up ? Localization.Localize("MISSION8") : "",
            reward, gameObject, "OnCloseRewardPanel");      
        reward.Clear();       
        AudioManager.PlaySFX("mission_reward");
    }

    /// <summary>
    /// Orders missions by ascending id.
    /// </summary>
    int SortByIndex(MissionData d1, MissionData d2)
    {
        if (d1.id < d2.id)
            return -1;
        else
            return 1;
    }

    void SetMissionList()
    {
        // Reset first, so that a missing response leaves the index at -1.
        m_missionIndex = -1;

        if (!isDataReceived_)
            return;

        m_missionList.Clear();
        // Replaces the list with the manager's tutorial missions.
        m_missionList = MissionManager.GetMissionDataList((int)MissionType.TutorialMission);
        if (m_missionList.Count > 0)
        {
            int allClearCount = 0;
            
            bool isRewardAll = true;
            m_missionList.Sort(SortByIndex);
            
            // Walks the missions in id order. Rewarded missions count as cleared and are skipped.
            // The first one either unaccomplished, or accomplished but unrewarded, becomes
            // current. E.g. [done+rewarded, done, not done] gives index 1 and allClearCount 1.
            for (int i = 0; i < m_missionList.Count; ++i)
            {
                bool isAccomplish = m_missionList[i].accomplish_yn;
                bool isReward = m_missionList[i].reward_yn;

                if (isAccomplish)
                {
                    if(isReward)
                    {                     
                        allClearCount += 1;
                        continue;
                    }
                    else
                    {
                        m_missionIndex = i;
                        break;
                    }
                }
                else
                {                    
                    m_missionIndex = i;
                    break;
                }
            }

            // 보상을 모두 획득하고 YES눌러서 나가기 연출 보강. 213
            if (allClearCount == m_missionList.Count)
            {
                // Every mission is rewarded: point at the last one so the labels still have a
                // mission, then show the all-clear popup whose OK leaves the scene.
                m_missionIndex = allClearCount - 1;
                isAllClear = true;

                if(isRewardAll)
                    PopupUI.instance.ShowOk(Localization.Localize("MISSION_TRAINING3"), gameObject, "OnAllClear");
            }            
        }                
    }

    void CheckMissionReward()
    {
		// Asks for a reward only when the current mission is accomplished and unrewarded.
		// Otherwise the chain stops until the player acts.
		MissionData mission = GetNowMission();
        if (mission != null && mission.accomplish_yn && !mission.reward_yn)
        {	
			SendGetReward(mission.id);            
        }
    }

    public void UpdateUI(int index)
    {
        // Any index can be shown, such as a touched cell, while m_missionIndex keeps tracking the
        // current mission.
        MissionData mission = (index > -1 && index < m_missionList.Count) ? m_missionList[index] : null;
        if (mission != null)
        {
            int maxCount = GetMaxProgressCount(mission);

            if (isAllClear)
            {
                m_missionDesc.text = string.Format(Localization.Localize("MISSION_TRAINING1"), mission.desc);                
                // When all clear, progress is shown as max of max, not the stored count.
                m_missionCount.text = string.Format(Localization.Localize("MISSION_TRAINING4"), maxCount, maxCount);
                m_quickLinkButton.isEnabled = false;
            }
            else
            {            
                m_missionDesc.text = string.Format(Localization.Localize("MISSION_TRAINING1"), mission.desc);
                m_missionCount.text = string.Format(Localization.Localize("MISSION_TRAINING4"), mission.acc_cnt, maxCount);                
                
                // The quick link is enabled only while the current mission is shown and its
                // quick_link is positive.
                m_quickLinkButton.isEnabled = mission.quick_link > 0 && mission.id == GetNowMission().id;
            }

            m_missionTitle.text = mission.title;
            m_rewardIcon.ShowSpriteIcon((REWARD_TYPE)mission.reward_type, mission.reward_qty);
            m_rewardLabel.text = GetRewardText(mission.reward_type, mission.reward_qty);      

            UpdateGuideButton(mission);

            Vector2 size = CommonUtil.CalculatePrintedSize(m_rewardLabel);
            // The reward icon sits left of the label at label x minus half the printed width
            // (capped at 330) minus 45. E.g. a label at 0 with width 200 puts the icon at -145.
            CommonUtil.SetLocalPositionX(m_rewardIcon.gameObject, m_rewardLabel.gameObject.transform.localPosition.x - Mathf.Min(330.0f, size.x) / 2.0f - 45.0f);

            if (mission.reward_type == (int)REWARD_TYPE.CHARACTER)
            {
                CommonUtil.SetLocalScale(m_rewardIcon.GetCurrentSprite().gameObject, 80, 80);                
            }
        }

        if(m_missionList.Count > 0 && m_missionIndex > -1 && m_missionIndex < m_missionList.Count)
        {
            // Overall progress always uses the current mission's 1-based position, e.g. index 2 of
            // 7 shows 3 and 7, even when a different mission's details are shown.
            m_totalProgressLabel.text = string.Format(Localization.Localize("MISSION_TRAINING2"), m_missionIndex + 1, m_missionList.Count);                    
        }
    }

    /// <summary>
    /// Currency-type rewards show the bare quantity. Character rewards treat qty as a character id
    /// for grade and name. Every other type uses the shared formatter.
    /// </summary>
    string GetRewardText(int rewardtype, int qty)
    {
        switch (rewardtype)
        {
            case (int)REWARD_TYPE.MONEY:
            case (int)REWARD_TYPE.CRYSTAL:
            case (int)REWARD_TYPE.TP:
            case (int)REWARD_TYPE.JPCRYSTAL:
                return qty.ToString();               

            case (int)REWARD_TYPE.CHARACTER:                                
                return string.Format(Localization.Localize("LOBBY_CN7"), CharacterDataManager.GetCharacterGrade(qty), CharacterDataManager.GetCharacterName(qty));
                

            default:
                return CommonUtil.GetRewardText((REWARD_TYPE)rewardtype, qty, qty);                
        }
    }
    
    /// <summary>
    /// Campaign survival, defence and ambush missions need one completion. Others use cond2, or
    /// cond1 when cond2 is zero, e.g. cond1 5 and cond2 0 give 5.
    /// </summary>
    int GetMaxProgressCount(MissionData mission)
    {
        if(mission == null)
        {
            Debug.LogWarning("mission is null.");
            return 0;
        }

        switch (mission.mission_type)
        {
            case (int)MissionType.CampaignSurvival:
            case (int)MissionType.CampaignDefenser:
            case (int)MissionType.CampaignAmbush:
                return 1;
            default:
                break;
        }

        int maxCount = mission.cond2;
        if (maxCount == 0)
            maxCount = mission.cond1;

        return maxCount; 
    }

    void UpdateGuideButton(MissionData mission)
    {
        if (mission == null)
        {
            Debug.LogWarning("mission is null.");
            return;
        }
    }

    /// <summary>
    /// Called after a reward popup closes. Stepping exactly one past the end moves back to the last
    /// mission, sets all clear and offers the exit popup. Otherwise the strip animates forward, the
    /// labels update, and the next reward check waits for the move to finish.
    /// </summary>
    void SetNextMission()
    {        
        m_missionIndex += 1;

        // 임무 다 끝났을 경우. 보상 받는 중간에 끝나면.
        //
        if(m_missionIndex >= m_missionList.Count)
        {
            if (m_missionIndex == m_missionList.Count)
            {
                Debug.Log("mission all clear.");
                // last item not update. so minus one.
                //
                m_missionIndex -= 1;
                isAllClear = true;
                UpdateUI(m_missionIndex);       
                
                PopupUI.instance.ShowOk(Localization.Localize("MISSION_TRAINING3"), gameObject, "OnAllClear");
            }
            else
            {
                Debug.LogWarning("mission index is big than mission list count.");
            }            
            return;
        }

        m_bottomView.ActionMovePanel(m_missionIndex);        
        UpdateUI(m_missionIndex);
    }

    bool IsMissionAllClear()
    {
        MissionData mission = GetNowMission();

        if (mission != null)
        {
            bool isMaxIndex = m_missionIndex == m_missionList.Count;
            bool isAllClear = (mission.accomplish_yn && mission.reward_yn);

            return isMaxIndex && isAllClear;
        }

        return false;
    }

	/// <summary>
	/// Jumps to the content given by the current mission's quick_link type.
	/// </summary>
	void OnClickLinkMission()
	{			
        MissionData mission = GetNowMission();
        if (mission != null)
        {
            MissionManager.ViewQuickChanageLevel((QuickLinkType)mission.quick_link);
        }
        else
        {
            Debug.LogWarning("Now mission is null.");
        }
	}

    #region PopupCallback

    /// <summary>
    /// The strip move has finished, so check whether the newly current mission also has an
    /// unclaimed reward.
    /// </summary>
    void OnBottomMoveActionEnd()
    {
        CheckMissionReward();
    }
    /// <summary>
    /// The mission is marked rewarded locally, without fetching the list again, before moving on.
    /// </summary>
    void OnCloseRewardPanel()
    {
        MissionData mission = GetNowMission();
        if (mission != null)
        {
            mission.reward_yn = true;
            SetNextMission();
        }
        else
        {
            Debug.LogWarning("Now mission is null.");
        }        
    }

    /// <summary>
    /// Touching the current cell plays the marker's succ animation. The current mission or any
    /// later one has its details shown, and earlier missions are ignored.
    /// </summary>
    void OnTouchCell(MissionData data)
    {
        if (data == null)
            return;

        if ((data) == (GetNowMission()))
        {
            m_bottomView.m_miniPig.SetAnimation("succ");            
        }

        if (data.id >= GetNowMission().id)
        {            
            int idx = GetMissionIdx(data.id);
            if(idx != -1)
                UpdateUI(idx);
        }
    }

    void OnAllClear()
    {
        LobbySceneBase.instance.SwitchToPrevScene();
    }

    /// <summary>
    /// Linear search by id, returning -1 when no mission matches.
    /// </summary>
    int GetMissionIdx(int id)
    {
        for(int i = 0;i < m_missionList.Count;i++)
        {
            if(m_missionList[i].id == id)
            {
                return i;
            }
        }
        return -1;
    }
    #endregion

}
