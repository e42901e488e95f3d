/*
 * Shows a shop item's price and currency icon: SetPrice activates the object, CASH prices get the
 * crystal icon and any other type the heart icon, and Hide deactivates it.
 */
using UnityEngine;

public class RewardPriceInfo : MonoBehaviour {
	public UISprite priceSprite;
	public UILabel priceLabel;
	
	public void Hide()
	{
		gameObject.SetActive(false);
	}
	
	public void SetPrice(ShopItemData data)
	{
		gameObject.SetActive(true);
		// A positive discounted price replaces the list price, e.g. price 100 with discount 80
		// shows 80.
		if(0 < data.discounted_price)
		{
			priceLabel.text = data.discounted_price.ToString();
		}
		else
		{
			priceLabel.text = data.price.ToString();
		}
		
		if(data.priceType == ITEM_PRICE_TYPE.CASH)
			CommonUtil.SetSprite(priceSprite, "ico_Crystal");	
		else
			CommonUtil.SetSprite(priceSprite, "ico_heart");	
	}
}
