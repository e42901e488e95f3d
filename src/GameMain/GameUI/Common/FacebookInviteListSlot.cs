/*
 * One row in the list of invitable Facebook friends. SetData copies the friend's checked state to
 * the checkbox, then shows the name shortened to 16 characters and loads the cached picture.
 * OnCheck writes the checkbox state back into the same data object, so the list can read
 * selections through UserData.
 */
using UnityEngine;


public class FacebookInviteListSlot : MonoBehaviour 
{
	#region Fields
	public UITexture texture;
	public UILabel nameLabel;
	public UICheckbox uiCheckBox;
	private FacebookInvitableFriendData mUserData = null;
	#endregion
	#region Properties

	public FacebookInvitableFriendData UserData 
	{
		get 
		{
			return mUserData;
		}
	}
	#endregion 
	#region Private Methods
	
	void SetData(FacebookInvitableFriendData data)
	{
		mUserData = data;
		uiCheckBox.isChecked = mUserData.isChecked;
		UpdateUI();
	}

	void UpdateUI()
	{
		nameLabel.text = CommonUtil.CompactNickname( mUserData.name,16 );
		SingletonMono<ImageCacheLoader>.Instance.LoadImage( mUserData.url,texture );
	}
	
	private void OnCheck(bool state)
	{
		mUserData.isChecked = state;
	}
	#endregion
}
