/*
 * Redraws every slot on the first Update after Start or after each enable, so slot data is read a
 * frame later rather than during activation.
 */
using UnityEngine;

public class PVPMyPartyPanel : MonoBehaviour
{
    public PVPMyCharacterSlot[] myCharacterSlots;

    private bool update_;

    private void OnEnable()
    {
        update_ = true;
    }
    
    private void Start()
    {
        update_ = true;
    }

    private void Update()
    {
        if (update_)
        {
            UpdateUI();
            update_ = false;
        }
    }

    private void UpdateUI()
    {
        for (int i = 0; i < myCharacterSlots.Length; i++)
        {
            myCharacterSlots[i].UpdateUI();
        }
    }
}
