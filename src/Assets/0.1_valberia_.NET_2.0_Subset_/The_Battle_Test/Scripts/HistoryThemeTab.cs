/*
 * A tab for one CharacterTheme in the history screen. When enabled, it shows or hides its "new"
 * marker from CharacterDataManager. If its theme equals HistoryMain.curTheme, it pre-checks its
 * checkbox and forwards an OnClick to the checkbox's receiver. When opened, it dispatches a
 * UI_OPEN_HISTORY_TAB event carrying its theme through the EventManager singleton. eventMethodName
 * decides whether OnActivate or OnClick opens the tab.
 */
using UnityEngine;

public class HistoryThemeTab : MonoBehaviour
{
    public CharacterTheme theme;
    public UISprite newSprite;
    public string eventMethodName = "OnClick";

    private void Start()
    {
    }

    private void OnEnable()
    {
        SetNewCharacterIcon();
        // This runs before HistoryMain.curTheme is read below, so the checkbox compares against
        // whatever state this call leaves behind.
        HistoryMain.OpenStartTheme();

        UICustomCheckbox checkbox = transform.GetComponent<UICustomCheckbox>();
        if (checkbox != null)
        {
            checkbox.startsChecked = HistoryMain.curTheme == theme;
            if (checkbox.startsChecked && checkbox.eventReceiver != null)
            {
                // Only the tab whose theme is current sends OnClick with true to the receiver.
                // DontRequireReceiver keeps SendMessage from raising an error when no handler
                // exists.
                checkbox.eventReceiver.SendMessage("OnClick", checkbox.startsChecked, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    private void OnDisable()
    {
    }

    private void OnActivate(bool isActive)
    {
        if (isActive && "OnActivate" == eventMethodName)
        {
            OpenTab();
        }
    }

    private void OnClick()
    {
        // An empty eventMethodName counts as "OnClick". A tab set to "OnActivate" opens only
        // through OnActivate(true), and clicks are ignored.
        if (eventMethodName.Length == 0 || "OnClick" == eventMethodName)
        {
            OpenTab();
        }
    }

    private void OpenTab()
    {
        CustomEventObj evt = new CustomEventObj(CustomEventObj.UI_OPEN_HISTORY_TAB);
        evt.arguments.Add("CharacterTheme", theme);
        SingletonMono<EventManager>.Instance.dispatchEvent(evt);
    }

    private void SetNewCharacterIcon()
    {
        if (newSprite != null)
        {
            newSprite.gameObject.SetActive(CharacterDataManager.GetHistoryNewTheme(theme));
        }
    }

    private void SelectCharacter(CustomEventObj evt)
    {
        // The "id" argument is cast straight to int, so the event must carry a boxed int under
        // that key or the cast throws. The marker is refreshed only when that character belongs to
        // this tab's theme.
        int characterId = (int)evt.arguments["id"];
        if (theme == CharacterDataManager.GetCharacterTheme(characterId))
        {
            SetNewCharacterIcon();
        }
    }
}
