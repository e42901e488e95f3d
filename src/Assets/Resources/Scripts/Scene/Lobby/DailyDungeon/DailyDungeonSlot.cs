/*
 * A stage button in the daily or random event dungeon list. SetData stores a stage number and
 * loads its picture, and clicks go to DailyDungeonMain or to RandomEventDungeonMain when the
 * number is 85000 or more. Entering first checks the dungeon's timer and paid play limit, and only
 * then stores the stage in SharedData.stageIndex and opens the Ready scene.
 */
using UnityEngine;

public class DailyDungeonSlot : MonoBehaviour
{
	[SerializeField]
	public UIButton buttonInfo;

	[SerializeField]
	public UIButton buttonGo;

	[SerializeField]
	public UITexture textureDaily;

	private int nDungeonNum;

	private int nDugeonLevel;

	public void SetData(int dungeonNum, int dungeonLevel)
	{
		nDungeonNum = dungeonNum;
		nDugeonLevel = dungeonLevel;
		// Random event numbers reuse the daily picture 5000 lower, e.g. 85301 loads
		// ui/daily/80301.png.
		Texture texture = AssetBundleLoader.Load("ui/daily/" + GetDungeonNum() + ".png", typeof(Texture)) as Texture;
		textureDaily.mainTexture = texture;
		textureDaily.alphaTexture = AssetBundleLoader.Load("ui/daily/daily_alpha.png", typeof(Texture)) as Texture;
	}

	private void OnClickReward()
	{
		if (isRandomEventDungeon())
		{
			RandomEventDungeonMain.instance.RewardInfoPopup(nDungeonNum);
		}
		else
		{
			DailyDungeonMain.instance.RewardInfoPopup(nDungeonNum);
		}
	}

	private void OnClickGo()
	{
		if (isRandomEventDungeon())
		{
			if (TimerManager.instance.UpdateCustomRemainTimer(RandomEventDungeonMain.instance.selectRandomEventData.time_data) <= 0)
			{
				RandomEventDungeonMain.instance.CloseDailyDungeonInfo();
				RandomEventDungeonMain.instance.RefreshList();
				PopupUI.instance.ShowOk(Localization.Localize("RANDOMEVENTDUNGEON8"));
			}
			else if (FriendManager.myData.random_event_dungeon_cash_limit <= FriendManager.myData.random_event_dungeon_cash_cnt)
			{
				PopupUI.instance.ShowOk(Localization.Localize("DAILYDUNGEON8"), base.gameObject);
			}
			else
			{
				SharedData.stageIndex = nDungeonNum;
				LobbySceneBase.SwitchSceneAsync(LobbyScene.Ready);
			}
		}
		else if (DailyDungeonMain.instance.IsSendableDailyDungeonInfo(GetDungeonType(nDungeonNum)))
		{
			PopupUI.instance.ShowOk(Localization.Localize("DAILYDUNGEON9"), base.gameObject);
			DailyDungeonMain.instance.SendDailyDungeonInfo();
		}
		else if (FriendManager.myData.dailydungeon_cash_limit <= FriendManager.myData.dailydungeon_cash_count)
		{
			PopupUI.instance.ShowOk(Localization.Localize("DAILYDUNGEON8"), base.gameObject);
		}
		else
		{
			SharedData.stageIndex = nDungeonNum;
			LobbySceneBase.SwitchSceneAsync(LobbyScene.Ready);
		}
	}

	private int GetDungeonType(int nDungeonNum)
	{
		// Uses the slot's own number: 80301 % 80000 = 301, divided by 100 gives 3, and minus 1
		// gives timer slot 2.
		return GetDungeonNum() % 80000 / 100 - 1;
	}

	private bool isRandomEventDungeon()
	{
		return nDungeonNum >= 85000;
	}

	private int GetDungeonNum()
	{
		if (isRandomEventDungeon())
		{
			return nDungeonNum - 5000;
		}
		return nDungeonNum;
	}
}
