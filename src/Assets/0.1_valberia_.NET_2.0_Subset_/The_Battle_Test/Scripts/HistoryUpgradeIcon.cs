/*
 * Renders one slot from a character id. An id above zero counts as filled: the button is enabled,
 * the icon and frame are shown, the placeholder is hidden, and the normal border and arrow colors
 * are used. Zero or a negative id shows the placeholder with the tint colors instead. Each sprite
 * reference is optional and skipped when it is not assigned.
 */
using UnityEngine;

public class HistoryUpgradeIcon : MonoBehaviour
{
    public UIButton methodButton;
    public UISprite iconSprite;
    public UISprite noneSprite;
    public UISprite borderSprite;
    public UISprite frameSprite;
    public UISprite arrowSprite;
    public Color32 normalBorderValue;
    public Color32 tintBorderValue;
    public Color32 normalArrowValue;
    public Color32 tintArrowValue;

    private void OnEnable()
    {
    }

    public void SetData(int id)
    {
        bool hasCharacter = id > 0;

        if (methodButton != null)
        {
            methodButton.isEnabled = hasCharacter;
        }
        if (iconSprite != null)
        {
            // The icon is set even for ids of zero or below and only then hidden, so
            // SetCharacterIcon also receives empty ids.
            CommonUtil.SetCharacterIcon(iconSprite, id);
            iconSprite.gameObject.SetActive(hasCharacter);
        }
        if (noneSprite != null)
        {
            noneSprite.gameObject.SetActive(!hasCharacter);
        }
        if (borderSprite != null)
        {
            borderSprite.color = hasCharacter ? normalBorderValue : tintBorderValue;
        }
        if (frameSprite != null)
        {
            frameSprite.gameObject.SetActive(hasCharacter);
        }
        if (arrowSprite != null)
        {
            arrowSprite.color = hasCharacter ? normalArrowValue : tintArrowValue;
        }
    }
}
