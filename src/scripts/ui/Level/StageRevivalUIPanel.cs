using UnityEngine;

// 내 캐릭터가 쓰러졌을 때의 부활 창: waitTime 안에 크리스탈(cash)을 내고 부활하거나, 포기하면(시간이 다 되면) 게임이 끝난다.
// 부활에 쓴 크리스탈 합계는 게임 결과에 continue_cash 로 보낸다.
public class StageRevivalUIPanel : MonoBehaviour
{
	public UILabel timeLabel;
	public UILabel cashLabel;
	public UILabel countLabel;			// 남은 부활 횟수

	public float waitTime = 10f;				// 고를 수 있는 시간 (초)
	public int[] revivalCash = { 5, 10, 20 };	// n 번째 부활 값 (길이가 부활할 수 있는 횟수)

	private int revivalCount_;
	private int totalCash_;
	private float remainTime_;
	private bool showRevival_;

	void Awake()
	{
		// 처음에는 감춰 둔다 (SetTime 으로 처음 켜질 때는 그대로 둔다).
		if (!showRevival_)
		{
			gameObject.SetActive(false);
		}
	}

	// 부활 창을 연다. 더 부활할 수 없으면 열지 않고 false.
	public bool SetTime()
	{
		if (!CanRevive())
		{
			return false;
		}

		remainTime_ = waitTime;
		showRevival_ = true;
		gameObject.SetActive(true);
		UpdateUI();
		return true;
	}

	public bool isShowRevival()
	{
		return showRevival_;
	}

	public int GetTotalCash()
	{
		return totalCash_;
	}

	bool CanRevive()
	{
		if (SharedData.GetGameMode() == GameMode.PvP)
		{
			return false;
		}
		if (FriendManager.IsTutorialPlaying(TUTORIAL_STEP.STAGE))
		{
			return false;
		}
		return revivalCount_ < revivalCash.Length;
	}

	int GetCost()
	{
		return revivalCash[Mathf.Min(revivalCount_, revivalCash.Length - 1)];
	}

	void UpdateUI()
	{
		timeLabel.text = Mathf.CeilToInt(Mathf.Max(0f, remainTime_)).ToString();
		cashLabel.text = CommonUtil.GetNumFromLanguage(GetCost());
		if (null != countLabel)
		{
			countLabel.text = (revivalCash.Length - revivalCount_).ToString();
		}
	}

	void Update()
	{
		if (!showRevival_)
		{
			return;
		}

		remainTime_ -= Time.deltaTime;
		if (remainTime_ <= 0f)
		{
			ClickGiveUp();
			return;
		}
		UpdateUI();
	}

	void ClickRevival()
	{
		if (!showRevival_)
		{
			return;
		}

		int cost = GetCost();
		if (FriendManager.myData.cash < cost)
		{
			PopupUI.instance.ShowOk(Localization.Localize("SHOP3"), null, string.Empty);
			return;
		}

		FriendManager.myData.cash -= cost;
		totalCash_ += cost;
		++revivalCount_;
		Close();

		AI player = LevelManager.instance.GetMyPlayerAI();
		if (null != player)
		{
			player.SetRevival(true);
		}
		LevelManager.instance.OnRevival(true);
	}

	void ClickGiveUp()
	{
		if (!showRevival_)
		{
			return;
		}

		Close();
		LevelManager.instance.OnRevival(false);
	}

	void Close()
	{
		showRevival_ = false;
		gameObject.SetActive(false);
	}
}
