/*
 * Shows one popup for completed missions whose ids are collected in the shared
 * FriendManager.mission_success_list. Show picks a single mission by a fixed type priority, fills
 * title and text, empties the shared list and disables other UICameras until closed. Closing
 * either hides the popup or switches the lobby to the matching mission screen. Hiding, or calling
 * Show with an empty list, opens the event dungeon popup when the current scene is Dungeon;
 * MaxLevelPopupUI calls Show when its queue finishes.
 */
using UnityEngine;
using System.Collections.Generic;

public class MissionSuccessPopupUI : MonoBehaviour
{
	public UICamera				rootCamera;
	public UILabel				contentsLabel;
	public UILabel				characterLabel;
	public GradientLabel		titleLabel;

	static readonly int character = 174; // ※ 하드 코딩입니다
	/// <summary>
	/// Holds the last mission found; SetMissionData leaves it unchanged when no listed id resolves.
	/// </summary>
	private MissionData data_;

	private List<UICamera>	cameraList_ = new List<UICamera>();

	private static MissionSuccessPopupUI instance_;
	public static MissionSuccessPopupUI instance {
		get {
			if (null == instance_) {
				instance_ = FindObjectOfType(typeof(MissionSuccessPopupUI)) as MissionSuccessPopupUI;
				
				if (null == instance_) {
					GameObject obj = AssetBundleLoader.Load("ui/MissionSuccessPopupUI.prefab", typeof(GameObject)) as GameObject;
					GameObject clone = Instantiate(obj, Vector3.zero, Quaternion.identity) as GameObject;
					instance_ = clone.GetComponent<MissionSuccessPopupUI>();
				}
				instance_.gameObject.SetActive(false);
			}
			return instance_;
		}
	}
	
	void OnDestroy()
	{
		instance_ = null;
	}
	
	void ClickClose()
	{
		Hide();
	}

	void ClickGoToMission()
	{
		LobbySceneBase.instance.RemoveToStopScene( LobbyScene.Main );

		// Train missions open the training scene; every other type opens the mission scene with
		// the tab chosen by GetMissionTabType.
		if(data_.daily_type == (int) EnumMissionDailyType.Train) {
			LobbySceneBase.SwitchSceneAsync( LobbyScene.MissionTraining , true, null );
		}
		else {
			LobbySceneBase.SwitchSceneAsync( LobbyScene.Mission , true, null );
			MissionList.selectedTab = GetMissionTabType(data_.daily_type);
		}
		Hide();
	}

	/// <summary>
	/// Maps Continue to 0, Daily to 1, Event to 2 and Weekly to 3; any other type falls back to 1.
	/// </summary>
	private int GetMissionTabType(int dailyType)
	{
		switch((EnumMissionDailyType) dailyType)
		{
		case EnumMissionDailyType.Daily:
			return 1;
		case EnumMissionDailyType.Event:
			return 2;
		case EnumMissionDailyType.Continue:
			return 0;
		case EnumMissionDailyType.Weekly:
			return 3;
		default:
			return 1;
		}
	}

	public void Show()
	{
		// With no ids, no popup appears and the close event runs directly.
		if (FriendManager.mission_success_list.Count == 0)
		{
			MissionCloseEvent();
			return;
		}

		EnableCollision(false);
		gameObject.SetActive(true);
		SetMissionInfo();
	}

	private void SetMissionInfo()
	{
		SetMissionData();
		if(data_ == null) {
			// Hide restores the cameras disabled just above and runs the close event.
			Hide();
			return;
		}

		// The title key is the type number appended to a prefix; a daily_type of 2 reads
		// "MISSIONSUCCESSPOPUP2".
		titleLabel.SetText(Localization.Localize("MISSIONSUCCESSPOPUP" + data_.daily_type));
		contentsLabel.text = string.Format(Localization.Localize("MISSIONACHEIVEMENT2"), data_.title);

		// Every other id in the list is dropped here, so each Show presents at most one mission.
		FriendManager.mission_success_list.Clear();
	}

	/// <summary>
	/// Slot order sets priority; the lowest filled slot is shown.
	/// </summary>
	private enum priority
	{
		TRAINING,
		DAILY,
		EVENT,
		WEEKLY,
		CONTINUE,
		
		MAX,
	}
	
	// 이번에 빌드할 때, 팝업우선순위 최신화안된 게 걸려서.. 갹필하게 우선순위로 처리하도록 작성합니다
	void SetMissionData()
	{
		int result = 0;
		MissionData tempData = null;
		int[] resultData = new int[(int) priority.MAX];
			
		int bitCheck = 0;
		for(int i = 0; i < FriendManager.mission_success_list.Count; ++i) {
			tempData = MissionManager.GetMissionData(FriendManager.mission_success_list[i]);
			if(tempData == null)
				continue;
			
			if((bitCheck & (1 << (int) priority.TRAINING)) == 0
			   && tempData.daily_type == (int) EnumMissionDailyType.Train) {
				bitCheck |= (1 << (int)priority.TRAINING);
				resultData[(int) priority.TRAINING] = tempData.id;
			}
			
			if((bitCheck & (1 << (int) priority.DAILY)) == 0
			   && tempData.daily_type == (int) EnumMissionDailyType.Daily) {
				bitCheck |= (1 << (int)priority.DAILY);
				resultData[(int) priority.DAILY] = tempData.id;
			}
			
			if((bitCheck & (1 << (int) priority.EVENT)) == 0
			   && tempData.daily_type == (int) EnumMissionDailyType.Continue) {
				bitCheck |= (1 << (int)priority.EVENT);
				resultData[(int) priority.EVENT] = tempData.id;
			}
			
			if((bitCheck & (1 << (int) priority.WEEKLY)) == 0
			   && tempData.daily_type == (int) EnumMissionDailyType.Weekly) {
				bitCheck |= (1 << (int)priority.WEEKLY);
				resultData[(int) priority.WEEKLY] = tempData.id;
			}
			
			if((bitCheck & (1 << (int) priority.CONTINUE)) == 0
			   && tempData.daily_type == (int) EnumMissionDailyType.Event) {
				bitCheck |= (1 << (int)priority.CONTINUE);
				resultData[(int) priority.CONTINUE] = tempData.id;
			} 
		}

		for(int i = 0; i < (int) priority.MAX; ++i) {
			if((bitCheck & (1 << i)) != 0) {
				result = resultData[i];
				break;
			}
		}

		// Zero means no slot was marked, and data_ keeps its earlier value.
		if(result == 0) {
			return;
		}

		data_ = MissionManager.GetMissionData(result);
	}

	public void SetMissionList(List<int> mission_list)
	{
		// Appends without removing duplicates; only the first id of each type counts anyway.
		FriendManager.mission_success_list.AddRange(mission_list);
	}
	
	private void MissionCloseEvent()
	{
		LobbyScene curScene = LobbySceneBase.GetCurrentScene();
		
		// Outside the Dungeon scene, closing leads to nothing further.
		if(curScene != LobbyScene.Dungeon)
		{
			return;
		}
		
		DungeonGrowUpWorldMain.instance.ShowEventDungeonIntoPopup();
	}
	
	public void Hide()
	{
		if( !gameObject.activeSelf )
		{
			return;
		}
		
		EnableCollision( true );
		
		gameObject.SetActive(false);

		MissionCloseEvent();
	}

	public void ClearMissionList()
	{
		FriendManager.mission_success_list.Clear();
	}

	private void EnableCollision( bool enable )
	{
		if(enable == false)
		{
			cameraList_.Clear();
			UICamera[] cameras = FindObjectsOfType( typeof( UICamera ) ) as UICamera[];
			foreach( UICamera camera in cameras )
			{
				if( camera == rootCamera )
				{
					continue;
				}
				if( camera.IsCollisionEnabled() )
				{
					camera.EnableCollision( false );
					
					cameraList_.Add( camera );
				}
			}
		}
		else
		{
			foreach( UICamera camera in cameraList_ )
			{
				if( null != camera )
				{
					camera.EnableCollision( true );
				}
			}
		}
	}
}
