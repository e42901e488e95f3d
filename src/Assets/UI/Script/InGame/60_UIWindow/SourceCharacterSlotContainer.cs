/*
 * Keeps an ordered list of material characters mirrored into a fixed array of SourceCharacterSlot
 * views: list item i is shown in slot i, and slots past the end of the list are emptied. Additions
 * fill the next free slot. Removals by csn compact the list and redraw every slot. After each
 * change, the info object is shown only in NORMAL enchant mode while the list is empty.
 * GetTotalExp sums each material's enhance point for a target grade, capped at 100.
 */
using UnityEngine;
using System.Collections.Generic;

public class SourceCharacterSlotContainer : MonoBehaviour 
{
	/// <summary>
	/// Checked by isEvolveFullSlot, separately from the slot-array length that isFullSlot compares
	/// against.
	/// </summary>
	private static int MAX_EVOVLE_SLOT = 1;
	
	// 진화나 하한이면 하나의 슬롯만 등록되게 한다.
	public SourceCharacterSlot[] sourceCharacterSlot;

    public GameObject infoObj;

    private List<CharacterData> mSourceCharacterDataList = new List<CharacterData>();

    public List<CharacterData> SourceCharacterDataList { get { return mSourceCharacterDataList; } }

    public bool isFullSlot()
    {
        return (mSourceCharacterDataList.Count == sourceCharacterSlot.Length);
    }
	
	public bool isEvolveFullSlot()
	{
		return (mSourceCharacterDataList.Count == MAX_EVOVLE_SLOT);
	}

    public int GetChacaterCount()
    {
        return mSourceCharacterDataList.Count;
    }

    void OnEnable()
	{

	}
	
	void OnDisable()
    {
		
	}

    /// <summary>
    /// Refuses a character whose csn is already listed; null list entries are skipped, and data
    /// itself must not be null.
    /// </summary>
    public bool AddAble(CharacterData data)
    {
        bool bAddAble = true;

        for (int i = 0; i < mSourceCharacterDataList.Count; i++)
        {
            if (mSourceCharacterDataList[i] != null &&
				mSourceCharacterDataList[i].csn == data.csn)
            {
                bAddAble = false;
                break;
            }
        }
        return bAddAble;
    }

    public void AddCharacterSlot(CharacterData data)
    {
        // Precondition: the list must be shorter than the slot array, i.e. isFullSlot is false.
        // The new item goes into the slot at the current count, so with two items it lands in slot
        // 2.
        sourceCharacterSlot[mSourceCharacterDataList.Count].SetData(data);
        mSourceCharacterDataList.Add(data);

        CheckInfoText();
    }

    public void RemoveCharacterSlot(CharacterData data)
    {
        for (int i = 0; i < mSourceCharacterDataList.Count; i++)
        {
            if (mSourceCharacterDataList[i] != null &&
				mSourceCharacterDataList[i].csn == data.csn)
            {
                // Only the first csn match is removed.
                RemoveCharacterSlot(i);
                break;
            }
        }

        CheckInfoText();
    }

    public void RemoveAllCharacterSlot()
    {
        mSourceCharacterDataList.Clear();

        for (int i = 0; i < sourceCharacterSlot.Length; i++)
        {
            sourceCharacterSlot[i].SetData(null);
        }

        CheckInfoText();
    }

    private void RemoveCharacterSlot(int index)
    {
        // Removing shifts later items down by one, so every slot is redrawn. With A, B, C and
        // index 1 removed, slot 0 shows A, slot 1 shows C and slot 2 is emptied.
        mSourceCharacterDataList.RemoveAt(index);

        for (int i = 0; i < sourceCharacterSlot.Length; i++)
        {
            if (i < mSourceCharacterDataList.Count)
            {
                sourceCharacterSlot[i].SetData(mSourceCharacterDataList[i]);
            }
            else
            {
                sourceCharacterSlot[i].SetData(null);
            }
        }

        CheckInfoText();
    }

    public bool IsSelectSlot(CharacterData data)
    {
        bool bSelectSlot = false;

        for (int i = 0; i < mSourceCharacterDataList.Count; i++)
        {
            if (mSourceCharacterDataList[i].csn == data.csn)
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
        for (int i = 0; i < mSourceCharacterDataList.Count; ++i)
        {
            total += CharacterDataManager.EnhanceDatas.GetEnhancePoint(nTargetGrade, mSourceCharacterDataList[i].grade);
        }

        // Example: points of 40, 40 and 30 sum to 110 and are returned as 100; a sum of 70 is
        // returned unchanged.
        int maxExp = 100;
        
        if( total <= maxExp )
            return total;

        if (total > maxExp)
            return maxExp;

        return total;
    }

    void CheckInfoText()
    {
        // In other modes, infoObj is left untouched.
        if (EnchantMain.mode == EnchantMain.ENCHANT_MODE.NORMAL)
        {
            infoObj.SetActive(mSourceCharacterDataList.Count <= 0);
        }
    }
}
