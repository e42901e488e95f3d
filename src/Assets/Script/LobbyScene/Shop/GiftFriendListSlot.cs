/*
 * One row of the gift friend list: SetData stores the user, shows the nickname shortened through
 * CompactNickname with 10, and loads the profile picture from its URL. A click sends the user to
 * the parent list.
 */
using UnityEngine;
using System.Collections;

public class GiftFriendListSlot : MonoBehaviour 
{	
	public UILabel				nameLabel;
	public UITexture			profileTexture;

	private UserData			userData_;

	
	
	private void	SetData(UserData userData)
	{
		userData_ = userData;
		
		UpdateUI();
	}
	
	private void	UpdateUI()
	{
		nameLabel.text = CommonUtil.CompactNickname(userData_.data.nickName, 10);
		
		// Restarting cancels an earlier load, so a reused slot does not end up with the previous
		// user's picture.
		StopCoroutine("LoadProfileImage");
		StartCoroutine("LoadProfileImage", userData_.data.pictureUrl);		
	} 
	
	IEnumerator	LoadProfileImage(string url) 
	{
		using (WWW www = new WWW(url) ) 
		{
			yield return www;
			
			if (string.IsNullOrEmpty(www.error) && www.isDone) 
			{
				// A response starting with the "GIF" signature goes through GifDecoder; anything
				// else uses Unity's texture decoding.
				bool isGifImage = (www.bytes[0] == 'G' && www.bytes[1] == 'I' && www.bytes[2] == 'F');
				if (isGifImage == true)
				{
					profileTexture.mainTexture = GifDecoder.Decode(www.bytes);
				}
				else
				{
					profileTexture.mainTexture = www.texture;
				}
				// The picture object is hidden when decoding gave no texture.
				profileTexture.gameObject.SetActive(profileTexture.mainTexture != null);
			}
		}		
	}
	
	private void	ClickGift()
	{
		transform.parent.SendMessage("ClickGift", userData_);
	}
}
