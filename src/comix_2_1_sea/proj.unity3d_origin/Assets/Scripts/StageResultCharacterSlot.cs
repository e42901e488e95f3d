using UnityEngine;
using System.Collections;

// 스테이지 결과 화면의 출전 캐릭터 칸: 이번 판에 얻은 경험치만큼 막대를 채우고, 레벨이 오르면 표시한다.
public class StageResultCharacterSlot : MonoBehaviour
{
	public UITexture characterTexture;
	public UILabel nameLabel;
	public UILabel levelLabel;
	public UILabel expLabel;			// 얻은 경험치 (+123)
	public UISlider expSlider;
	public GameObject levelUpObject;
	public float fillDuration = 1f;		// 막대를 채우는 시간

	private CharacterData data_;
	private int prevExp_;

	// csn 캐릭터의 게임 전 경험치(prevExp)를 보여 준다. 지금 경험치는 서버 결과로 이미 바뀌어 있다.
	public void SetData(int csn, int prevExp)
	{
		data_ = (csn > 0) ? FriendManager.GetMyCharacterData(csn) : null;
		gameObject.SetActive(null != data_);
		if (null == data_)
		{
			return;
		}

		prevExp_ = Mathf.Min(prevExp, data_.exp);

		nameLabel.text = data_.name;
		expLabel.text = "+" + CommonUtil.GetNumFromLanguage(data_.exp - prevExp_);
		CommonUtil.SetCharacterTexture(characterTexture, data_.character);
		levelUpObject.SetActive(false);

		ShowExp(prevExp_);
	}

	public void OnUpdateRoutine()
	{
		if (null == data_ || !gameObject.activeInHierarchy)
		{
			return;
		}

		StopCoroutine("UpdateRoutine");
		StartCoroutine("UpdateRoutine");
	}

	IEnumerator UpdateRoutine()
	{
		int from = prevExp_;
		int to = data_.exp;
		int prevLevel = CharacterDataManager.GetLevel(from, data_.character);
		float t = 0f;

		while (t < 1f)
		{
			t = (fillDuration > 0f) ? Mathf.Clamp01(t + Time.deltaTime / fillDuration) : 1f;

			int level = ShowExp((int)Mathf.Lerp(from, to, t));
			if (level > prevLevel)
			{
				prevLevel = level;
				levelUpObject.SetActive(true);
				CommonUtil.ResetTweens(levelUpObject, true);
			}
			yield return null;
		}
	}

	// exp 일 때의 레벨과 그 레벨 안에서 찬 만큼을 보여 주고, 레벨을 돌려준다.
	int ShowExp(int exp)
	{
		int level = CharacterDataManager.GetLevel(exp, data_.character);
		int maxLevel = CharacterDataManager.GetMaxLevel(data_.character);
		int grade = data_.grade;

		CommonUtil.SetLevelText(levelLabel, data_.character, level);

		int levelStart = CharacterDataManager.GetMaxExpByLevel(level - 1, grade);
		int levelEnd = CharacterDataManager.GetMaxExpByLevel(level, grade);
		if (level >= maxLevel || levelEnd <= levelStart)
		{
			expSlider.sliderValue = 1f;
		}
		else
		{
			expSlider.sliderValue = Mathf.Clamp01((float)(exp - levelStart) / (levelEnd - levelStart));
		}
		return level;
	}
}
