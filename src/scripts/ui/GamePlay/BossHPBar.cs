/*
 * Boss health bar: after Link, it shows the linked AI's HP as "hp/maxhp" and a slider fill. It is
 * hidden at Awake and hides itself two seconds after the AI dies or goes away.
 */
using UnityEngine;
using System.Collections;

public class BossHPBar : MonoBehaviour {

    public UILabel _label;
    public UISlider _slider;
    public UISprite _title;

    private AI linkedAI_;
    private int prevHP_ = 0;
    private bool hide_ = false;

    void Awake()
    {
        NGUITools.SetActive(this.gameObject, false);
    }
	void Update () {
        if (null == linkedAI_)
        {
            Hide();
            return;
        }

        // Label and slider are rebuilt only when HP changes; for example, 250 of 1000 gives
        // "250/1000" and a fill of 0.25.
        if (prevHP_ != linkedAI_.status.hp)
        {
            float fillAmount = (float)linkedAI_.status.hp / (float)linkedAI_.status.maxhp;
            _label.text = linkedAI_.status.hp + "/" + linkedAI_.status.maxhp;
            _slider.sliderValue = fillAmount;

            prevHP_ = linkedAI_.status.hp;
        }

        if (linkedAI_.IsDead())
        {
            Hide();
        }
	}

    public void Link(AI ai)
    {
        _title.MakePixelPerfect();
        // Cancels any pending hide from an earlier target, so a new link keeps the bar up.
        StopCoroutine("HideRoutine");
        hide_ = false;
        linkedAI_ = ai;
        prevHP_ = ai.status.hp;
        _label.text = linkedAI_.status.hp + "/" + linkedAI_.status.maxhp;
        _slider.sliderValue = ((float)linkedAI_.status.hp / (float)linkedAI_.status.maxhp);
    }

    void Hide()
    {
        // Coroutines can't start on an inactive object, and hide_ makes sure only one delayed hide
        // is started.
        if (false == this.gameObject.activeSelf) return;
        
        if (hide_) return;
        hide_ = true;

        StartCoroutine("HideRoutine");
    }

    IEnumerator HideRoutine()
    {
        yield return new WaitForSeconds(2.0f);
        NGUITools.SetActive(this.gameObject, false);
    }
}
