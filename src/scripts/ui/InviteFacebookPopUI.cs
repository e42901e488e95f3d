/*
 * Parses a JSON string of invitable Facebook friends, wraps each entry, sorts the list by name and
 * hands it to a grid that builds one invitePrefab item per entry. The two wrapper classes at the
 * end read their fields from the held JSONObject on every property access rather than copying
 * values.
 */
using UnityEngine;
using System.Collections.Generic;

public class InviteFacebookPopupUI : AbstractPopupUI<InviteFacebookPopupUI> {
	//---------------------------------------------------------------
	// inspector
	//---------------------------------------------------------------
	public UICustomGrid	mGridList;		//grid
	public GameObject	invitePrefab;
	
	//---------------------------------------------------------------
	// value
	//---------------------------------------------------------------
	private List<object>	mViewList = new List<object>();	//view list
	
	//---------------------------------------------------------------
	// method
	//---------------------------------------------------------------
	//show
	void OnShow( string jsonData, GameObject eventListener = null, string methodName = "" )
	{
		// The base popup gets no listener, and this method ignores its own eventListener and
		// methodName arguments.
		base.OnShow( null, string.Empty );
		
		// friendList yields an empty array when "invitable_friends" is absent, so the loop then
		// adds nothing.
		FacebookInvitableFriendListdData	allList	= new FacebookInvitableFriendListdData( new JSONObject( jsonData ) );
		FacebookInvitableFriendData			data	= null;
		
		//create data
		for( int i = 0 ; i < allList.friendList.Length ; ++i )
		{
			data	= new FacebookInvitableFriendData( allList.friendList[i] );
			mViewList.Add( data );
		}
		
		//sort
		mViewList.Sort( 
				delegate(object l_value, object r_value )
				{
					// Only FacebookInvitableFriendData objects are put in the list, so the casts
					// succeed. string.Compare uses culture-aware ordering, so "alice" sorts before
					// "Bob".
					FacebookInvitableFriendData	friend_l = l_value as FacebookInvitableFriendData;
					FacebookInvitableFriendData	friend_r = r_value as FacebookInvitableFriendData;
					
					return string.Compare( friend_l.name, friend_r.name );
				}
			);
		
		//grid update
		mGridList.SetDataList( invitePrefab, mViewList );
	}
	
	public static void Show( string jsonData )
	{
		instance.OnShow( jsonData );
	}
	
	//---------------------------------------------------------------
	// event call
	//---------------------------------------------------------------
	void OnClickInvite()
	{
	}

	//---------------------------------------------------------------
	// destroy check
	//---------------------------------------------------------------
	protected override void OnDestroy ()
	{
		// Empties the view list before the base teardown runs.
		mViewList.Clear();
		
		base.OnDestroy ();
	}
}

public class FacebookInvitableFriendListdData : JSONData
{
	public FacebookInvitableFriendListdData( JSONObject data )
	{
		jsonData				= data;
	}
	
	/// <summary>
	/// Reads invitable_friends.data and falls back to an empty array only when the outer
	/// "invitable_friends" object is missing.
	/// </summary>
	public JSONObject[]	friendList { get { JSONObject j1 = jsonData.GetJSONObject("invitable_friends"); if(j1!=null) return j1.GetJSONArray("data"); return new JSONObject[0]; } }
}

public class FacebookInvitableFriendData : JSONData
{
	public bool	isChecked;
	
	public FacebookInvitableFriendData( JSONObject data ){
		jsonData = data;
	}
	
	public string name				{ get { return jsonData.GetString( "name" ); } }
	public string id				{ get { return jsonData.GetString( "id" ); } }
	
	/// <summary>
	/// Both picture properties walk picture.data with no null checks, so they rely on each friend
	/// entry having that nested object.
	/// </summary>
	public bool is_silhouette		{ get { return jsonData.GetJSONObject( "picture" ).GetJSONObject( "data" ).GetBoolean( "is_silhouette" ); } }
	public string url				{ get { return jsonData.GetJSONObject( "picture" ).GetJSONObject( "data" ).GetString( "url" ); } }
	
}
