/*
 * Stage detail popup. While it is enabled, every other UICamera that had collision on is switched
 * off and recorded, then switched back on in OnDisable, so only rootCamera takes input. The first
 * Update after each enable fills in the stage number, clear time, monster icons and drop list for
 * SharedData.stageIndex.
 */
using UnityEngine;
using System.Collections.Generic;

public class WorldDungeonInfo : MonoBehaviour {
	public UICamera rootCamera;
	public UILabel stageLabel;
	public UILabel timeLabel;
	public DungeonMonsterInfo[] monsterInfo;
	public DropList itemDroplist;
	public GameObject rankPanel;
	private bool update_ = false;
	
	private List<UICamera> cameraList_ = new List<UICamera>();
	
	void Start() {
		float size = 80.0f;
		DropListSlot.spriteSize = new Vector2(size, size);		
	}
	
	void OnEnable() {
		float size = 80.0f;
		DropListSlot.spriteSize = new Vector2(size, size);
		// Defers filling to the next Update, once per enable.
		update_ = true;
		
		cameraList_.Clear();
		// Only cameras that had collision on are recorded, so OnDisable turns back on just those.
		UICamera[] cameras = FindObjectsOfType(typeof(UICamera)) as UICamera[];
		foreach(UICamera c in cameras) {
			if( c == rootCamera || c == null) {
				continue;
			}
			if( c.IsCollisionEnabled() ) {
				c.EnableCollision(false);
				cameraList_.Add(c);
			}
		}
	}
	
	void OnDisable() {
		DropListSlot.spriteSize = Vector2.zero;
		
		foreach(UICamera camera in cameraList_) {
			camera.EnableCollision(true);
		}
	}
	
	void Update() {
		if(!update_) {
			return;
		}
		update_ = false;
		
		int stageIndex = SharedData.stageIndex;
		// Shows the last two digits; for example, stage 30015 shows 15.
		stageLabel.text = (stageIndex % 100).ToString();
		SetTime(SharedData.GetStageClearTime(stageIndex));
		
		foreach(DungeonMonsterInfo i in monsterInfo) {
			i.gameObject.SetActive(false);
		}
		
		List<int> mobList = StageDataManager.GetStageMobList(stageIndex);
		// mobList must not be longer than monsterInfo, since every entry indexes a slot.
		for(int i = 0; i < mobList.Count; ++i) {
			CommonUtil.SetCharacterIcon(monsterInfo[i].sprite, mobList[i]);
			monsterInfo[i].gameObject.SetActive(true);
			monsterInfo[i].id = mobList[i];
		}
		
		itemDroplist.UpdateList(StageDataManager.GetDropData(stageIndex));
	}
	
	void SetTime(int sec) {
		// Times of 0 or less, or 99999 and above, show "-".
		if(0 < sec && sec < 99999) {
			timeLabel.text = TimerManager.GetTimeString(sec);
		}
		else {
			timeLabel.text = "-";
		}
	}
	
	void OnClickEnter() {
		this.gameObject.SetActive(false);
		
		LobbySceneBase.SwitchSceneAsync(LobbyScene.Ready, false);
		
	}
	
	void OnClickRank() {
		rankPanel.SetActive(true);
	}
	
	void OnStepEnd(TutorialData data)
	{
		// Tutorial step 210 enters the stage as if Enter had been clicked.
		switch( data.step )
		{
		// 스테이지 튜토리얼 중, 시작
		case 210: OnClickEnter(); break;
		}
	}	
}
