/*
 * Shows a world-map stage button's lock, clear and next-stage markers based on the player's
 * cleared stage. On click, a locked stage shows a tooltip, and any other stage dispatches
 * UI_GROWUP_WORLD_SELECT_DUNGEON with stageIndex. UpdateUI and OnClick both compare against
 * FriendManager.myData.stage, so myData must be set before either runs.
 */
using UnityEngine;

// 성장 월드 지도의 스테이지 버튼: 잠김/클리어 표시, 누르면 그 던전을 고른다.
public class GrowupWorldButton : MonoBehaviour
{
	public int stageIndex;			// 테마 * 10000 + 100 + 번호 (예: 10101)

	public UILabel indexLabel;
	public GameObject lockObject;
	public GameObject clearObject;
	public GameObject currentObject;	// 다음에 깰 스테이지 표시

	private Transform cachedTransform_;

	public Transform cachedTransform
	{
		get
		{
			if (null == cachedTransform_)
			{
				cachedTransform_ = transform;
			}
			return cachedTransform_;
		}
	}

	public void UpdateUI()
	{
		// For 10101, theme is 1 and index is 1, so the label reads 1-1; the hundreds digit is
		// dropped by % 100.
		int theme = stageIndex / 10000;
		int index = stageIndex % 100;
		bool cleared = IsCleared();
		bool opened = IsOpened();

		if (null != indexLabel)
		{
			indexLabel.text = theme + "-" + index;
		}
		if (null != lockObject)
		{
			// IsOpened is false for cleared stages, so exactly one of lock, clear or current is
			// shown.
			lockObject.SetActive(!cleared && !opened);
		}
		if (null != clearObject)
		{
			clearObject.SetActive(cleared);
		}
		if (null != currentObject)
		{
			currentObject.SetActive(opened);
		}
	}

	bool IsCleared()
	{
		// Cleared-ness follows index order: any stage at or below the highest cleared index counts
		// as cleared.
		return stageIndex <= FriendManager.myData.stage;
	}

	bool IsOpened()
	{
		if (IsCleared())
		{
			return false;
		}
		// Hero-theme stages stay closed until hell is unlocked, even when they are the next stage.
		if (!UnlockManager.isOpenHell() && CommonUtil.GetStageTheme(stageIndex) == StageTheme.Hero)
		{
			return false;
		}
		return stageIndex == CommonUtil.GetNextStageIndex(FriendManager.myData.stage);
	}

	void OnClick()
	{
		if (!IsCleared() && !IsOpened())
		{
			Vector3 position = cachedTransform.position;
			// A Hero stage blocked by the hell lock gets its own message key, separate from an
			// ordinary locked stage.
			string message = (CommonUtil.GetStageTheme(stageIndex) == StageTheme.Hero && !UnlockManager.isOpenHell()) ? "KB_LOBBY1" : "LOBBY32";
			TooltipUI.Show(Localization.Localize(message), string.Empty, position.x, position.y, 0, TextAnchor.UpperLeft, 3);
			return;
		}

		CustomEventObj evt = new CustomEventObj(CustomEventObj.UI_GROWUP_WORLD_SELECT_DUNGEON);
		evt.arguments.Add("param", stageIndex);
		EventManager.Instance.dispatchEvent(evt);
	}
}
