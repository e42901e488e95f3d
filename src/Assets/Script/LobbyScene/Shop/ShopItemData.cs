/*
 * Value type holding one shop entry's texts, prices, flags and ids; as a struct, it is copied on
 * assignment.
 */
using UnityEngine;

public struct ShopItemData	
{
	public string name;
	public string desc;
	public string name_fristbuy;
	public string desc_fristbuy;
	public string icon;
	public int price;
	public ITEM_PRICE_TYPE priceType;
	public int discounted_price;
	public int bonus_value;
	public int bonus_coin;
	public string itemid;
	public bool isGift;
	public bool isAlternativeShop;
	public int id;
	public int reference_price_id;
	public int tabIdx;
	public SHOP_SLOT_TYPE slotType;
	public int characterId;
	
	public bool eventItem;	// 이벤트 상품
	public bool eventPackage;	// 패키지 상품
	public bool fristBuy;	// 최초 구입 상품
	
	public string priceString
	{
		get {
			string priceString = price.ToString();
			
			// Store prices are kept in hundredths, so a dot goes before the last two digits: 499
			// becomes "4.99". Other price types show the plain integer.
			if ( ITEM_PRICE_TYPE.APPSTORE == priceType || ITEM_PRICE_TYPE.GOOGLEPLAY == priceType ) 
			{
				priceString = priceString.Insert(priceString.Length-2, ".");
			}
			
			return priceString;
		}
	}
}
