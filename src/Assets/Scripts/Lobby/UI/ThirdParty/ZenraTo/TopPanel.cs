/*
 * Registers UpdateUI for the UI_UPDATE event and picks the title sprite for the current lobby
 * scene. OnEnable starts the UpdateTime coroutine and OnDisable stops it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TopPanel : MonoBehaviour {

	public UILabel	coinLabel;
	public UILabel	cashLabel;
	public UILabel	keyLabel;
	public UILabel  friendPointLabel;
	public UIImageGauge	keyGauge;
	public UISprite titleSprite;
	public UILabel keyCount;
	
	void Start()
	{
		// Registration is skipped when there is no EventManager instance.
		if( SingletonMono<EventManager>.Instance != null )
		{
			SingletonMono<EventManager>.Instance.addEventListener( CustomEventObj.UI_UPDATE, gameObject, "UpdateUI" );
		}

		SetTitle();
	}
	
	void OnEnable() 
	{
		// Started by name so that StopCoroutine with the same name can stop it in OnDisable.
		StartCoroutine("UpdateTime");
		UpdateUI();
	}
	
	void OnDisable() 
	{
		StopCoroutine("UpdateTime");
	}
	
	void UpdateUI()
	{
	}
	
	IEnumerator UpdateTime()
	{
		yield return new WaitForSeconds(1f);
	}

	private void SetTitle()
	{
		// Only an existing, active title sprite is changed; an inactive one is left as it is.
		if (titleSprite == null)
			return;

		if (!titleSprite.gameObject.activeSelf)
			return;

		switch (LobbySceneBase.GetCurrentScene())
		{
		case LobbyScene.Dungeon:
			titleSprite.spriteName = "tit_growup";
			break;
		case LobbyScene.GameMode:
			titleSprite.spriteName = "tit_18";
			break;
		case LobbyScene.History:
			titleSprite.spriteName = "2";
			break;
		case LobbyScene.Manage:
			titleSprite.spriteName = "tit1";
			break;
		case LobbyScene.Enchant:
			// Enchant hides the title, and MakePixelPerfect still runs on the hidden sprite.
			titleSprite.gameObject.SetActive(false);
			break;
		}
		// Resizes the sprite to its image's native size; scenes not listed keep the previous
		// sprite name.
		titleSprite.MakePixelPerfect();
	}
}
