/*
 * Acts as one button in either the group grid or the channel grid, depending on bGroupButton.
 * SetData stores the number, writes a channel-range or channel-number label, and disables the
 * button of the channel already joined. A click on a group button calls ChatUI.SetChannelGroup and
 * broadcasts the button's transform so the highlight moves onto it. A click on a channel button
 * calls ChatUI.SetChannel. Press, drag and scroll messages are passed to the parent, so the list
 * can still scroll while a finger is on a button.
 */
using UnityEngine;

public class ChatChannelSlot : MonoBehaviour
{
	private const int	CHANNEL_GROUP_UNIT = 50;

	public UILabel		label;
	public bool			bGroupButton;

	private int			_number;
	private bool		_bUpdate = true;

	void Awake()
	{
	}

	void Update()
	{
		// Runs only once. On the first frame, a group button that matches ChatUI's current group
		// announces its transform, which places the highlight after the grid is rebuilt.
		if ( !_bUpdate )			return;

		if ( bGroupButton )
		{
			if ( ChatUI.instance.IsCurChannelGroup( _number ) )
			{
				CustomEventObj evt = new CustomEventObj( CustomEventObj.UI_UPDATE_CHAT_GROUP_SELECT );
				evt.arguments.Add( "transform", transform );
				SingletonMono<EventManager>.Instance.dispatchEvent( evt );
			}
		}

		_bUpdate = false;
	}

	void SetData( int number )
	{
		_number = number;
		bool enable = true;

		if ( bGroupButton )
		{
			string			curSelectNation = System.Enum.GetName( typeof( CHAT_NATION ),
				(int)ChatUI.instance.chatNationType );

			int min			= ServerInfo.GetMinChatServerIdx( curSelectNation );
			int max			= ServerInfo.GetMaxChatServerIdx( curSelectNation );
			// This is the same block math as ChatChannelSelect.UpdateChannelList. With min 1, max
			// 120 and number 2, cur is 2, so the label reads 101 to min(150, 120) = 120.
			int cur			= number - min / CHANNEL_GROUP_UNIT;

			int min2		= CHANNEL_GROUP_UNIT * cur + min >= min ? CHANNEL_GROUP_UNIT * cur + min : min;
			int max2		= CHANNEL_GROUP_UNIT * cur + min + CHANNEL_GROUP_UNIT - 1 <= max ? cur * CHANNEL_GROUP_UNIT + min + CHANNEL_GROUP_UNIT - 1 : max;
			label.text		= string.Format( Localization.Localize( "CHAT20" ), min2, max2 );
		}
		else
		{
			// Only channel buttons can be disabled here, and only when they match the current
			// channel.
			enable		= !ChatUI.instance.IsCurChannel( _number );
			label.text 	= _number.ToString();
		}
		
		UIButton button = transform.GetComponent<UIButton>();
		if ( button )	button.isEnabled = enable;
	}

	void OnClick()
	{
		if ( bGroupButton )
		{
			ChatUI.instance.SetChannelGroup( _number );

			CustomEventObj evt = new CustomEventObj( CustomEventObj.UI_UPDATE_CHAT_GROUP_SELECT );
			evt.arguments.Add( "transform", transform );
			SingletonMono<EventManager>.Instance.dispatchEvent( evt );
		}
		else
		{
			ChatUI.instance.SetChannel( _number );
		}
	}

	void OnPress( bool pressed )
	{
		// Propagate the message to the grid/table
		transform.parent.SendMessage( "OnPress", pressed, SendMessageOptions.DontRequireReceiver );
	}

	void OnDrag( Vector2 delta )
	{
		// Propagate the message to the grid/table
		transform.parent.SendMessage( "OnDrag", delta, SendMessageOptions.DontRequireReceiver );
	}

	void OnScroll( float delta )
	{
		// Propagate the message to the grid/table
		transform.parent.SendMessage( "OnScroll", delta, SendMessageOptions.DontRequireReceiver );
	}
}
