/*
 * Shows the stage clear reward notice. Show reads the cleared stage and notice type from
 * SharedData, and only when that stage has a reward character does it fill the picture, name and
 * message and activate the panel.
 */
using UnityEngine;

public class ClearRewardPanel : MonoBehaviour
{
	[SerializeField]
	public UILabel _labelMessage;

	[SerializeField]
	public UITexture _textureCharacter;

	[SerializeField]
	public UILabel _labelCharacterName;

	private int _clearedStageIndex;

	private ClearRewardNoticeType _noticeType;

	public void Show()
	{
		_clearedStageIndex = SharedData.stageIndex;
		_noticeType = SharedData.clearRewardNoticeType;
		int rewardCharacterIdx = StageClearRewardTable.Instance.GetRewardCharacterIdx(_clearedStageIndex);
		if (rewardCharacterIdx != 0)
		{
			SetRewardCharacter();
			SetMessageLabel();
			base.gameObject.SetActive(true);
		}
	}

	private void SetRewardCharacter()
	{
		int rewardCharacterIdx = StageClearRewardTable.Instance.GetRewardCharacterIdx(_clearedStageIndex);
		string characterName = CharacterDataManager.GetCharacterName(rewardCharacterIdx);
		CommonUtil.SetCharacterTexture(_textureCharacter, rewardCharacterIdx);
		_labelCharacterName.text = characterName;
	}

	private void SetMessageLabel()
	{
		string format;
		// Notify and Reward use different texts; any other type gives an empty format, so the
		// message is empty.
		if (_noticeType == ClearRewardNoticeType.Notify)
		{
			format = Localization.Localize("CLEARREWARD1");
		}
		else if (_noticeType == ClearRewardNoticeType.Reward)
		{
			format = Localization.Localize("CLEARREWARD2");
		}
		else
		{
			format = string.Empty;
		}
		StageTheme stageTheme = CommonUtil.GetStageTheme(_clearedStageIndex);
		// The stage theme is passed into the format as its integer value.
		_labelMessage.text = string.Format(format, (int)stageTheme);
	}
}
