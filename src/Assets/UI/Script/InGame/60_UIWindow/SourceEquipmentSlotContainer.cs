/*
 * Keeps an ordered list of material equipment items mirrored into a fixed array of
 * EquipmentItemSlotBase views: list item i is shown in slot i, and slots past the end of the list
 * are cleared with null. Items are identified by isn. Additions fill the next free slot, and
 * removals compact the list and redraw every slot. After each change, the info object is shown
 * only in EQUIPMENT enchant mode while the list is empty. GetTotalExp sums enhance points from
 * each item's data grade, capped at 100.
 */
using UnityEngine;
using System.Collections.Generic;

public class SourceEquipmentSlotContainer : MonoBehaviour
{
    /// <summary>
    /// Checked by isEvolveFullSlot, separately from the slot-array length that isFullSlot compares
    /// against.
    /// </summary>
    private static int MAX_EVOVLE_SLOT = 1;

    // 진화나 하한이면 하나의 슬롯만 등록되게 한다.
    public EquipmentItemSlotBase[] sourceEquipmentSlot;

    public GameObject infoObj;

    private List<InventoryData> mSourceEquipmentDataList = new List<InventoryData>();

    public List<InventoryData> SourceEquipmentDataList { get { return mSourceEquipmentDataList; } }

    public bool isFullSlot()
    {
        return (mSourceEquipmentDataList.Count == sourceEquipmentSlot.Length);
    }

    public bool isEvolveFullSlot()
    {
        return (mSourceEquipmentDataList.Count == MAX_EVOVLE_SLOT);
    }

    public int GetChacaterCount()
    {
        return mSourceEquipmentDataList.Count;
    }

    void OnEnable()
    {

    }

    void OnDisable()
    {

    }

    /// <summary>
    /// Refuses an item whose isn is already listed; null list entries are skipped, and data itself
    /// must not be null.
    /// </summary>
    public bool AddAble(InventoryData data)
    {
        bool bAddAble = true;

        for (int i = 0; i < mSourceEquipmentDataList.Count; i++)
        {
            if (mSourceEquipmentDataList[i] != null &&
				mSourceEquipmentDataList[i].isn == data.isn)
            {
                bAddAble = false;
                break;
            }
        }
        return bAddAble;
    }

    public void AddCharacterSlot(InventoryData data)
    {
        // Precondition: isFullSlot must be false. The item goes into the slot at the current
        // count, so the first item lands in slot 0 and the third in slot 2.
        sourceEquipmentSlot[mSourceEquipmentDataList.Count].SetData(data);
        mSourceEquipmentDataList.Add(data);

        CheckInfoText();
    }

    public void RemoveCharacterSlot(InventoryData data)
    {
        for (int i = 0; i < mSourceEquipmentDataList.Count; i++)
        {
            if (mSourceEquipmentDataList[i] != null &&
				mSourceEquipmentDataList[i].isn == data.isn)
            {
                // Only the first isn match is removed.
                RemoveCharacterSlot(i);
                break;
            }
        }

        CheckInfoText();
    }

    public void RemoveAllCharacterSlot()
    {
        mSourceEquipmentDataList.Clear();

        for (int i = 0; i < sourceEquipmentSlot.Length; i++)
        {
            sourceEquipmentSlot[i].SetData(null);
        }

        CheckInfoText();
    }

    private void RemoveCharacterSlot(int index)
    {
        // Later items shift down by one, so all slots are redrawn. With X, Y, Z and index 0
        // removed, slot 0 shows Y, slot 1 shows Z and slot 2 is cleared.
        mSourceEquipmentDataList.RemoveAt(index);

        for (int i = 0; i < sourceEquipmentSlot.Length; i++)
        {
            if (i < mSourceEquipmentDataList.Count)
            {
                sourceEquipmentSlot[i].SetData(mSourceEquipmentDataList[i]);
            }
            else
            {
                sourceEquipmentSlot[i].SetData(null);
            }
        }

        CheckInfoText();
    }

    public bool IsSelectSlot(InventoryData data)
    {
        bool bSelectSlot = false;

        for (int i = 0; i < mSourceEquipmentDataList.Count; i++)
        {
            if (mSourceEquipmentDataList[i].isn == data.isn)
            {
                bSelectSlot = true;
                break;
            }
        }
        return bSelectSlot;
    }

    public int GetTotalExp(int nTargetGrade)
    {
        int total = 0;
        for (int i = 0; i < mSourceEquipmentDataList.Count; ++i)
        {
            // The grade comes from the item's nested data object rather than from the
            // InventoryData itself.
            total += CharacterDataManager.EnhanceDatas.GetEnhancePoint(nTargetGrade, mSourceEquipmentDataList[i].data.grade);
        }

        // Example: points of 60 and 50 sum to 110 and are returned as 100; a sum of 45 is returned
        // unchanged.
        int maxExp = 100;

        if (total <= maxExp)
            return total;

        if (total > maxExp)
            return maxExp;

        return total;
    }

    void CheckInfoText()
    {
        // In other modes, infoObj is left untouched.
        if (EnchantMain.mode == EnchantMain.ENCHANT_MODE.EQUIPMENT)
        {
            infoObj.SetActive(mSourceEquipmentDataList.Count <= 0);
        }
    }
}
