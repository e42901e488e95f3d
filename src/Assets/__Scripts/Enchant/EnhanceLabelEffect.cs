/*
 * Sets text on a label and on an overlaid copy, then replays a fade and shrink on the copy so each
 * new value pops.
 */
using UnityEngine;

public class EnhanceLabelEffect : MonoBehaviour {

    public UILabel uiLabel;
    public UILabel uiLabelEffect;

    private float uiLabelScale;

    void Awake()
    {
        // The main label's y scale, read once in Awake, becomes the resting size the effect copy
        // shrinks back to.
        uiLabelScale = uiLabel.transform.localScale.y;
    }

    public void SetText(string str)
    {
        uiLabel.text = str;
        uiLabelEffect.text = str;

        // The copy is re-centred before each play so it sits over the main label.
        CommonUtil.SetLocalPosition(uiLabelEffect.gameObject, 0, 0, 0);

        TweenAlpha tweenApha = uiLabelEffect.gameObject.GetComponent<TweenAlpha>();
        if (tweenApha != null)
        {
            tweenApha.from = 0.5f;
            tweenApha.to = 0;
            tweenApha.duration = 0.3f;
            // Calling Reset after Play rewinds the tween so it restarts from its from value, even
            // if a previous run was still going.
            tweenApha.Play(true);
            tweenApha.Reset();
        }

        TweenScale tweenScale = uiLabelEffect.gameObject.GetComponent<TweenScale>();
        if (tweenScale != null)
        {
            tweenScale.to = new Vector3(uiLabelScale, uiLabelScale);
            // The copy starts 60 units larger than the base scale and shrinks to it over 0.3 s,
            // while its alpha fades from 0.5 to 0.
            tweenScale.from = new Vector3(uiLabelScale + 60f, uiLabelScale + 60f);

            tweenScale.duration = 0.3f;
            tweenScale.Play(true);
            tweenScale.Reset();
        }
    }
}
