/*
 * Adapts MyCharacterInfo for chat. The base per-frame Update is replaced with nothing, and HP, ATK
 * and DEF come from the character, its level and its enchant level. On close and on disable the
 * data is cleared or the panel hidden, and the character view is reloaded with fixed arguments.
 */
using UnityEngine;

public class ChatCharacterInfo : MyCharacterInfo
{
	protected override void Start()
	{
		base.Start();
	}

	private void ClickCharacter( CustomEventObj evt )
	{
		data = (CharacterData)evt.arguments["data"];
		UpdateUI();
	}

	protected override void Update()
	{
	}

	protected override void UpdateStatus()
	{
		sStatusData d = CharacterDataManager.GetStatusData( -1, data_.character, data_.level, CharacterType.Player, false );
		// Enchant bonuses change d in place through ref, before any label reads it.
		CharacterDataManager.ApplyEnchantStatus( data_.enchant_lv, ref d );

		hpLabel.text	= d.hp.ToString();
		atkLabel.text	= d.atk.ToString();
		defLabel.text	= d.def.ToString();
	}
	
	protected override void OnEnable()
	{
		base.OnEnable();
	}
	
	protected override void OnDisable()
	{
		base.OnDisable();
		data = null;
		characterView.LoadCharacter( 1, 0, false );
	}

	void OnClickClose()
	{
		ChatUI.instance.HideCharacterInfo();
		characterView.LoadCharacter( 1, 0, false );
	}
}
