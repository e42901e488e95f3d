/*
 * One entry in the set list. SetData only stores the item id. The icon, grade, name and
 * description load the first time OnVisible reports the entry as visible, and isInit_ stops later
 * loads.
 */
using UnityEngine;

public class SetItemListSlot : MonoBehaviour {

	public UITexture iconTexture;
	public UILabel gradeLabel;
	public UILabel nameLabel;
	public UILabel descLabel;
	
	private int itemId_;
	private bool isInit_;
	
	void OnVisible(bool visible) {
		if (false == isInit_) {
			if (true == visible) {
				UpdateUI();
			}
		}
	}
	
	void UpdateUI() {
		
		isInit_ = true;
		
		EquipData data = EquipDataManager.GetEquipData(itemId_);
		
		// The icon texture is loaded from the asset bundle path in the equipment data.
		iconTexture.mainTexture = AssetBundleLoader.Load(data.iconpath, typeof(Texture)) as Texture;
		gradeLabel.text = Localization.LocalizeStaticCDN ("KB_COMMON114") + data.grade;
		nameLabel.text = data.name;
		descLabel.text = data.description;
	}
	
	void SetData( int itemId ) {
		itemId_ = itemId;
	}
}
