/*
 * Shows a confirmation popup for enlarging either the character or the equipment inventory. The
 * static Show forwards to the singleton's OnShow, which stores the slot type and an optional
 * listener and method name, then fills every label from CommonUtil values. Pressing extend only
 * notifies the stored listener and closes; no purchase happens here.
 */
using UnityEngine;

public class InvenExtendPopupUI : AbstractPopupUI<InvenExtendPopupUI> {
	//-----------------------------------------------------------------------
	public enum eTYPE
	{
		Character,
		Equip
	}
	
	//-----------------------------------------------------------------------
	// Inspector
	//-----------------------------------------------------------------------
	public UILabel uiLabelPrevCount;
	public UILabel uiLabelNextCount;
	public UILabel uiLabelExtendCost;
	public UILabel uiLabelTitle;		//title
	public UILabel uiLabelDescription;	//description
	
	//-----------------------------------------------------------------------
	// Instance
	//-----------------------------------------------------------------------
	private eTYPE				mType;			// slot type 
	private GameObject			mEventListener;	// event call object
	private string				mMethodName;

	//-----------------------------------------------------------------------
	// Access Method
	//-----------------------------------------------------------------------
	void OnShow( eTYPE type, GameObject eventListener = null, string methodName = "" )
	{
		// The base popup is given no listener; the caller's listener is kept in this class's
		// fields and used only by OnClickExtend.
		base.OnShow( null, string.Empty );
		
		mType			= type;
		mEventListener	= eventListener;
		mMethodName		= methodName;
		
		UpdateUI();
	}
	
	public static void Show( eTYPE type, GameObject eventListener = null, string methodName = "" )
	{
		instance.OnShow( type, eventListener, methodName );
	}

	//-----------------------------------------------------------------------
	// ETC Method
	//-----------------------------------------------------------------------
	private void UpdateUI()
	{
		// Any type other than Character takes the equipment branch. Example: MaxCharacterCount 50
		// and InvenExtendCount 10 show "50" before and "60" after.
		if( mType == eTYPE.Character )
		{
			uiLabelPrevCount.text	= CommonUtil.MaxCharacterCount.ToString();
			uiLabelNextCount.text	= ( CommonUtil.MaxCharacterCount + CommonUtil.InvenExtendCount ).ToString();
			uiLabelExtendCost.text	= CommonUtil.CharacterInvenExtendCost.ToString();
			uiLabelTitle.text		= Localization.Localize( "EXTENDSLOT01" );
			uiLabelDescription.text	= string.Format( Localization.Localize( "EXTENDSLOT02" ), CommonUtil.MaxChracterExtendCount );
		}
		else
		{
			uiLabelPrevCount.text	= CommonUtil.MaxEquipmentCount.ToString();
			uiLabelNextCount.text	= (CommonUtil.MaxEquipmentCount + CommonUtil.InvenExtendCount).ToString();
			uiLabelExtendCost.text	= CommonUtil.EquipInvenExtendCost.ToString();
			uiLabelTitle.text		= Localization.Localize( "EXTENDSLOT11" );
			uiLabelDescription.text	= string.Format( Localization.Localize( "EXTENDSLOT12" ), CommonUtil.MaxEquipmentExtendCount );
		}
	}
	
	
	//-----------------------------------------------------------------------
	// Click Event
	//-----------------------------------------------------------------------
	void OnClickExtend()
	{
		if( mEventListener != null )
		{
			// DontRequireReceiver keeps a listener without that method from raising an error.
			// SendMessage runs synchronously, so the listener's method finishes before the popup
			// closes.
			mEventListener.SendMessage( mMethodName, SendMessageOptions.DontRequireReceiver );
		}
		
		OnClose();
	}
}
