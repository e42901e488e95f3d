/*
 * Shows the player's own name, rank and score in a header row, with a profile picture on the
 * friend tab and a character sprite on other tabs. The score and rank fields must be set before
 * UpdateUI runs, because it reads them to fill the labels.
 */
using UnityEngine;

public class MyDataSlot : MonoBehaviour
{
	public UISprite sprite;

	public UITexture texture;

	public UILabel nameLabel;

	public UILabel rankLabel;

	public UILabel rankStaticLabel;

	public UILabel scoreLabel;

	public UILabel scoreStaticLabel;

	public UISprite ribbon;

	[HideInInspector]
	public int score;

	[HideInInspector]
	public int rank;

	private void OnEnable()
	{
		// Both images start hidden, and UpdateUI later shows one of them depending on the tab.
		texture.gameObject.SetActive(false);
		sprite.gameObject.SetActive(false);
	}

	private void UpdateUI()
	{
		MyData myData = FriendManager.myData;
		string text;
		// On the friend tab, a nonempty linked nickname is shown after the game nick, for example
		// "Ann(Bob)".
		if (curTab == FRIEND_TAB.FRIEND && !string.IsNullOrEmpty(FriendManager.myData.data.nickName))
		{
			text = string.Format("{0}({1})", myData.nick, myData.data.nickName);
		}
		else
		{
			text = myData.nick;
		}
		nameLabel.text = text;
		// A score of 0 or less shows "-" instead of a rank.
		if (score > 0)
		{
			rankLabel.text = CommonUtil.GetNumFromLanguage(rank);
		}
		else
		{
			rankLabel.text = "-";
		}
		Vector2 printSize = rankLabel.printSize;
		// Each static label is placed right after its value's printed width: a rank text 40 units
		// wide puts rankStaticLabel 40 units to the right of rankLabel.
		rankStaticLabel.cachedTransform.localPosition = rankLabel.cachedTransform.localPosition + new Vector3(printSize.x, 0f, 0f);
		scoreLabel.text = CommonUtil.GetNumFromLanguage(score);
		printSize = scoreLabel.printSize;
		scoreStaticLabel.cachedTransform.localPosition = scoreLabel.cachedTransform.localPosition + new Vector3(printSize.x, 0f, 0f);
		if (curTab == FRIEND_TAB.FRIEND)
		{
			texture.gameObject.SetActive(true);
			sprite.gameObject.SetActive(false);
			SingletonMono<ImageCacheLoader>.Instance.LoadImage(myData.data.pictureUrl, texture, myData.userid, FriendManager.GetMyCharacter());
		}
		else
		{
			texture.gameObject.SetActive(false);
			sprite.gameObject.SetActive(true);
			sprite.spriteName = FriendManager.GetMyCharacter().ToString();
			// The ribbon sprite name is set only off the friend tab, but MakePixelPerfect runs on
			// both tabs.
			ribbon.spriteName = "my_ribbon";
		}
		ribbon.MakePixelPerfect();
	}

	private FRIEND_TAB curTab
	{
		get
		{
			return MyFriendList.curTab;
		}
	}
}
