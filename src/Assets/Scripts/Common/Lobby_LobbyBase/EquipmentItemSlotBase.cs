/*
 * Equipment slot that shows an inventory item's icon, grade, name, enchant level and description.
 * When no item is assigned it shows the empty-slot object instead. SetData and RemoveData store
 * the item and redraw. A click on a filled slot sends a UI_CLICK_ENHANCE_EQUIP event carrying the
 * item.
 */
using UnityEngine;

public class EquipmentItemSlotBase : MonoBehaviour
{
    public UILabel _labelName;
    public UILabel _labelDesc;
    public UILabel _labelEnchantLevel;
    public UITexture _texIcon;
    public UIImageGauge _guageGrade;
    public GameObject baseSlotObject;
    public GameObject emptySlotObject;
    public GameObject enhanceObject;


    InventoryData _item;

    /// <summary>
    /// Unlike SetData, the setter only stores the item and does not redraw the slot.
    /// </summary>
    public InventoryData item
    {
        get
        {
            return _item;
        }
        set
        {
            _item = value;
        }
    }

    public void SetData(InventoryData data)
    {
        _item = data;
        UpdateUI();
    }

    public void RemoveData()
    {
        _item = null;
        UpdateUI();
    }

    void Refresh()
    {
        UpdateUI();
    }

    void UpdateUI()
    {
        // A null item shows only the empty-slot object and skips every other widget.
        if (_item == null)
        {
            baseSlotObject.SetActive(false);
            emptySlotObject.SetActive(true);
            return;
        }

        baseSlotObject.SetActive(true);
        emptySlotObject.SetActive(false);

        CommonUtil.SetExtendEquipTexture(_texIcon, _item.data.iconpath);

        if (_guageGrade != null)
        {
            _guageGrade.SetCount(_item.data.grade);
        }

        if (_labelName != null)
        {
            _labelName.text = _item.data.name;
        }
        // Only enhanceObject is null-checked, yet _labelEnchantLevel is written here, so it must
        // be assigned whenever enhanceObject is. At level 0 the text is "+0" but the object is
        // hidden.
        if (enhanceObject != null)
        {
            _labelEnchantLevel.text = string.Format("+{0}", _item.enchant_lv);
            enhanceObject.SetActive(_item.enchant_lv > 0);
        }
        if (_labelDesc != null)
        {
            // Each " / " separator in the description becomes a line break. The description is
            // hidden for items in the EnchantItem category.
            _labelDesc.text = EquipData.Desc(_item).Replace(" / ", "\n");
            _labelDesc.gameObject.SetActive(_item.data.mainCategory != EquipmentCategory.EnchantItem);
        }
    }

    void OnClick()
    {
        // An empty slot does not react to clicks.
        if (_item == null) return;

        CustomEventObj ev = new CustomEventObj(CustomEventObj.UI_CLICK_ENHANCE_EQUIP);
        ev.arguments.Add("data", _item);
        SingletonMono<EventManager>.Instance.dispatchEvent(ev);
    }
}
