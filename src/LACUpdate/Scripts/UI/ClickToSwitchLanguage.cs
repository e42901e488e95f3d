/*
 * Language picker button: its "Selected" child shows when its enum value matches the current
 * language index. Clicking a different language asks for confirmation in a popup, then saves and
 * applies the new language name and reloads the title level.
 */
using UnityEngine;

public class ClickToSwitchLanguage : MonoBehaviour
{
    /// <summary>
    /// Values are used as indexes into LocalizationModule.LANGUAGE_LIST and compared with
    /// GetLanguageIdx, so their order must match that list.
    /// </summary>
    public enum eLang {
        English = 0,
        Turkish,
        Arabic,
        Korean,
    }
    public eLang language;



    void Start() {
        UISprite check = transform.FindChild("Selected").GetComponent<UISprite>();

        check.gameObject.SetActive(LocalizationModule.GetLanguageIdx() == (int)language);
    }


    void OnClick() {
        if(LocalizationModule.GetLanguageIdx() != (int)language) {
            PopupUI.instance.ShowOkCancel(string.Format(Localization.Localize("LANGUAGE1"), LocalizationModule.LANGUAGE_LIST[(int)language]), gameObject, "OnChageLanguage", "");
        }
    }

    /// <summary>
    /// Runs only when the popup's OK button sends this message name to this gameObject.
    /// </summary>
    void OnChageLanguage() {
        FontSwitchController.ClearSwitchedFont();

        string strLanguage = LocalizationModule.LANGUAGE_LIST[(int)language];
        PlayerPrefs.SetString(LocalizationModule.LANGUAGE, strLanguage);
        Localization.instance.currentLanguage = strLanguage;
        LevelLoaderUtil.LoadTitleLevel();
    }
}
