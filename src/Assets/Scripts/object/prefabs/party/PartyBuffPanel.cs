/*
 * Shows three icon groups for the applied party buffs: grade buffs, attack buffs, and every other
 * kind. Each rebuild hides everything and then redraws each applied buff into its group. The buff
 * drawn in each group is kept so that clicking the group opens its tooltip. Enabling the panel
 * defers a rebuild to the next Update, while a party change redraws right away.
 */
using UnityEngine;
using System.Collections.Generic;

public class PartyBuffPanel : MonoBehaviour
{
    public Texture alphaTexture;
    public UITexture[] buff1Tex;
    public UITexture[] buff2Tex;
    public UITexture[] buff3Tex;
    private bool update_ = false;

    sPartyBuffData data1_;
    sPartyBuffData data2_;
    sPartyBuffData data3_;

    void OnEnable()
    {
        update_ = true;
    }

    void Start()
    {
        SingletonMono<EventManager>.Instance.addEventListener(CustomEventObj.UI_PARTY_CHANGED, gameObject, "UpdateUI");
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
        // Hiding all icons and dropping the stored buffs first leaves groups with no applied buff
        // hidden and ignoring clicks.
        Reset();

        List<sPartyBuffData> buffList = CharacterDataManager.GetPartyBuffDataList();
        foreach(sPartyBuffData data in buffList)
        {
            if(data.IsApplied())
            {
                UpdateSlot(data);
            }
        }
    }

    private void UpdateSlot(sPartyBuffData data)
    {
        UITexture[] slot;
        // If two applied buffs share a group, the later one replaces the icons and the tooltip
        // data.
        if(data.IsGradeType())
        {
            slot = buff1Tex;
            data1_ = data;
        }
        else if(data.IsAttackType())
        {
            slot = buff2Tex;
            data2_ = data;
        }
        else
        {
            slot = buff3Tex;
            data3_ = data;
        }
        
        // Only type1 to type3 get icons, so each group needs at least three textures.
        LoadIcon(slot[0], data.type1);
        LoadIcon(slot[1], data.type2);
        LoadIcon(slot[2], data.type3);
    }

    void LoadIcon(UITexture tex, int type)
    {
        if(type > 0)
        {
            // Icons are loaded from the bundle by type number.
            tex.mainTexture = AssetBundleLoader.Load("ui/partyBuffIcons/"+type+".png", typeof(Texture)) as Texture;
            tex.alphaTexture = alphaTexture;
            tex.gameObject.SetActive(true);
        }
        else
        {
            tex.gameObject.SetActive(false);
        }
    }

    void Reset()
    {
        data1_ = null;
        data2_ = null;
        data3_ = null;

        foreach(UITexture tex in buff1Tex)
        {
            tex.gameObject.SetActive(false);
        }
        foreach(UITexture tex in buff2Tex)
        {
            tex.gameObject.SetActive(false);
        }
        foreach(UITexture tex in buff3Tex)
        {
            tex.gameObject.SetActive(false);
        }
    }

    void OnClick1()
    {
        if (data1_ == null) return;
        // The tooltip is placed at the group's parent position.
        Vector2 pos = buff1Tex[0].transform.parent.position;
        TooltipUI.Show(Localization.Localize(data1_.name), GetDesc(data1_), pos.x, pos.y);
    }

    void OnClick2()
    {
        if (data2_ == null) return;
        Vector2 pos = buff2Tex[0].transform.parent.position;
        TooltipUI.Show(Localization.Localize(data2_.name), GetDesc(data2_), pos.x, pos.y);
    }
    
    void OnClick3()
    {
        if (data3_ == null) return;
        Vector2 pos = buff3Tex[0].transform.parent.position;
        TooltipUI.Show(Localization.Localize(data3_.name), GetDesc(data3_), pos.x, pos.y);
    }

    private string GetDesc(sPartyBuffData data)
    {
        // type1 is always used; type2 and type3 are added as extra lines only when above 0.
        string desc =  string.Format(Localization.Localize("EQUIPABIL"+data.type1), data.value1);
        if(data.type2>0)
        {
            desc += "\n" + string.Format(Localization.Localize("EQUIPABIL" + data.type2), data.value2);
        }
        if (data.type3 > 0)
        {
            desc += "\n" + string.Format(Localization.Localize("EQUIPABIL" + data.type3), data.value3);
        }

        return desc;
    }
}
