/*
 * Reward popup: Show turns its camera on, fills the icon and name, and plays the reward sound. OK
 * turns the camera off and sends OnCloseRewardPanel to the root object.
 */
using UnityEngine;

public class MissionTraningRewardPanel : MonoBehaviour
{
    public RewardIcon m_rewardIcon;
    public UILabel m_itemName;    
    public Camera m_mainCamera;
    public GameObject m_root;

    public void Show(REWARD_TYPE type,int id,int cnt)
    {        
        m_mainCamera.gameObject.SetActive(true);

        m_rewardIcon.ShowSpriteIcon(type, id);
        m_itemName.text = CommonUtil.GetRewardText(type, id, cnt);
        AudioManager.PlaySFX("mission_reward");
    }

    void Awake()
    {       
    }

    void OnClickOk()
    {
        m_mainCamera.gameObject.SetActive(false);
        m_root.SendMessage("OnCloseRewardPanel");
    }
}
