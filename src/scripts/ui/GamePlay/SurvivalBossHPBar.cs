/*
 * Shows the linked AI's name and its remaining HP as a slider and a rounded-up percent, refreshing
 * only when hp changes. It hides itself two seconds after the AI dies or the link is lost, and
 * Link restarts it for a new boss.
 */
using UnityEngine;
using System.Collections;

// 서바이벌 모드의 보스 체력 막대: 보스 이름과 남은 체력(%)을 보여 주고, 보스가 죽으면 잠시 뒤 감춘다.
public class SurvivalBossHPBar : MonoBehaviour
{
	public UILabel nameLabel;
	public UILabel hpLabel;
	public UISlider hpSlider;

	private AI linkedAI_;
	private int prevHP_ = -1;
	private bool hide_;

	void Awake()
	{
		if (null == linkedAI_)
		{
			NGUITools.SetActive(gameObject, false);
		}
	}

	public void Link(AI ai)
	{
		StopCoroutine("HideRoutine");
		linkedAI_ = ai;
		hide_ = false;
		prevHP_ = -1;

		nameLabel.text = CharacterDataManager.GetCharacterName(ai.characterId);
		UpdateHP();
		NGUITools.SetActive(gameObject, true);
	}

	void Update()
	{
		if (null == linkedAI_)
		{
			Hide();
			return;
		}

		if (prevHP_ != linkedAI_.status.hp)
		{
			UpdateHP();
		}

		if (linkedAI_.IsDead())
		{
			Hide();
		}
	}

	void UpdateHP()
	{
		int hp = Mathf.Max(0, linkedAI_.status.hp);
		int maxHP = Mathf.Max(1, linkedAI_.status.maxhp);
		// Example: hp 1 of maxhp 300 gives a rate of 0.0033 and the label 1%, so a living boss
		// never shows 0%.
		float rate = Mathf.Clamp01((float)hp / maxHP);

		hpSlider.sliderValue = rate;
		hpLabel.text = Mathf.CeilToInt(rate * 100f) + "%";
		prevHP_ = linkedAI_.status.hp;
	}

	void Hide()
	{
		// hide_ stops repeated Update calls from restarting the delay.
		if (!gameObject.activeSelf || hide_)
		{
			return;
		}
		hide_ = true;
		StartCoroutine("HideRoutine");
	}

	IEnumerator HideRoutine()
	{
		yield return new WaitForSeconds(2.0f);
		NGUITools.SetActive(gameObject, false);
	}
}
