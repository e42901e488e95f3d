/*
 * Tints a widget, and the effect colour of a label on it, with the button's default or disabled
 * colour. The tint is a multiple of the colours captured in Awake. It is applied only in OnEnable,
 * so state changes while the object stays enabled are not reflected.
 */
using UnityEngine;

public class ButtonEnableColor : MonoBehaviour
{
    public UIButton button;
    public UIWidget target;
    private Color origColor;
    private Color origEffectColor;
    private UILabel label;

    private void Awake()
    {
        if (button == null)
        {
            button = GetComponent<UIButton>();
        }
        // If no button is assigned, one is taken from this object. The original colours are
        // captured once here so that repeated enables never stack tints.
        origColor = target.color;
        label = target.GetComponent<UILabel>();
        if (label != null)
        {
            origEffectColor = label.effectColor;
        }
    }

    private void OnEnable()
    {
        if (button.isEnabled)
        {
            // Colour multiplication is per channel. For example, a white label times a disabled
            // colour of (0.5, 0.5, 0.5, 1) turns half grey.
            target.color = origColor * button.defaultColor;
            if (label != null)
            {
                label.effectColor = origEffectColor * button.defaultColor;
            }
        }
        else
        {
            target.color = origColor * button.disabledColor;
            if (label != null)
            {
                label.effectColor = origEffectColor * button.disabledColor;
            }
        }
    }
}
