using UnityEngine;

// 다음 초기화(일일/주간 미션, 리그)까지: 주기 중 지난 만큼 차는 막대와 남은 시간.
public class ResetProgress : MonoBehaviour
{
	public UISlider slider;
	public UILabel timeLabel;

	private long cooltime_;			// 초기화 주기 (초)
	private TimerData remainData_;	// 다음 초기화까지 남은 시간
	private float nextUpdate_;

	public void SetProgress(long cooltime, TimerData remainData)
	{
		cooltime_ = cooltime;
		remainData_ = remainData;
		UpdateUI();
	}

	void Update()
	{
		if (cooltime_ <= 0)
		{
			return;
		}

		nextUpdate_ -= Time.deltaTime;
		if (nextUpdate_ > 0f)
		{
			return;
		}
		UpdateUI();
	}

	void UpdateUI()
	{
		nextUpdate_ = 1f;

		remainData_.Elapse();
		long remain = remainData_.remainTime;
		if (cooltime_ > 0 && remain > cooltime_)
		{
			remain = cooltime_;
		}

		if (null != slider)
		{
			slider.sliderValue = (cooltime_ > 0) ? 1f - (float)remain / cooltime_ : 0f;
		}
		if (null != timeLabel)
		{
			timeLabel.text = TimerManager.GetShortKoreanTimeString((int)remain);
		}
	}
}
