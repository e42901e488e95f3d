/// <summary>
/// Fills one rank row from a UserRankData: rank text, background, friend ribbon, nickname, score,
/// avatar and league emblem. SetData applies the data immediately, while OnVisible applies it only
/// the first time the slot becomes visible. ClickVisit opens the user info scene for this row's
/// user.
/// </summary>
public class SurvivorRankSlot : UnityEngine.MonoBehaviour
{
	public UISprite bgSprite;
	public UILabel rankLabel;
	public UILabel rankStaticLabel;
	public UISprite friendSprite;
	public UILabel nameLabel;
	public UILabel scoreLabel;
	public UITexture iconTexture;
	public UISprite gradeSprite;

	private UserRankData data_;
	/// <summary>
	/// Set by OnVisible after its first UpdateUI, so later visibility changes don't redraw the row;
	/// SetData does not set it.
	/// </summary>
	private bool isInit_;	

	private void SetData(UserRankData rankData)
	{
		this.data_ = rankData;
		this.UpdateUI();
	}

	private void UpdateUI()
	{
		var me = FriendManager.IsMyUserId(this.data_.userid);

		// 등수
		if (0 == this.data_.score)
		{
			// A zero score shows a dash in place of any rank or grade name.
			this.rankLabel.gameObject.SetActive(true);
			this.rankStaticLabel.gameObject.SetActive(false);

			this.rankLabel.text = "-";
		}
		else if (!string.IsNullOrEmpty(this.data_.rank_grade_name))
		{
			// A grade name replaces the numeric rank entirely.
			this.rankLabel.gameObject.SetActive(false);
			this.rankStaticLabel.gameObject.SetActive(true);

			this.rankStaticLabel.text = this.data_.rank_grade_name;
		}
		else
		{
			this.rankLabel.gameObject.SetActive(true);
			this.rankStaticLabel.gameObject.SetActive(true);

			this.rankLabel.text = CommonUtil.GetNumFromLanguage(data_.rank);
			this.rankStaticLabel.text = Localization.LocalizeStaticCDN("GAMES38");

			// Places the number after the static text: text printed 90 wide puts the rank label at
			// x = 220.
			CommonUtil.SetLocalPositionX(this.rankLabel.gameObject, CommonUtil.CalculatePrintedSize(this.rankStaticLabel.text, this.rankStaticLabel).x + 130f);
		}
		
		if (me)
		{
			// The player's own row gets its own background and no friend ribbon.
			this.bgSprite.spriteName = "backpage_01";
			this.friendSprite.gameObject.SetActive(false);
		}
		else
		{
			this.bgSprite.spriteName = "bg_3";
			this.friendSprite.gameObject.SetActive(true);
			
			// A Facebook friend takes priority over an in-game friend for the ribbon; if neither
			// applies, the ribbon is hidden.
			if (this.IsFBFriend())
			{
				CommonUtil.SetSprite(friendSprite, "fb_ribbon");
			}
			else if (this.IsGameFriend())
			{
				CommonUtil.SetSprite(friendSprite, "my_ribbon");
			}
			else
			{
				this.friendSprite.gameObject.SetActive(false);
			}
		}
		
		this.nameLabel.text = data_.rankSlotNick;
		this.scoreLabel.text = CommonUtil.GetNumFromLanguage(this.data_.score);


		// 차단 혹은 Image url == ""
		this.iconTexture.gameObject.SetActive(false);
		// The icon starts hidden and is loaded only for unblocked users. For blocked users the
		// grade sprite is left unchanged.
		if (!this.data_.block_info)
		{
			SingletonMono<ImageCacheLoader>.Instance.LoadImage(this.data_.img_url, iconTexture,
																	 data_.userid, data_.character);			

			//1,2,3등 등급표시
			if (1 <= data_.leagueGrade && data_.leagueGrade <= 3)
			{
				gradeSprite.gameObject.SetActive(true);
				// Grades 1 to 3 map to emb_1s through emb_3s; any other grade hides the emblem.
				gradeSprite.spriteName = string.Format("emb_{0}s", data_.leagueGrade);
			}
			else
			{
				gradeSprite.gameObject.SetActive(false);
			}
		}
	}

	private void OnVisible(bool visible)
	{
		if (visible && !isInit_)
		{
			UpdateUI();
			isInit_ = true;
		}
	}
	
	private void ClickVisit()
	{
		UserData userData = FriendManager.FindUserData(data_.userid);

		// if null except friend. 클리어를 못하는 완료하지 않은 자를 정보조회
		if (null == userData)
		{
			// A user not found in FriendManager gets a UserData holding only nick, userid and an
			// empty FriendData.
			userData = new UserData();
			userData.nick = data_.nick;
			userData.userid = data_.userid;
			userData.data = new FriendData();
		}

		// Set before the scene switch, so the UserInfo scene has the user when it loads.
		UserInfoMain.userData = userData;
		
		LobbySceneBase.SwitchSceneAsync(LobbyScene.UserInfo);
	}

	/// <summary>
	/// Looks the user up in FriendManager again on each call; an unknown user counts as not a
	/// friend.
	/// </summary>
	private bool IsFBFriend()
	{
		UserData userData = FriendManager.FindUserData(this.data_.userid);
		if (null != userData)
		{
			if (userData.isRealFriend)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Same lookup as IsFBFriend, but checks for the ISFRIEND buddy state.
	/// </summary>
	private bool IsGameFriend()
	{
		UserData userData = FriendManager.FindUserData(this.data_.userid);
		if (null != userData)
		{
			if (userData.buddystate == FRIEND_STATE.ISFRIEND)
			{
				return true;
			}
		}

		return false;
	}
}
