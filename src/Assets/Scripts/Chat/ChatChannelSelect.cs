/*
 * Builds the chat channel picker from two grids: group buttons, each standing for a block of 50
 * channel numbers, and the channel buttons of one group. OpenChannelInfo ticks the checkbox that
 * matches ChatUI's current nation and then calls UpdateChannelInfo. That method reads the nation's
 * minimum and maximum channel index from ServerInfo, sets the current-channel label and refills
 * both grids. ClickLanguage switches the nation, reloads from that nation's first channel and
 * tells the group-select listeners to update. Both grids are emptied whenever the component is
 * disabled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class ChatChannelSelect : MonoBehaviour
{
	private const int	CHANNEL_GROUP_UNIT = 50;

	public UILabel		labelCurChannel;

	public GameObject	groupPrefab;
	public GameObject	channelPrefab;

	public UICustomGrid	groupGrid;
	public UICustomGrid	channelGrid;

	public GameObject	groupPanel;
	public GameObject	channelPanel;
	public GameObject[]	nationFlag;
	public GameObject	nationSelect;

	public UICustomCheckbox[] languageCheckBox;

	public int _nCurSelectGroup;

	private int			_curChannel;
	private int			_minChannel;
	private int			_maxChannel;

	/// <summary>
	/// Zero-based group of the current channel. Channels 1 to 50 give group 0, and 51 gives
	/// (51-1)/50 = 1. Integer division truncates toward zero, so channel 0 also gives group 0.
	/// </summary>
	private int _curChannelGroup { get { return ( _curChannel - 1 ) / CHANNEL_GROUP_UNIT; } }
	
	void OnEnable()
	{
	}
	
	public void OpenChannelInfo( int curChannel = 0 )
	{
		// Checkbox i stands for CHAT_NATION value i, so languageCheckBox needs at least three
		// entries.
		for ( int i = 0; i < 3; i ++ )
		{
			if ( ChatUI.instance.chatNationType == (CHAT_NATION)i )
				languageCheckBox[i].isChecked = true;
			else
				languageCheckBox[i].isChecked = false;
		}

		UpdateChannelInfo( curChannel );
	}
	
	void UpdateChannelInfo( int curChannel = 0 )
	{
		string sCurSelectNation = Enum.GetName( typeof( CHAT_NATION ), (int)ChatUI.instance.chatNationType );
		
		_maxChannel = ServerInfo.GetMaxChatServerIdx( sCurSelectNation );
		_minChannel = ServerInfo.GetMinChatServerIdx( sCurSelectNation );
		_curChannel = curChannel;
		
		// A CurChannelIndex of 0 is shown as an empty label rather than as a channel number.
		if ( ChatUI.instance.chatClient.CurChannelIndex == 0 )
		{
			labelCurChannel.text = string.Empty;
		}
		else
		{
			labelCurChannel.text = string.Format( Localization.Localize( "CHAT_CHANNEL1" ), LocalizationModule.GetLanguageToLanguage( sCurSelectNation ),
				ChatUI.instance.chatClient.CurChannelIndex );
		}
		
		_nCurSelectGroup = _curChannelGroup;

		UpdateGroupList();
		UpdateChannelList( _curChannelGroup );
	}
	
	IEnumerator SetScrollPos()
	{
		// After a short wait, both panels are scrolled toward the current channel. Each panel
		// moves up by a line offset while its clip range moves down by the same amount, and both
		// are capped. For example, channel 150 gives channel line (149 % 100) / 24 = 2, a panel y
		// of 219*2+40 = 478 (under the 755 cap) and a clip y of -438.
		yield return new WaitForSeconds( 0.05f );
		
		int nLine 			= ( ( _curChannel - 1 ) % 100 ) / 24;
		float fSize 		= 219f;
		float fMax 			= 755f;

		CommonUtil.SetLocalPositionY( channelPanel, fSize * nLine +40f > fMax ? fMax : fSize * nLine +40f );

		UIPanel panel		= channelPanel.GetComponent<UIPanel>();
		
		if ( panel )
		{
			Vector4 v		= panel.clipRange;
			fMax			= -715f;
			
			panel.clipRange = new Vector4( v.x, -fSize * nLine < fMax ? fMax : -fSize * nLine, v.z, v.w );
		}
		
		// For the group panel, channel 150 gives (149/100)/3 = 0, so it stays at y 40 with a clip
		// y of 0.
		nLine				= ( ( _curChannel - 1 ) / 100 ) / 3;
		fSize 				= 195f;
		fMax				= 440.6f;
		
		CommonUtil.SetLocalPositionY( groupPanel, fSize * nLine + 40f > fMax ? fMax : fSize * nLine + 40f );
		
		panel				= groupPanel.GetComponent<UIPanel>();
		
		if ( panel )
		{
			Vector4 v		= panel.clipRange;
			fMax			= -400f;
			
			panel.clipRange = new Vector4( v.x, -fSize * nLine < fMax ? fMax : -fSize * nLine, v.z, v.w );
		}
	}
	
	public void ShowChannelList( int nCurGroup )
	{
		UpdateChannelList( nCurGroup );
	}
	
	public void ShowGroupList()
	{
		UpdateGroupList();
	}
	
	void UpdateGroupList()
	{
		// When the nation reports no channels, the old grid contents stay because Clear is never
		// reached.
		if ( _maxChannel <= 0 )
		{
			return;
		}

		groupGrid.Clear();
		
		// Groups run from min/50 up to, but not including, max/50 rounded up. With min 1 and max
		// 120 this gives nMin 0 and nMax 3, so groups 0, 1 and 2. With max 100 the result is
		// groups 0 and 1 only.
		int nMin = _minChannel / CHANNEL_GROUP_UNIT;
		int nMax = _maxChannel / CHANNEL_GROUP_UNIT;
		if ( ( _maxChannel % CHANNEL_GROUP_UNIT ) > 0 )	++nMax;

		List<System.Object> list = new List<System.Object>(nMax);
		for ( int i = nMin; i < nMax; i ++ )
		{
			list.Add( i );
		}
		
		groupGrid.SetDataList( groupPrefab, list );
	}
	
	void UpdateChannelList( int nCurGroup )
	{
		if ( _maxChannel <= 0 )
		{
			return;
		}

		channelGrid.Clear();

		// The absolute group becomes an offset from the nation's first group, and blocks are
		// counted from _minChannel. With min 1, group 1 gives 51 to 100. With min 101, group 2
		// gives offset 0 and so 101 to 150. The last block is cut at _maxChannel, and the lower
		// clamp only matters for negative offsets.
		nCurGroup -= _minChannel / CHANNEL_GROUP_UNIT;
		List<System.Object> list = new List<System.Object>( CHANNEL_GROUP_UNIT );
		int nStart = ( nCurGroup * CHANNEL_GROUP_UNIT + _minChannel ) >= _minChannel ? nCurGroup * CHANNEL_GROUP_UNIT + _minChannel : _minChannel;
		int nEnd = ( nCurGroup * CHANNEL_GROUP_UNIT + _minChannel + CHANNEL_GROUP_UNIT - 1 ) <= _maxChannel ? nCurGroup * CHANNEL_GROUP_UNIT + _minChannel + CHANNEL_GROUP_UNIT - 1 : _maxChannel;

		for ( int i = nStart; i <= nEnd; i ++ )
		{
			list.Add( i );
		}
		
		channelGrid.SetDataList( channelPrefab, list );
	}
	
	void OnDisable()
	{
		groupGrid.Clear();
		channelGrid.Clear();
	}

	void ClickLanguage( int language )
	{
		// The language index is cast straight to CHAT_NATION. The reload starts at that nation's
		// minimum channel, and the event is sent without any arguments attached.
		ChatUI.instance.chatNationType = (CHAT_NATION)language;
		this.UpdateChannelInfo( ServerInfo.GetMinChatServerIdx( System.Enum.GetName( typeof( CHAT_NATION ), (int)ChatUI.instance.chatNationType ) ) );
		CustomEventObj evt = new CustomEventObj( CustomEventObj.UI_UPDATE_CHAT_GROUP_SELECT );
		SingletonMono<EventManager>.Instance.dispatchEvent( evt );
	}
}
