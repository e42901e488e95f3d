/*
 * One row in the source list. SetData sets the row's label, icon, cover and method button from a
 * source type and an on flag. A click opens the shop's gacha tab or the honor point shop. For
 * dungeon sources, a click instead sends UI_OPEN_HISTORY_DUNGEON so HistoryMain lists the matching
 * rooms.
 */
using UnityEngine;
using LitJson;
using ProudNetClient;

using Rappelz;

public class HistorySourceSlot : MonoBehaviour
{
    public UISprite iconSprite;
    public UISprite coverSprite;
    public UILabel nameLabel;
    public UIButton methodButton;
    public eSourceType eType;

    void OnEnable()
    {
    }

    public void SetData(eSourceType type,bool on)
    {
        eType = type;
        // The label key is SOURCE followed by the type's integer value.
        nameLabel.text = Localization.Localize("SOURCE"+(int)type);
        CommonUtil.SetSprite(iconSprite, GetIconName(type), 1, true);
        // The reward-history icon uses a 36x40 scale, and every other icon uses 55x55.
        if(type == eSourceType.eSOURCETYPE_REWORD_HISTORY)
        {
            iconSprite.transform.localScale = new Vector3(36,40,1);
        }
        else
        {
            iconSprite.transform.localScale = new Vector3(55,55,1);
        }
        if(coverSprite){
            // The cover shows when the source is off. A missing cover is skipped.
            coverSprite.gameObject.SetActive(!on);
        }

        SetButtonActive(on);
    }

    void SetButtonActive(bool on)
    {
        if (methodButton == null)
        {
            return;
        }

        // Only shop, dungeon, summon league and summon dungeon rows show the button. Each row's
        // button is enabled only when on, even for the types that hide it.
        switch (eType)
        {
            case eSourceType.eSOURCETYPE_SHOP:
            case eSourceType.eSOURCETYPE_DUNGEON:
            case eSourceType.eSOURCETYPE_SUMMON_LEAGUE:
            case eSourceType.eSOURCETYPE_SUMMON_DUNGEON:
                methodButton.gameObject.SetActive(true);
            break;
            default:
                methodButton.gameObject.SetActive(false);    
            break;
        }

        methodButton.isEnabled = on;
    }

    string GetIconName(eSourceType type)
    {
        switch(type)
        {
            case eSourceType.eSOURCETYPE_DUNGEON: return "info_ico02";
            case eSourceType.eSOURCETYPE_SUMMON_LEAGUE: return "info_ico04";
            case eSourceType.eSOURCETYPE_SUMMON_DUNGEON: return "info_ico03";
            case eSourceType.eSOURCETYPE_EVOLVE: return "info_ico05";
            case eSourceType.eSOURCETYPE_COMPOSE: return "info_ico06";
            case eSourceType.eSOURCETYPE_REWORD_HISTORY: return "ico_theme_hero";
            case eSourceType.eSOURCETYPE_EVENT: return "info_ico07";
            // The shop type and any type not listed use this default icon.
            default: return "info_ico01";
        }
    }

    void OnClickSource()
    {
        Debug.Log("HistorySourceSlot::OnClickSource() Call");
        // Source types not handled below do nothing on click.
        switch(eType)
        {
            case eSourceType.eSOURCETYPE_SHOP:
            {
                // The callback runs after the scene switch and opens the shop's gacha tab.
                LobbySceneBase.SwitchSceneAsync(LobbyScene.Shop, false, () =>
                    {
                        CustomEventObj evt = new CustomEventObj(CustomEventObj.UI_OPEN_SHOP);
                        evt.arguments.Add("param", SHOP_TAB.GACHA);
                        SingletonMono<EventManager>.Instance.dispatchEvent(evt);
                    }
                );
            }
            break;
            case eSourceType.eSOURCETYPE_SUMMON_LEAGUE:
            {
                // Below stage 50115, a lock popup is shown and the scene does not switch.
                if(FriendManager.myData.stage < 50115)
                {
                    PopupUI.instance.ShowOk(Localization.LocalizeStaticCDN("GAMEMODE_LOCK3"), null, string.Empty);
                    return;
                }

                LobbySceneBase.SwitchSceneAsync(LobbyScene.PointShop, false, () =>
                    {
                        CustomEventObj evt = new CustomEventObj(CustomEventObj.UI_OPEN_POINTSHOP);
                        evt.arguments.Add("param", PointShopType.Honor);
                        SingletonMono<EventManager>.Instance.dispatchEvent(evt);
                    }
                );
            }
            break;
            case eSourceType.eSOURCETYPE_DUNGEON:
            case eSourceType.eSOURCETYPE_SUMMON_DUNGEON:
            {
                // The event carries this row's type, so OpenDungoenCamera chooses between stage
                // rooms and summon acquire spots.
                CustomEventObj evt = new CustomEventObj(CustomEventObj.UI_OPEN_HISTORY_DUNGEON);
                evt.arguments.Add("transform", transform);
                evt.arguments.Add("type", eType);
                SingletonMono<EventManager>.Instance.dispatchEvent(evt);
            }
            break;
        }
    }
}
