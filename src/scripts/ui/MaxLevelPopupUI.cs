/*
 * Shows queued character ids one at a time after a white flash, while turning off input on every
 * other UICamera. Callers add ids with AddCharacter, then call Show; each close click shows the
 * next id until the queue is empty, then runs a follow-up (mission success popup or battle
 * tutorial) and hides. The instance property finds an existing component or instantiates the
 * prefab from an asset bundle, always leaving it inactive.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MaxLevelPopupUI : MonoBehaviour {
	public UICamera				rootCamera;
	public UILabel				nameLabel;
	public LobbyCharacterView	characterView;
	public UIImageGauge			uiGrade;
	public EnchantWihte			whitePanel;
	public GameObject			MaxLevelInfo;
	public GameObject			black;

	/// <summary>
	/// Set by Show and read by CheckCloseAction to decide what opens when the popup finishes.
	/// </summary>
	private bool bShowMissionPopup_ = false;
	private bool bShowBattleTutorial_ = false;

	private List<int>			characterList_ = new List<int>();
	private List<UICamera>		cameraList_ = new List<UICamera>();

	private static MaxLevelPopupUI instance_;
	public static MaxLevelPopupUI instance {
		get {
			if (null == instance_) {
				instance_ = FindObjectOfType(typeof(MaxLevelPopupUI)) as MaxLevelPopupUI;
				
				if (null == instance_) {
					GameObject obj = AssetBundleLoader.Load("ui/MaxLevelPopupUI.prefab", typeof(GameObject)) as GameObject;
					GameObject clone = Instantiate(obj, Vector3.zero, Quaternion.identity) as GameObject;
					instance_ = clone.GetComponent<MaxLevelPopupUI>();
				}
				// Starting inactive makes Show's activeSelf check treat a freshly loaded instance
				// as closed.
				instance_.gameObject.SetActive(false);
			}
			return instance_;
		}
	}

	void Start () {
	}
	
	void OnDestroy(){
		// Lets the next instance access search or load again instead of holding a destroyed
		// object.
		instance_ = null;
	}

	void OnDisable()
	{
		// Runs on every deactivation, including Hide, so the loaded character view is released
		// each time the popup closes.
		characterView.Unload(-1);
	}


	void ClickClose()
	{
		// An empty queue means SetCharInfo has already removed and shown the last id.
		if(characterList_.Count == 0) {
			CheckCloseAction();
			Hide();
		}
		else {
			SetCharInfo();
		}
	}

	public void AddCharacter(int character)
	{
		characterList_.Add(character);
	}
	public void Show( bool bShowMissionPopup = false, bool bShowBattleTutorial = false )
	{
		bShowMissionPopup_ = bShowMissionPopup;
		bShowBattleTutorial_ = bShowBattleTutorial;
		// When already open or nothing is queued, nothing is displayed and the follow-up runs at
		// once. Example: an empty queue with bShowMissionPopup true opens MissionSuccessPopupUI
		// directly.
		if (gameObject.activeSelf || characterList_.Count == 0){
			CheckCloseAction();
			return;
		}

		EnableCollision (false);
		gameObject.SetActive(true);
		StartCoroutine("StartEffect");
	}
	
	private IEnumerator StartEffect()
	{
		// The content appears 0.3 s into the flash, and the flash is hidden 0.4 s later.
		whitePanel.Show( 0.7f, false );
		yield return new WaitForSeconds( 0.3f );
		black.SetActive(true);
		MaxLevelInfo.SetActive(true);
		SetCharInfo();
		yield return new WaitForSeconds( 0.4f );
		whitePanel.Hide();
	}

	private void CheckCloseAction()
	{
		if(bShowMissionPopup_) {
			MissionSuccessPopupUI.instance.Show();
		}
		else if(bShowBattleTutorial_ && DungeonGrowUpWorldMain.instance != null) {
			DungeonGrowUpWorldMain.instance.StartBattleTutorial();
		}
	}

	public void SetCharInfo()
	{
		// Requires a non-empty queue; ids are shown first-in first-out because index 0 is read and
		// then removed.
		nameLabel.text = CharacterDataManager.GetCharacterName( characterList_[0] );
		uiGrade.SetCharacter(characterList_[0]);
		characterView.layer = 28;
		characterView.LoadCharacter(1, characterList_[0], false );
		characterList_.RemoveAt(0);
		CommonUtil.UpdateNewIcon();
	}
	
	public void Hide()
	{
		if( !gameObject.activeSelf )
		{
			return;
		}
		
		EnableCollision( true );

		gameObject.SetActive(false);
		black.SetActive(false);
		MaxLevelInfo.SetActive(false);
	}
	
	/// <summary>
	/// Disabling records each UICamera except rootCamera whose collision was on, then turns it off.
	/// Enabling restores only those recorded, skipping destroyed ones, so cameras already off stay
	/// off.
	/// </summary>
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
