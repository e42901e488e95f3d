/*
 * One mission slot in the bottom strip. Init stores the root object and the mission, then UpdateUI
 * picks the slot sprite and decides whether the reward icon shows. Touching the slot sends its
 * mission to the root as OnTouchCell.
 */
using UnityEngine;

public class MissionTraningCell : MonoBehaviour
{    
    public UISprite m_pieces;    
    public RewardIcon m_reward;
    GameObject m_root;
    MissionData m_missionData;

    public void Init(GameObject root,MissionData data,bool IsCurrent,bool IsNextMission)
    {
        m_root = root;
        m_missionData = data;
        UpdateUI(IsCurrent, IsNextMission);
    }

    public MissionData GetMissionData()
    {
        return m_missionData;
    }

    public void UpdateUI(bool IsCurrent,bool IsNextMission)
    {
        m_reward.ShowSpriteIcon((REWARD_TYPE)m_missionData.reward_type, m_missionData.reward_qty);

        // Character rewards keep unit scale. Every other reward icon is enlarged to 1.5.
        if(m_missionData.reward_type == (int)REWARD_TYPE.CHARACTER)
        {
            CommonUtil.SetLocalScale(m_reward.gameObject, 1, 1);    
        }
        else
        {
            CommonUtil.SetLocalScale(m_reward.gameObject, 1.5f, 1.5f);
        }
        
		// Current wins over cleared: the current mission shows the current sprite even if
		// rewarded. Only unrewarded, non-current slots show their reward, greyed out unless they
		// are the next mission.
		string pieceName = "map_stage_uncharted";
		if(IsCurrent)
		{
			pieceName = "map_stage_current";	
			m_reward.gameObject.SetActive(false);
		}
		else if (m_missionData.reward_yn)
		{
			pieceName = "map_stage_cleared";
			m_reward.gameObject.SetActive(false);
		}	
		else
		{
			m_reward.gameObject.SetActive(true);
			if (!IsNextMission && m_reward.GetCurrentSprite() != null)
			{
                m_reward.GetCurrentSprite().color = Color.gray;
			}
		}

        m_pieces.spriteName = pieceName;
    }

    void OnTouchCell()
    {               
        if (m_root != null)
        {
            m_root.SendMessage("OnTouchCell", m_missionData);
        }
    }
}
