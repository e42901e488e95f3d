using UnityEngine;

// 전투 HUD 의 자동 전투 버튼 (LevelUIManager.autoButton; 튜토리얼은 OnClick 을 보내 누른다).
// 누를 때마다 자동 전투(SharedData.autoPlay)를 켜고 끈다. 켜진 적이 있으면 게임 결과에 자동 전투 사용(autoplay=1)으로 보낸다.
public class ClickAutoPlay : MonoBehaviour
{
	public GameObject onObject;		// 켜져 있을 때 보이는 표시

	void Start()
	{
		UpdateState();
	}

	void OnClick()
	{
		if (LevelUIManager.IsFading())
			return;

		if (0 >= Time.timeScale)
			return;

		SharedData.autoPlay = !SharedData.autoPlay;
		if (SharedData.GetAutoPlay())
			LevelScoreData.instance.autoPlayUsed = true;

		UpdateState();
	}

	void UpdateState()
	{
		if (null != onObject)
			NGUITools.SetActive(onObject, SharedData.GetAutoPlay());
	}
}
