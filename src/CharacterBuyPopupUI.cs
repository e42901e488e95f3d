/*
 * Show stores the listener and method name, opens the popup and fills it from
 * CharacterDataManager; Buy closes it and then forwards to the listener by SendMessage.
 */
using UnityEngine;

// 캐릭터 상품을 사기 전에 그 캐릭터(최대 레벨 능력치)를 보여 주고 확인을 받는 팝업.
// 사기를 누르면 eventListener 에 methodName 을 보낸다.
public class CharacterBuyPopupUI : AbstractPopupUI<CharacterBuyPopupUI>
{
	public UILabel nameLabel;
	public UILabel descLabel;
	public UILabel atkTypeLabel;
	public UILabel hpLabel;
	public UILabel atkLabel;
	public UILabel defLabel;
	public UITexture characterTexture;
	public UIImageGauge gradeGauge;

	private GameObject eventListener_;
	private string methodName_;

	public void Show(int character, string desc, GameObject eventListener, string methodName)
	{
		eventListener_ = eventListener;
		methodName_ = methodName;

		OnShow();

		nameLabel.text = CharacterDataManager.GetCharacterName(character);
		descLabel.text = desc;
		atkTypeLabel.text = Localization.Localize("ATKTYPE" + (int)CharacterDataManager.GetAttackType(character));

		// Stats are shown at the character's maximum level, not its current one.
		sStatusData status = CharacterDataManager.GetStatusData(-1, character, CharacterDataManager.GetMaxLevel(character), CharacterType.Player, false);
		hpLabel.text = status.hp.ToString();
		atkLabel.text = status.atk.ToString();
		defLabel.text = status.def.ToString();

		CommonUtil.SetCharacterTexture(characterTexture, character);
		gradeGauge.SetCharacter(character);
	}

	void ClickBuy()
	{
		// Copied to locals before OnClose, so the message uses the values set by Show whatever
		// closing does.
		GameObject eventListener = eventListener_;
		string methodName = methodName_;
		OnClose();

		if (null != eventListener && !string.IsNullOrEmpty(methodName))
		{
			// DontRequireReceiver keeps a missing method from raising an error.
			eventListener.SendMessage(methodName, SendMessageOptions.DontRequireReceiver);
		}
	}

	void ClickCancel()
	{
		OnClose();
	}

	void Update()
	{
		// The back key acts as Cancel.
		if (CommonUtil.IsBackKeyPressed(gameObject))
		{
			ClickCancel();
		}
	}
}
