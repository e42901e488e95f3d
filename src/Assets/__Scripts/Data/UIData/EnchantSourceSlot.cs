/*
 * Slot for an enhancement source card. It shows the base object when data is assigned and the
 * empty placeholder when it is not.
 */
using UnityEngine;

public class EnchantSourceSlot : CharacterSlotBase
{
	public GameObject baseSlotObject;
	public GameObject emptySlotObject;
    public GameObject selectSlotObject;

    void Start()
    {
        
    }

    void OnEnable()
    {

    }

    protected override void UpdateUI()
    {
        if (data_ == null)
        {
            baseSlotObject.SetActive(false);
            emptySlotObject.SetActive(true);
        }
        else
        {
            baseSlotObject.SetActive(true);
            emptySlotObject.SetActive(false);
     
            // The base rendering runs only in the filled branch, so it never sees null data.
            base.UpdateUI();
        }
    }
}
