/*
 * One rank marker with three looks: OnDefault is fully opaque and static, On is opaque with alpha
 * and scale tweens playing, and Off rewinds the tweens, hides the effect and dims to 0.3. SetRank
 * appends the number to a localized prefix.
 */
using UnityEngine;

public class EnhanceRankIcon : MonoBehaviour
{
    public TweenAlpha tweenApha;
    public TweenScale tweenScale;
    public UISprite uiSprtieRank;
    public UILabel uiLabelRank;

    public void SetRank(int arg)
    {
        uiLabelRank.text = Localization.Localize("PRIVETOR_COMMON_ENCHANT_LEVEL") + arg;
    }

    public void OnDefault()
    {
        uiSprtieRank.alpha = 1;
        uiLabelRank.alpha = 1;        
    }

    public void On()
    {
        uiSprtieRank.alpha = 1;
        uiLabelRank.alpha = 1;

        tweenApha.gameObject.SetActive(true);
        tweenApha.Play(true);
        tweenScale.Play(true);
    }

    public void Off()
    {
        tweenApha.Reset();
        tweenScale.Reset();
        tweenApha.gameObject.SetActive(false);

        uiSprtieRank.alpha = 0.3f;
        uiLabelRank.alpha = 0.3f;        
    }
}
