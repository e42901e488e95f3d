/*
 * Shows one equipment summon entry: icon, grade, name, a have/need count, a description, a
 * disabled overlay and a new marker. It is filled either from owned SummonsData or from a bare
 * index and need count for a placeholder. Clicking the icon opens a tooltip. OnSummon dispatches a
 * UI_SUMMONS_EQUIPMENT_CLICK event and clears the new flag.
 */
using UnityEngine;

public class SummonsEquipmentSlot : MonoBehaviour {

    /// <summary>
    /// possibleSummonText is used once haveCount reaches the needed count; impossibleSummonText is
    /// used below it.
    /// </summary>
    private const string possibleSummonText = "[FFFD52]{0}/{1}[-]";
    private const string impossibleSummonText = "[FFFFFF]{0}/{1}[-]";

    public UITexture _texture;
    public UILabel gradeLabel;
    public UILabel nameLabel;
    public UILabel countLabel;
    public UILabel descLabel;
    public UIButton summonButton;

    public UISprite disableSprite;
    public UISprite spriteNew;

    private int equipIdx_;
    private EquipData equipData_;

    protected SummonsData data_;

	public SummonsData data {
		get { return data_; }
		set { SetData(value); }
	}

	public void SetData(SummonsData data, bool isDisable = false) {
		data_ = data;
        equipIdx_ = data.rewardIndex;
		equipData_ = EquipDataManager.GetEquipData(data.rewardIndex);
		UpdateUI();
	}

    /// <summary>
    /// Builds a placeholder with haveCount 0, so the count always renders in the impossible format
    /// unless the needed count is 0 or less.
    /// </summary>
    public void SetData( int equipmentIndex_, int rewardCount_ ) {
        data_ = new SummonsData();
        data_.haveCount = 0;
        data_.rewardIndex = equipmentIndex_;
        data_.needCount = rewardCount_;

        equipData_ = EquipDataManager.GetEquipData( equipmentIndex_ );
        equipIdx_ = equipmentIndex_;

        UpdateUI();
    }

	/// <summary>
	/// When the equip lookup fails, the icon is left as it was and the labels are blanked. The new
	/// marker reads the stored summons data rather than data_, because placeholder data never
	/// carries an isNew flag.
	/// </summary>
	protected virtual void UpdateUI() {
		if(equipData_ != null) {
			CommonUtil.SetExtendEquipTexture(_texture, equipData_.iconpath);
		}

		gradeLabel.text = equipData_ != null ? Localization.LocalizeStaticCDN("KB_COMMON114") + equipData_.grade : string.Empty;

		nameLabel.text = equipData_ != null ? equipData_.name : string.Empty;

		countLabel.text = GetCountText(data_.haveCount, data_.needCount);
		descLabel.text = equipData_ != null ? EquipData.Desc(equipData_) : string.Empty;

		bool state = !FriendManager.EnableSummonEquipment(equipIdx_);
        disableSprite.gameObject.SetActive(state);

        SummonsData sdta = FriendManager.GetEquipmentSummonsData( data_.rewardIndex );
        spriteNew.gameObject.SetActive(sdta != null && sdta.haveCount > 0 && sdta.isNew );
    }

	/// <summary>
	/// For example, 3 of 5 uses impossibleSummonText, while 5 of 5 and 6 of 5 use
	/// possibleSummonText.
	/// </summary>
	private string GetCountText(int haveCount, int rewardCount) {
		if(haveCount < rewardCount) {
			return string.Format(impossibleSummonText, haveCount, rewardCount);
		}
		return string.Format(possibleSummonText, haveCount, rewardCount);
	}

	public void OnSummonsButton() {
        SummonsUI.ShowEquipment( data_.rewardIndex, data_.needCount, data_.haveCount, null, string.Empty );
	}

	public void OnClickIcon() {
        if(equipData_ != null) {
            string tooltipHeader = string.Empty;
            if( equipData_.isLegendary )
                tooltipHeader = string.Format( Localization.Localize("TOOLTIP1"), equipData_.name );
            else
                tooltipHeader = string.Format( Localization.Localize("TOOLTIP0"), equipData_.grade, equipData_.name );

            string tooltipDesc = EquipData.Desc(equipData_);

            TooltipUI.Show( tooltipHeader, tooltipDesc, transform.position.x, transform.position.y, 53f, TextAnchor.UpperLeft );
            AudioManager.PlaySFX("click_01", 0f);
        }
	}

    /// <summary>
    /// The new flag is cleared both on screen and in FriendManager, and only if the marker was
    /// showing.
    /// </summary>
    void OnSummon() {

        CustomEventObj evt = new CustomEventObj( CustomEventObj.UI_SUMMONS_EQUIPMENT_CLICK );
        evt.arguments.Add("equipment", equipIdx_ );
        SingletonMono<EventManager>.Instance.dispatchEvent(evt);

        if( spriteNew.gameObject.activeSelf ) {
            spriteNew.gameObject.SetActive( false );
            FriendManager.SetSummonEquipmentNew( equipIdx_, false );
        }
    }
}
