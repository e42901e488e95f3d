/*
 * Fills a UICustomGrid with party-buff rows: every buff, or only the applied ones when the
 * checkbox is checked. Each rebuild is deferred to the next Update through update_, which is set
 * on enable, on a checkbox toggle, and on a party change while the filter is on.
 */
using UnityEngine;
using System.Collections.Generic;

public class PartyBuffList : MonoBehaviour
{
    public GameObject prefab;
    public UICustomCheckbox checkBox;
    private bool update_ = false;

    void OnEnable()
    {
        update_ = true;
    }

    void Start()
    {
        SingletonMono<EventManager>.Instance.addEventListener(CustomEventObj.UI_PARTY_CHANGED, gameObject, "onChanged");
    }

    void Update()
    {
        if(update_)
        {
            UpdateUI();
            update_ = false;
        }
    }

    private void UpdateUI()
    {
        // Clears the grid before SetDataList so old rows are not kept.
        GetComponent<UICustomGrid>().ClearImmediate();

        List<object> list = new List<object>();

        List<sPartyBuffData> buffList = CharacterDataManager.GetPartyBuffDataList();
        foreach(sPartyBuffData data in buffList)
        {
            if(checkBox.isChecked)
            {
                if(data.IsApplied())
                {
                    list.Add(data);
                }
            }
            else
            {            
                list.Add(data);
            }
        }

        GetComponent<UICustomGrid>().SetDataList(prefab, list);
    }

    void OnActivate(bool isActive)
    {
        update_ = true;
    }

    void onChanged()
    {
        // A party change only alters which buffs apply, so the unfiltered list does not need a
        // rebuild.
        if(checkBox.isChecked) update_ = true;
    }
}
