/*
 * Exchanges honor points for goods in four tiers. A tier button calls SetSendId_n, and CheckData
 * opens the confirm popup only if the player's honor covers the cost. Update then fills the popup
 * text once per selection, and PopupOk sends the exchange request for the chosen tier.
 */
using UnityEngine;
using System;

public class HonorChanging : MonoBehaviour 
{
	public UILabel starLabel;
	public UILabel honorLabel;
	public UILabel changingHonorLabel;
	
	public UIPanel popupPanel;
	public UISprite honorIcon;
	
	/// <summary>
	/// Honor cost per tier, indexed by tier id minus one.
	/// </summary>
	int[] honorNum = new int[]{ 150, 300, 800, 1800 };
	int sendId;
	int star;
	public GameObject main;
	bool popup_update_;
	void OnEnable()
	{
		honorLabel.text = CommonUtil.GetNumFromLanguage(FriendManager.myData.honor);
		
		sendId = 0;
		popup_update_ = true;
	}
	
	void Update()
	{
		if(sendId == 0)
			return;
		// popup_update_ makes the popup text refresh once per selection, not every frame.
		if(!popup_update_)
			return;
		
		// Tier 1 gives 3 stars, and each higher tier adds one, up to 6 for tier 4.
		star = 3 + (sendId - 1);
		starLabel.text = String.Format(Localization.LocalizeStaticCDN("PREFAB73"), star);
		
		changingHonorLabel.text = honorNum[sendId - 1].ToString();
		// Places the icon 5 units past the right edge of the printed cost text.
		CommonUtil.SetLocalPositionX(honorIcon.gameObject, changingHonorLabel.transform.localPosition.x + (float)changingHonorLabel.printSize.x + 5.0f);
		
		popup_update_ = false;
	}
	
	void PopupOk()
	{
		string strSend = "exchangehonorpnt?goods_index=" + sendId.ToString();
		WWWUtil.instance.Get(strSend, main, "onSuccessChangeHonor","LoadTitle",true,true);
	}
	
	void CheckData(int id)
	{
		if(honorNum[id - 1] <= FriendManager.myData.honor)
		{
			popupPanel.gameObject.SetActive(true);
			
			sendId = id;
			popup_update_ = true;
		}
		else
		{
			// Not enough honor: closes this panel, shows the ERROR34 message and clears the
			// selection.
			gameObject.SetActive(false);
			PopupUI.instance.ShowOk(Localization.Localize("ERROR34"), null, string.Empty);
			sendId = 0;
		}
	}
	void SetSendId_1()
	{
		CheckData(1);
	}
	void SetSendId_2()
	{
		CheckData(2);
	}
	void SetSendId_3()
	{
		CheckData(3);
	}
	void SetSendId_4()
	{
		CheckData(4);
	}
}
