/*
 * Switches to the shop scene and, once it has loaded, dispatches UI_OPEN_SHOP with shopTab;
 * eventMethodName picks whether a click or a toggle activation triggers this.
 */
using UnityEngine;

public class OpenShopTab : MonoBehaviour 
{
	public SHOP_TAB		shopTab = SHOP_TAB.GACHA;
	public string		eventMethodName = "OnClick";
	
	
	private void	OnActivate( bool isActive )
	{
		if (isActive && "OnActivate" == eventMethodName) 
		{
			MoveToShop();
		}
	}
	
	private void	OnClick()
	{
		// An empty eventMethodName counts as OnClick.
		if (eventMethodName.Length == 0 || "OnClick" == eventMethodName) 
		{
			MoveToShop();
		}
	}
	
	private void	MoveToShop()
	{
		LobbySceneBase.SwitchSceneAsync( LobbyScene.Shop, false, delegate()
		{			
			CustomEventObj customEventObj = new CustomEventObj(CustomEventObj.UI_OPEN_SHOP);
			customEventObj.arguments.Add("param", shopTab);
			EventManager.Instance.dispatchEvent(customEventObj);
		});	
	}
}
