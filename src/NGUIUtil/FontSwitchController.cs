using UnityEngine;
using System.Collections.Generic;

public class FontSwitchController : MonoBehaviour
{
    public UIFont ReferenceFont;
    
    private GameObject ReplacementFont; // hold the replacement atlas
    private UIFont oldFont_;

    /// <summary>
    /// Static, so it is shared by every instance. It holds the names whose switch event was already
    /// sent, so each name is announced at most once until ClearSwitchedFont.
    /// </summary>
    private static List<string> switchedFonts = new List<string>();

    void Awake()
    {  
        Switch();
    }
 
    void OnDestroy()
    {
    }

    public void Switch()
    {
        // Localization is initialised before the language code is read below.
        Localization.instance.Init();

        // Load appropriate font if the font switching is available
       if( ReferenceFont.replacement.isDynamic == false)
        {
			ReplacementFont = AssetBundleLoader.Load("font/" + ReferenceFont.name + ".prefab", typeof(GameObject)) as GameObject;
        }
        else
        {
            if((LocalizationModule.GetLanguageCode() == "ar"))
            {
                ReplacementFont = Resources.Load("font/localization/Arabic", typeof(GameObject)) as GameObject;
            }
            else if((LocalizationModule.GetLanguageCode() == "ko"))
            {
                ReplacementFont = Resources.Load("font/localization/Korean", typeof(GameObject)) as GameObject;
            }
            else
            {
                ReplacementFont = Resources.Load("font/localization/Snicker", typeof(GameObject)) as GameObject;
            }
        }

        // Replace replacement reference do concrete item
        if(null != ReplacementFont)
        {
            ReferenceFont.replacement = ReplacementFont.GetComponent<UIFont>();
            if(!switchedFonts.Contains(ReferenceFont.name))
            {
                switchedFonts.Add(ReferenceFont.name);

                CustomEventObj fontSwitchEvent = new CustomEventObj(CustomEventObj.UI_FONT_SWITCH);
				fontSwitchEvent.arguments.Add("name", ReferenceFont.name);
                SingletonMono<EventManager>.Instance.dispatchEvent(fontSwitchEvent);
            }
        }
    }

    // 잠실등의 Mode 강제전환이 발생하면, 폰트가 변경될수 있다.
    // 폰트가 변경되면, 강제전환 여부를 확인 후, 필요하다면 깨끗이 지워 주어야 한다.
    // 강제전환이 없는 시나리오에서는, Clear는 전혀 작업을 하지 않아야 한다.
    public static void ClearSwitchedFont()
    {
        switchedFonts.Clear();
    }

    public static bool HasFontSwitched(string name)
    {
        return switchedFonts.Contains(name);
    }
}
