using UnityEngine;

// 강화/진화/소환 결과 뒤에 깔리는 등급별 효과. 효과는 이 오브젝트의 카메라로 그린다.
[RequireComponent(typeof(Camera))]
public class EnchantResultEffects : MonoBehaviour
{
	public GameObject[] gradeEffects;	// [0] 이 1 등급의 효과

	// 등급에 맞는 효과 하나만 켠다.
	public void Show(int grade)
	{
		gameObject.SetActive(true);

		if (gradeEffects.Length == 0)
		{
			return;
		}

		int index = Mathf.Clamp(grade, 1, gradeEffects.Length) - 1;
		for (int i = 0; i < gradeEffects.Length; ++i)
		{
			if (null == gradeEffects[i])
			{
				continue;
			}

			bool show = (i == index);
			gradeEffects[i].SetActive(show);
			if (show)
			{
				CommonUtil.ResetTweens(gradeEffects[i], true);
			}
		}
	}

	public void HideAll()
	{
		for (int i = 0; i < gradeEffects.Length; ++i)
		{
			if (null != gradeEffects[i])
			{
				gradeEffects[i].SetActive(false);
			}
		}
	}
}
