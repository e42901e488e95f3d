using UnityEngine;

// 이벤트 던전이 열렸을 때 한 번 보여 주는 소개 팝업: 이벤트 던전 버튼을 가리키고, 닫으면 다시 보이지 않는다.
// 소개 글의 문자열 키와 본 기록의 PlayerPrefs 키는 EventDungeonName.GetEventDungeonPlayfabKey 다.
public class EventDungeonIntroPopupUI : AbstractPopupUI<EventDungeonIntroPopupUI>
{
	public UILabel descLabel;
	public Transform arrow;		// 이벤트 던전 버튼을 가리키는 화살표

	private string key_;
	private GameObject targetButton_;

	public static void Show(string key, GameObject targetButton)
	{
		instance.ShowPopup(key, targetButton);
	}

	void ShowPopup(string key, GameObject targetButton)
	{
		key_ = key;
		targetButton_ = targetButton;

		OnShow();

		descLabel.text = Localization.Localize(key);
		if (null != arrow && null != targetButton)
		{
			arrow.position = targetButton.transform.position;
		}
	}

	// 봤다고 기록하고 닫는다.
	void ClickClose()
	{
		PlayerPrefs.SetInt(key_, 1);
		PlayerPrefs.Save();
		OnClose();
	}

	// 이벤트 던전 버튼을 누른 것과 같이 한다.
	void ClickGo()
	{
		GameObject target = targetButton_;
		ClickClose();
		if (null != target)
		{
			target.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		}
	}

	void Update()
	{
		if (CommonUtil.IsBackKeyPressed(gameObject))
		{
			ClickClose();
		}
	}
}
