/*
 * One row in the stage ranking. UpdateUI shows the rank as a medal for places 1 to 3 and as a
 * number otherwise. It also shows the compacted nickname, the time and up to three character
 * icons, then loads the profile image.
 */
using UnityEngine;

public class DungeonUserSlot : MonoBehaviour {
	public UISprite rankSprite;
	public UILabel rankLabel;
	public UITexture profileTexture;
	public UILabel nameLabel;
	public UILabel timeLabel;
	public UISprite[] iconSprites;
	
	void OnDisable()
	{
	}
	
	public void UpdateUI(string nick, string profile_image_url, int rank, int sec, int ctype1, int ctype2, int ctype3, string userid)
	{
		gameObject.SetActive(true);
		
		if(rank == 1)
		{
			rankSprite.spriteName = "ico_1st";	
		} else if(rank == 2)
		{
			rankSprite.spriteName = "ico_2nd";	
		} else if(rank == 3)
		{
			rankSprite.spriteName = "ico_3rd";	
		}
		else
		{
			rankLabel.text = rank.ToString();
		}	
		
		// Medal ranks clear the number label, so a reused slot does not keep an old rank number.
		if(null != rankLabel && rank <= 3)
		{
			rankLabel.text = string.Empty;
		}
		rankSprite.gameObject.SetActive(rank <= 3);
		
		nameLabel.text = CommonUtil.CompactNickname(nick, 7);
		
		timeLabel.text = TimerManager.GetTimeString(sec);
		CommonUtil.SetCharacterIcon(iconSprites[0], ctype1);
		// The first icon is always set; the second and third show only for character types above
		// zero.
		if(ctype2 > 0) {
			iconSprites[1].gameObject.SetActive(true);
			CommonUtil.SetCharacterIcon(iconSprites[1], ctype2);			
		} else {
			iconSprites[1].gameObject.SetActive(false);
		}
		if(ctype3 > 0) {
			iconSprites[2].gameObject.SetActive(true);
			CommonUtil.SetCharacterIcon(iconSprites[2], ctype3);	
		} else {
			iconSprites[2].gameObject.SetActive(false);
		}
		SingletonMono<ImageCacheLoader>.Instance.LoadImage(profile_image_url, profileTexture, userid, GetCharacter(userid));				
	}
	
	/// <summary>
	/// Returns the player's own character, a known user's character, or -1 when the openid is
	/// unknown.
	/// </summary>
	int GetCharacter(string userid) 
	{
		if(FriendManager.IsMyUserId(userid)) {
			return FriendManager.GetMyCharacter();
		} else {
		  	UserData data = FriendManager.FindUserData(userid);
			if(data != null) {
				return data.character;
			}
		}
		return -1;
	}
}
