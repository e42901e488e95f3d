/*
 * Forwards activation of a tab toggle to eventListener as a ClickTab message carrying shopTab;
 * deactivation is ignored, and so is a listener without ClickTab.
 */
using UnityEngine;

public class ClickShopTab : MonoBehaviour 
{
	public GameObject	eventListener;
	public SHOP_TAB		shopTab		= SHOP_TAB.GACHA;

	private void	OnActivate( bool isActive )
	{
		if (isActive) 
		{
			eventListener.SendMessage("ClickTab", shopTab, SendMessageOptions.DontRequireReceiver);
		}
}
}
