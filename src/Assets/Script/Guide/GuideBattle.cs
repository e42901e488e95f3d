/*
 * Popup that explains one of three battle modes across pages, filling the title, description
 * lines, images and an optional point line from localization keys built from mode and page. Show
 * opens it through the shared instance and checks the checkbox for the page. UpdateBattleGuideUI
 * redraws another page. Page 3 is the reward page and moves the second description aside to make
 * room for a reward icon.
 */
using UnityEngine;

public class GuideBattle : AbstractPopupUI<GuideBattle>
{
	public enum Category
	{
		BattleSuvivor = 1,
		BattleTeam,
		BattleBoss,
	}
	
	public UICustomCheckbox[] _checkBoxPages;	
	public UILabel _descTitle;
	public UILabel _desc1;
	public UILabel _desc2;
	public UILabel _desc3;
	public UILabel _descPoint;
    public UISprite _descSprite;
    public UISprite _rewardSprite;
    public UITexture _itemTexture;
	public UISprite _descPointSprite;
    public GameObject _VSLabel;

    public static Category CurrentCategory
    {
        // Reads the shared popup instance, so it reflects the last category passed to Show.
        get { return instance._currentCategory;}
    }

	private Category _currentCategory;
	
	public static void Show(Category category, int page)
	{
		instance.OnShow(category, page);
	}
	
    void Start()
    {
        for (int i = 0; i < _checkBoxPages.Length; ++i)
        {
            UILabel checkBoxLabel = _checkBoxPages[i].GetComponentInChildren<UILabel>();
            if (checkBoxLabel != null)
            {
                // Tab labels use zero-based keys, so the first box gets GUIDE0.
                checkBoxLabel.text = Localization.Localize("GUIDE"+i);
            }
        }
    }

	protected void OnShow(Category category, int page)
	{
        switch(category)
        {
            case Category.BattleSuvivor:
            case Category.BattleTeam:
            case Category.BattleBoss:
                _currentCategory = category;
                break;
            // An unknown category returns before the popup is shown.
            default:
                return;
        }

        base.OnShow(null, string.Empty);

        UpdateUI(page);

        // page is 1-based and its checkbox is at page - 1, so page must be between 1 and the
        // number of checkboxes.
        _checkBoxPages[page-1].isChecked = true;
	}
	
	public static void UpdateBattleGuideUI(int page)
	{
		instance.UpdateUI(page);
	}
	
	void UpdateUI(int page)
	{
		bool reward = (page == 3);

        _rewardSprite.gameObject.SetActive(reward);
        // On the reward page, _desc2 moves right and narrows by the reward sprite's x scale. With
        // _desc1 at x 10, width 400 and scale 80, _desc2 sits at x 90 with width 320. Other pages
        // restore _desc1's position and width.
        SetLablePos(_desc2, _desc1.transform.localPosition.x, _desc1.lineWidth, _rewardSprite.transform.localScale.x, reward);

        _VSLabel.gameObject.SetActive(_currentCategory == Category.BattleTeam && page == 1);

		string sFormat = string.Empty;

		switch(_currentCategory)
		{
			case Category.BattleSuvivor:
                _descSprite.spriteName = page == 1 ? "survivor_img_1" : page == 2 ? "tip_01" : "tip_04";
                if (reward)
                    _rewardSprite.spriteName = "icon_honor_UPs03";

                // For page 2, this builds the keys SURVIVOR_DESC_2_0 through SURVIVOR_DESC_2_4.
                sFormat = "SURVIVOR_DESC_" + page;
				break;
			case Category.BattleTeam:
                _descSprite.spriteName = page == 1 ? "pvp_img_2" : page == 2 ? "tip_02" : "tip_05";
                if (reward)
                    _rewardSprite.spriteName = "icon_honor_UPs02";

                sFormat = "TEAMBATTLE_DESC_" + page;
				break;
			case Category.BattleBoss:                
                _descSprite.spriteName = page == 1 ? "img_boss_" + FriendManager.myData.boss_id : page == 2 ? "tip_03" : "tip_06";
                if (reward)
                    _rewardSprite.spriteName = "icon_honor_UPs";
                
                sFormat = "BOSSBATTLE_DESC_" + page;
				break;
		}
		
		_descTitle.text = Localization.Localize(sFormat + "_0");
		_desc1.text = Localization.Localize(sFormat + "_1");
		_desc2.text = Localization.Localize(sFormat + "_2");
		_desc3.text = Localization.Localize(sFormat + "_3");
        
		_descPoint.text = Localization.Localize(sFormat + "_4");
        // The point line and its sprite are shown only when the localized text is non-empty and
        // differs from its own key.
        bool isData = !string.IsNullOrEmpty(_descPoint.text) && _descPoint.text != sFormat + "_4";
        _descPointSprite.gameObject.SetActive(isData);
        _descPoint.gameObject.SetActive(isData);
	}

    void SetLablePos(UILabel lable, float orgX, int orgLineWidth, float offsetX, bool move)
    {
        if(move)
        {
            lable.lineWidth = orgLineWidth - (int)offsetX;
            lable.transform.localPosition = new Vector3(orgX + offsetX, lable.transform.localPosition.y, lable.transform.localPosition.z);
        }
        else
        {
            lable.lineWidth = orgLineWidth;
            lable.transform.localPosition = new Vector3(orgX, lable.transform.localPosition.y, lable.transform.localPosition.z);
        }
    }

	void OnClickClose()
	{
		base.OnClose();
	}
}
