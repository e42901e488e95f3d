/*
 * Settings screen built on ConfigUI. It shows one option panel per tab, sets the title, fills the
 * language and user ID labels once, and closes the customer service web view through the back key
 * or OnBack. It registers itself with LobbySceneBase as the Setting sub scene and starts inactive.
 */
using UnityEngine;

public class SettingMain : ConfigUI
{
	[SerializeField]
	public GameObject accountOptionPanel;

	[SerializeField]
	public GameObject infoPanel;

	[SerializeField]
	public GameObject languageOptionPanel;

	[SerializeField]
	public GameObject pushOptionPanel;

	[SerializeField]
	public GameObject buttonKorean;

	[SerializeField]
	public UILabel uiLabelLanguage;

	[SerializeField]
	public UILabel uiLabelLanguageFront;

	[SerializeField]
	public UILabel uiLabelUserID;

	[SerializeField]
	public SampleWebView webView;

	[SerializeField]
	public UILabel titleLabel;

	[SerializeField]
	public UIButton csCloseButton;

	[SerializeField]
	public UICustomCheckbox[] uiCustomCheckBoxArr;

	private GameObject enablerObject;

	private bool isFirstRun = true;

	private void Awake()
	{
		// The object is hidden and its first child switched on, so enabling this object later
		// shows the content; the child is kept in enablerObject for the OnEnable check.
		base.gameObject.SetActive(false);
		enablerObject = base.gameObject.transform.GetChild(0).gameObject;
		enablerObject.SetActive(true);
		LobbySceneBase.instance.SetSubScene(LobbyScene.Setting, base.gameObject);
	}

	private void OnEnable()
	{
		// Labels are filled once, on the first enable where the child is active in the hierarchy.
		if (isFirstRun && enablerObject.activeInHierarchy)
		{
			if (null != uiLabelLanguageFront)
			{
				uiLabelLanguageFront.text = Localization.LocalizeStaticCDN("LANGUAGE1");
				uiLabelLanguage.text = Localization.LocalizeStaticCDN("LANGUAGE1");
			}
			uiLabelUserID.text = FriendManager.myData.userid;
			isFirstRun = false;
		}
	}

	private void OnBack()
	{
		CloseCS();
	}

	private void Update()
	{
		// In game the back key just hides the screen; in the lobby it only closes the web view,
		// and only when one is loaded.
		if (CommonUtil.IsBackKeyPressed(base.gameObject))
		{
			if (CommonUtil.IsInGame())
			{
				base.gameObject.SetActive(false);
			}
			else if (webView.IsLoaded())
			{
				CloseCS();
			}
		}
	}

	protected override void OnSelectTab(int tabIdx)
	{
		// Tabs 1 to 5 each show one panel, and tab 10 shows the web view's close button; any other
		// index hides them all. Tab 5 keeps the earlier title.
		gameOptionPanel.SetActive(tabIdx == 1);
		accountOptionPanel.SetActive(tabIdx == 2);
		infoPanel.SetActive(tabIdx == 3);
		languageOptionPanel.SetActive(tabIdx == 4);
		pushOptionPanel.SetActive(tabIdx == 5);
		csCloseButton.gameObject.SetActive(tabIdx == 10);
		if (!(null == titleLabel))
		{
			switch (tabIdx)
			{
			case 1:
				titleLabel.text = Localization.LocalizeStaticCDN("PREFAB7");
				break;
			case 2:
				titleLabel.text = Localization.LocalizeStaticCDN("PREFAB100");
				break;
			case 3:
				titleLabel.text = Localization.LocalizeStaticCDN("PREFAB5");
				break;
			case 4:
				titleLabel.text = Localization.LocalizeStaticCDN("LANGUAGE1");
				break;
			case 10:
				titleLabel.text = Localization.LocalizeStaticCDN("PREFAB14");
				break;
			}
		}
	}

	public void SetStartTab(int tabIdx)
	{
		// tabIdx is 1-based: tabIdx 2 marks box 1 as starting and checked, and clears the start
		// flag on the others.
		for (int i = 0; i < uiCustomCheckBoxArr.Length; i++)
		{
			if (i == tabIdx - 1)
			{
				uiCustomCheckBoxArr[tabIdx - 1].startsChecked = true;
				uiCustomCheckBoxArr[tabIdx - 1].isChecked = true;
			}
			else
			{
				uiCustomCheckBoxArr[i].startsChecked = false;
			}
		}
	}

	private void ClickCS()
	{
		Plugins.FenretoS.ShowCSView();
	}

	private void CloseCS()
	{
		// Closing the web view returns to tab 3.
		if (webView.IsLoaded())
		{
			webView.Hide();
			OnSelectTab(3);
		}
	}
}
