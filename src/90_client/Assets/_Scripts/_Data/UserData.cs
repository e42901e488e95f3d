/*
 * Describes another user: profile fields, friend state, several timers and a FriendData record,
 * with level and character id kept in NmssSv wrappers. Both constructors leave data non-null. The
 * is… properties classify the user from data.fbid, buddystate and userid, and spriteName turns the
 * character id into text, so 1203 becomes "1203".
 */
using UnityEngine;
using System;

[Serializable]
public class UserData : CustomScoreData
{
	public FriendData data;
	public string userid;
	[HideInInspector] public string nick;
	[HideInInspector] public int friendship;
	[HideInInspector] public bool message_blocked;
	[HideInInspector] public TimerData login_timer;
	[HideInInspector] public TimerData send_timer;
	[HideInInspector] public TimerData recv_timer;
	[HideInInspector] public TimerData pickup_timer;
	[HideInInspector] public TimerData key_timer;
	public FRIEND_STATE buddystate;
	public bool isNew;
	public eFRIEND_TYPE slotType;
	public string locale;
	private NMSSSV.NmssSvInt level_ = new NMSSSV.NmssSvInt(0);
	private NMSSSV.NmssSvInt character_ = new NMSSSV.NmssSvInt(0);

	public UserData() : this(null)
	{
	}

	public UserData(FriendData friend)
	{
		if(friend != null)
			data = friend;
		else
			data = new FriendData();
	}

	public int level
	{
		get 
		{
			return level_.Get();
		}
		set
		{
			level_.Set(value);
		}
	}

	public int character
	{
		get
		{
			return character_.Get();
		}
		set
		{
			character_.Set(value);
		}
	}

	public bool isRealFriend
	{
		get
		{
			return !string.IsNullOrEmpty(data.fbid);
		}
	}

	public bool isMessageBlocked
	{
		get
		{
			return this.message_blocked;
		}
	}

	public bool isFriend
	{
		get
		{
			return isRealFriend || buddystate == FRIEND_STATE.ISFRIEND;
		}
	}

	public bool isDummyFriend
	{
		get
		{
			// Requires userid to be non-null, since Length is read on it. Ids of three characters
			// or fewer count as dummy unless fbid is set, so "42" with no fbid gives true.
			return !isRealFriend && !(userid.Length > 3);
		}
	}

	public string spriteName
	{
		get
		{
			return character.ToString();
		}
	}
}
