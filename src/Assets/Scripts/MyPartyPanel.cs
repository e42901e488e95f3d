/*
 * Holds a row of character slots and turns a slot choice into a UI_SELECT_CHARACTER_SLOT event
 * that carries the slot number and the slot's data. Slot indices are 1-based, so slot n is
 * characterSlots[n - 1]. Every slot is redrawn when a random level-up or party-change event
 * arrives.
 */
using UnityEngine;

public class MyPartyPanel : MonoBehaviour
{
    public TagCharacterSlot[] characterSlots;

    private bool isStarted_;

    public bool isSelectable = true;

    private void Awake()
    {
    }

    private void Start()
    {
        SingletonMono<EventManager>.Instance.addEventListener(CustomEventObj.UI_RANDOM_LEVELUP, gameObject, "UpdateCharacterSlots");
        SingletonMono<EventManager>.Instance.addEventListener(CustomEventObj.UI_PARTY_CHANGED, gameObject, "UpdateUI");
        isStarted_ = true;

		// Only a panel whose parent has no MyPartyPanel selects slot 1 on start.
		MyPartyPanel parentPanel = transform.parent.GetComponent<MyPartyPanel>();
        if (null == parentPanel)
        {
            SelectCharacterSlot(1);
        }
    }

    protected virtual void OnEnable()
    {
        // Start covers the first showing, so this reselects slot 1 only on later enables.
        if (isStarted_)
        {
            SelectCharacterSlot(1);
        }
    }

    private void setCursor(int slotIndex)
    {
        for (int i = 0; i < characterSlots.Length; i++)
        {
            // Only the slot at slotIndex - 1 gets Select(true). An index outside 1..Length clears
            // them all.
            characterSlots[i].SendMessage("Select", i == slotIndex - 1);
        }
    }

    public virtual void SelectCharacterSlot(int slotIndex)
    {
        if(!isSelectable == true)
        {
            return;
        }

        setCursor(slotIndex);

        CustomEventObj sendEvent = new CustomEventObj(CustomEventObj.UI_SELECT_CHARACTER_SLOT);
        sendEvent.arguments.Add("slotIndex", slotIndex);
        sendEvent.arguments.Add("data", characterSlots[slotIndex - 1].data);
        SingletonMono<EventManager>.Instance.dispatchEvent(sendEvent);
    }

    public void UnselectCharacterSlot()
    {
        for (int i = 0; i < characterSlots.Length; i++)
        {
            characterSlots[i].Select(false);
        }
    }

    public int GetSelectedSlotIndex()
    {
        foreach (TagCharacterSlot slot in characterSlots)
        {
            if (slot.IsSelected())
                return slot.slotIndex;
        }
        // 0 means no slot reports itself selected.
        return 0;
    }
    public void UpdateUI()
    {
        UpdateCharacterSlots();
    }

    private void UpdateCharacterSlots()
    {
        foreach (TagCharacterSlot slot in characterSlots)
        {
            slot.SendMessage("UpdateUI");
        }
    }
}
