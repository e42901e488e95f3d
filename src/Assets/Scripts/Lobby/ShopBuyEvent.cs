using UnityEngine;

// 로비의 첫 구매 이벤트 알림: 첫 결제 보너스 기간(FriendManager.myData.isFirstBuy)이면 알림 창을 띄우고,
// 상점 가기를 누르면 상점의 크리스탈 탭으로 간다.
public class ShopBuyEvent : MonoBehaviour
{
	public GameObject popupObject;

	public void ShowFirstBuy()
	{
		popupObject.SetActive(FriendManager.myData.isFirstBuy);
	}

	void ClickClose()
	{
		popupObject.SetActive(false);
	}

	void ClickGoShop()
	{
		popupObject.SetActive(false);

		LobbySceneBase.SwitchSceneAsync(LobbyScene.Shop, false, delegate()
		{
			CustomEventObj evt = new CustomEventObj(CustomEventObj.UI_OPEN_SHOP);
			evt.arguments.Add("param", SHOP_TAB.CASH);
			SingletonMono<EventManager>.Instance.dispatchEvent(evt);
		});
	}
}
