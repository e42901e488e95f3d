/*
 * Shows a clickable user name in a chat line. SetId picks the text and colors for an own message,
 * a system message, a real friend, a buddy or anyone else. It then sizes the box collider and the
 * underline to the printed text and returns the width for the caller's layout. A click searches
 * for the user in FriendInfoPopup, but only in the lobby.
 */
using UnityEngine;

public class ChatId : MonoBehaviour
{
	public UILabel  label;
	public UISprite	lineSprite;
    public bool     disableClick;

	private string	id_;
	private string	openid_;

	void Awake()
	{
	}

	void OnClick()
	{
		if ( !CommonUtil.IsInLobby() )		return;

		FriendInfoPopup.instance.SearchUser( id_, openid_ );
	}

	public float SetId( string openid, string id, bool isSystem )
	{
		id_ 			= id;
		openid_			= openid;
		label.text 		= GetString( openid, id, isSystem );
		
        // This printed size drives the collider, the underline scale and the returned x advance.
        Vector2 vec		= CommonUtil.CalculatePrintedSize( label );
		
        if ( disableClick )
        {
            DisableClick();
        }
        else
        {
    		BoxCollider collision	= GetComponent<BoxCollider>();
    		// The center at half the width and minus half the height makes the collider cover text
    		// that runs right and down from the label origin.
    		collision.center		= new Vector3( vec.x * 0.5f, -vec.y * 0.5f, -4.0f );
    		collision.size			= new Vector3( vec.x, vec.y, 1.0f );    
            
            lineSprite.transform.localScale = new Vector3( vec.x, 2f, 1f );
        }
        
		return vec.x;
	}

    private void DisableClick()
    {
        lineSprite.gameObject.SetActive( false );
        
        collider.enabled = false;
    }

	private string GetString( string openid, string id, bool isSystem )
	{
		// Own names are never clickable. The collider stays disabled even though SetId resizes it
		// later. An own system message falls through to the red system style.
		if ( FriendManager.myData.userid == openid )
		{
            DisableClick();

            if ( !isSystem )
    		{
    			label.color = new Color( 0.99f, 0.83f, 0.26f );
    			return string.Format( Localization.Localize( "CHAT8" ), id );
    		}
		}

		if ( isSystem )
		{
			lineSprite.color = Color.red;
			label.color	= Color.red;
			return id;
		}

		// Real friends show the id plus their nickname in green. ISFRIEND buddies use the CHAT9
		// format in the default color.
		UserData userData = FriendManager.FindUserData( openid );
		if ( userData != null )
		{
			if ( userData.isRealFriend )
			{
				lineSprite.color = new Color( 0.38f, 1f, 0.27f );
				label.color	= new Color( 0.38f, 1f, 0.27f );
				return string.Format( "{0} ({1})", id, userData.data.nickName );
			}
			else if ( userData.buddystate == FRIEND_STATE.ISFRIEND )
			{
				return string.Format( Localization.Localize( "CHAT9" ), id );
			}
		}
		
		return id;
	}
}
