/*
 * Keeps a scrolling chat log with at most maxLines rows. New messages are added at the front, and
 * once the grid is full the last row is moved to the front and reused. Every message is also sent
 * to the ChatPreview strip. While enabled, the list takes input for itself by turning off
 * collision on every other UICamera that had it, and it turns only those back on when disabled.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 채팅 목록용
/// </summary>
public class ChatList : MonoBehaviour
{
    public int			maxLines = 20;

	public GameObject	prefab;
    public UICamera		rootCamera;
    public UIGrid		grid_;
    public UIPanel		panel_;
    public UIDraggablePanel	drag_;
    public ChatPreview		preview;
    
    private bool		isInit_ = false;
	private List<UICamera>	cameraList_	= new List<UICamera>();

	void Awake()
	{
	}

	void Start()
	{
        isInit_ = true;
	}
    
    void OnEnable()
    {
        EnableCollision( false );

        // OnEnable runs before Start, so isInit_ skips scrolling on the very first enable.
        if ( isInit_ )
        {
            grid_.ScrollTo( 1f );    
        }
    }

    void OnDisable()
    {
        EnableCollision( true );
    }

    public void Append( string openid, string msg )
    {
		GameObject go;

		if ( grid_.GetItemCount() < maxLines )
		{
			go = grid_.AddFront( prefab );
		}
		else
		{
			// With maxLines 20, the row at index 19 is moved to the front and shown again, so the
			// row count never goes above 20.
			go = grid_.MoveToFront( (maxLines - 1) );
			go.SetActive( true );
		}
		
		ChatListItem[] items = go.GetComponentsInChildren<ChatListItem>( true );
		foreach ( ChatListItem item in items )
		{
			item.SetMessage( openid, msg );
		}
		preview.SetMessage( openid, msg );
		
		grid_.Reposition();
		
		if ( transform.parent.gameObject.activeSelf )
		{
			// The list scrolls to the newest line only when its parent is active and nobody is
			// dragging, so reading older lines is not interrupted.
			if ( !drag_.pressed && isInit_ )
	    		grid_.ScrollTo( 1f );
		}
    }
    
    public void AppendSystem( string openid, string msg )
    {
		GameObject go;
		if ( grid_.GetItemCount() < maxLines )
		{
			go = grid_.AddFront( prefab );
		}
		else
		{
			go = grid_.MoveToFront( (maxLines - 1) );
			go.SetActive( true );
		}
		
		ChatListItem[] items = go.GetComponentsInChildren<ChatListItem>( true );
		foreach ( ChatListItem item in items )
		{
			item.SetSystemMessage( openid, msg );
		}
		preview.SetSystemMessage( openid, msg );
		
		grid_.Reposition();
		
		if ( transform.parent.gameObject.activeSelf )
		{
			if ( !drag_.pressed && isInit_ )
		        grid_.ScrollTo( 1f );
		}
    }
    
    /// <summary>
    /// 모달 팝업을 제어하기 위해, Collision을 제어합니다.
    /// </summary>
	private void EnableCollision( bool enable )
    {
		// Each disable pass rebuilds cameraList_ from scratch. Enabling restores only the listed
		// cameras and skips any that have been destroyed since.
		if ( !enable )
		{
			cameraList_.Clear();
			UICamera[] cameras = FindObjectsOfType( typeof( UICamera ) ) as UICamera[];
			
			foreach ( UICamera cam in cameras )
			{
				if ( cam == rootCamera )		continue;

				if ( cam.IsCollisionEnabled() )
				{
					cam.EnableCollision( false );
					cameraList_.Add( cam );
				}
			}
			
			// The root camera is turned on no matter what its previous state was.
			rootCamera.EnableCollision( true );
		}
		else
		{
			foreach ( UICamera cam in cameraList_ )
			{
				if ( null != cam )
				{
				    cam.EnableCollision( true );
				}
			}
		}
    }
}
