/*
 * Shows the selected stage's title and a ranking of clear times for the player and friends.
 * Enabling the panel sets a flag, so the next Update runs UpdateUI once. UpdateUI only fetches
 * again when SharedData.stageIndex differs from the last stage shown. Each fetch requests clear
 * times for the stage, passing each friend's openid. The response handler parses the records,
 * sorts them fastest first and fills the three ranked slots plus the player's own slot.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using LitJson;

public class DungeonInfoPanel : MonoBehaviour {
	public UILabel nameLabel;
	public DungeonUserSlot[] userSlots;
	public DungeonUserSlot mySlot;
	
	/// <summary>
	/// One parsed record: the clear time in seconds, the player's openid, and three character types
	/// shown as icons.
	/// </summary>
	public struct sUserData
	{
		public int sec;
		public string userid;
		public int slot1_ctype;
		public int slot2_ctype;
		public int slot3_ctype;
	}
	
	/// <summary>
	/// Set on enable and cleared after one UpdateUI call, so the work happens in the first Update
	/// after activation.
	/// </summary>
	bool update_;
	void Awake()
	{
		foreach (DungeonUserSlot slot in userSlots) {
			slot.gameObject.SetActive( false );
		}
		mySlot.gameObject.SetActive(false);
	}
	// Use this for initialization
	void Start () {
		
	}
	void OnEnable()
	{
		update_ = true;	
	}	
	void Update () {
		if (update_) {
			UpdateUI();
			update_ = false;
		}
	}
	/// <summary>
	/// Starts at -1 so the first UpdateUI always runs; later calls for an unchanged stage leave the
	/// slots as they were.
	/// </summary>
	int stageIndex_ = -1;
	void UpdateUI()
	{
		if( stageIndex_ == SharedData.stageIndex )return;
		stageIndex_ = SharedData.stageIndex;
		
		SendGetClearTime();
		// Stage indexes encode theme and stage number: 30105 gives theme 3 and stage 5.
		int themeIndex = SharedData.stageIndex / 10000;
		int index = SharedData.stageIndex % 100;
		nameLabel.text = Localization.Localize("CHAPTER" + themeIndex) + " " + string.Format(Localization.Localize("CHAPTER10"), index);
	}
	void SendGetClearTime()
	{		
		// Slots stay hidden until the response fills them, so rows from another stage are not left
		// showing.
		foreach (DungeonUserSlot slot in userSlots) {
			slot.gameObject.SetActive( false );
		}
		
		mySlot.gameObject.SetActive(false);
		
		StringBuilder sb = new StringBuilder(10000);
		sb.Append("getdungeoncleartime?stage=" + stageIndex_);
		
		IList<UserData> friendList = FriendManager.GetFriendList();
		for(int i =0;i<friendList.Count;i++) 
		{		  
			// Only entries flagged as friends are added, each as a repeated parameter, e.g.
			// &fid=a&fid=b.
			if(friendList[i].isFriend) {
		    	sb.Append("&fid=");
		    	sb.Append(friendList[i].data.openid);
			}  
		}
		
		WWWUtil.instance.CachedGet(sb.ToString(), this.gameObject, "onSuccess", "LoadTitle", 30);
	}
			
	void onSuccess(string text)
	{		
		List<sUserData> listUserData = new List<sUserData>();
		sUserData userData = new sUserData();
		
		JsonReader reader = new JsonReader(text);
		while( reader.Read() ) {
			if( reader.Token==JsonToken.PropertyName ) {
				if( JsonUtil.IsPropertyName(reader, "myrecord") ) {
				} else if( JsonUtil.IsPropertyName(reader, "records") ) {
					while( reader.Read() ) {
						if( reader.Token==JsonToken.ArrayEnd ) {
							break;
						} else if( JsonUtil.IsObjectStartToken(reader) ) {							
							userData = new sUserData();
							// 99999 marks a record with no sec field; such records are dropped at
							// the object end.
							userData.sec = 99999;
						} else if( reader.Token==JsonToken.ObjectEnd ) {							

							// Only the first record from each openid is kept, so each player
							// appears at most once.
							bool dup = false; 
							foreach(sUserData item in listUserData) {
								if(item.userid == userData.userid) {
									dup = true;
									break;
								}
							}
							if(dup == false && userData.sec != 99999) {
								listUserData.Add(userData);
							}
						} else if( reader.Token==JsonToken.PropertyName ) {
							if( JsonUtil.IsPropertyName(reader, "sec") ) {
								userData.sec = JsonUtil.GetValueInt(reader);
							} else if( JsonUtil.IsPropertyName(reader, "openid") ) {
								userData.userid = JsonUtil.GetValue(reader);
							} else if( JsonUtil.IsPropertyName(reader, "slot1_ctype") ) {
								userData.slot1_ctype = JsonUtil.GetValueInt(reader);
							} else if( JsonUtil.IsPropertyName(reader, "slot2_ctype") ) {
								userData.slot2_ctype = JsonUtil.GetValueInt(reader);								
							} else if( JsonUtil.IsPropertyName(reader, "slot3_ctype") ) {
								userData.slot3_ctype = JsonUtil.GetValueInt(reader);
							}
						}
					}
				}
			}
		}

		// Sorted ascending by seconds, so the fastest clear gets rank 1.
		listUserData.Sort(DungeonInfoPanel.SortByTime);
		// Counts only records that are shown; unknown users are skipped before it advances, so
		// ranks stay contiguous.
		int index = 0;
						
		string nick, profile_image_url;
		for (int i = 0; i < listUserData.Count; i++) 
		{
			string userid; 
			if(FriendManager.IsMyUserId(listUserData[i].userid)) {
				nick = FriendManager.myData.nick;
				profile_image_url = FriendManager.myData.data.pictureUrl;
				userid = FriendManager.myData.data.openid;
				// The player's own record fills mySlot with its rank and, if it is in the top
				// three, one of userSlots below as well.
				mySlot.gameObject.SetActive(true);
				mySlot.UpdateUI(nick, profile_image_url, index + 1, listUserData[i].sec, listUserData[i].slot1_ctype, listUserData[i].slot2_ctype, listUserData[i].slot3_ctype, userid);
			} else
			{		
			 	sUserData item = listUserData[i];
				UserData data = FriendManager.FindUserData(item.userid);
				// Records whose openid is neither the player's nor a known user's are skipped.
				if(data == null) continue;
				nick = data.nick;
				profile_image_url = data.data.pictureUrl;
				userid = data.data.openid;		
			}
			
			// Only the first three ranks have a slot; lower-ranked friends still advance the
			// counter.
			if(index < 3) {
				DungeonUserSlot slot = userSlots[index];
				slot.UpdateUI(nick, profile_image_url, index + 1, listUserData[i].sec, listUserData[i].slot1_ctype, listUserData[i].slot2_ctype, listUserData[i].slot3_ctype, userid);
			}
			++index;
		}			
	}
	/// <summary>
	/// Comparer for List.Sort that returns -1, 1 or 0 by sec; for example, 40 against 55 gives -1.
	/// </summary>
	public static int SortByTime(sUserData d1, sUserData d2) {		
		if (d1.sec < d2.sec)
			return -1;
		else if (d1.sec > d2.sec)
			return 1;
		return 0;
	}	
}
