/*
 * Friend summon button. Awake sets the look from SharedData.friendUserId: with no friend it hides
 * in tutorial, Survivor and Boss and is greyed out otherwise. With a friend it shows the enabled
 * state and loads the friend's picture and icon, falling back to RandomFriendData. A click asks
 * LevelManager to summon, and SummonStart shows a countdown that Update ticks down to zero.
 */
using UnityEngine;
using NMSSSV;

public class ClickSummon : MonoBehaviour {

	/// <summary>
	/// Read and written only through the remainSummonTimer property.
	/// </summary>
	private NmssSvFloat remainSummonTimer_ = new NmssSvFloat( 0f );

	public GameObject	enabledObject;
	public GameObject	disabledObject;

	public UISprite		iconSprite;
	public UISprite		disableBGSprite;
	public UILabel		label_;
	public UILabel		labelBottom_;
	
	UITexture			texture_;
	
	float remainSummonTimer
	{
		get{ return remainSummonTimer_.Get(); }
		set{ remainSummonTimer_.Set(value); }
	}
	
	void Awake()
	{
		if (string.IsNullOrEmpty(SharedData.friendUserId))
		{
			if (SharedData.IsTutorial() || SharedData.GetGameMode() == GameMode.Survivor || SharedData.GetGameMode() == GameMode.Boss)
			{
				gameObject.SetActive(false);
			}
			else
			{
				enabledObject.SetActive(false);
				disabledObject.SetActive(true);
				label_.gameObject.SetActive(false);
					
				// Disabled look: the bottom label and the background drop to 30% alpha.
				Color col;
				col = labelBottom_.color;
				col.a = 0.3f;
				labelBottom_.color = col;
				disableBGSprite.alpha = 0.3f;
			}
		}
		else
		{
			texture_ = GetComponentInChildren<UITexture>();
			label_.gameObject.SetActive(false);
			if (string.IsNullOrEmpty(SharedData.friendUserId))
			{
				enabledObject.SetActive(false);
				disabledObject.SetActive(true);
			}
			else
			{
				enabledObject.SetActive(true);
				disabledObject.SetActive(false);
			}
		}
		
		UserData summonUserData = FriendManager.FindUserData(SharedData.friendUserId);
		if (SharedData.IsTutorial())
		{
			gameObject.SetActive(true);
			texture_ = GetComponentInChildren<UITexture>();
			label_.gameObject.SetActive(false);
			enabledObject.SetActive(true);
			disabledObject.SetActive(false);
			gameObject.SetActive(false);
		}
		// A friend not found by FindUserData but matching RandomFriendData's userid uses that
		// record instead.
		if (summonUserData == null && SharedData.friendUserId != null && FriendManager.RandomFriendData != null && SharedData.friendUserId == FriendManager.RandomFriendData.userid)
		{
			summonUserData = FriendManager.RandomFriendData;
		}
		if (summonUserData != null)
		{
			string imageUrl = summonUserData.data.pictureUrl;
			ImageCacheLoader.Instance.LoadImage(imageUrl, texture_, summonUserData.userid, summonUserData.character, null, string.Empty);
            iconSprite.spriteName = summonUserData.spriteName;
		}
		else
		{
			iconSprite.gameObject.SetActive(false);
		}
	}
	
	void OnDestroy()
	{
		// Clears the random friend record when it belongs to the friend used in this level.
		if (FriendManager.RandomFriendData != null && FriendManager.RandomFriendData.userid == SharedData.friendUserId)
		{
			FriendManager.RandomFriendData = null;
		}
	}
	
	void OnClick()
	{
		if (string.IsNullOrEmpty(SharedData.friendUserId))
			return;
		
		if (!LevelManager.instance.isControlEnabled())
			return;
		
		if( 0f >= Time.timeScale)
			return;
		
		// Clicks stop once SummonStart has switched to the disabled object.
		if ( true == disabledObject.activeSelf )
			return;
		
		LevelManager.instance.SummonParty();
	
		LevelManager.instance.isFriendSummonAble = false;
	}

	/// <summary>
	/// Shows the countdown label and switches to the disabled look.
	/// </summary>
	void SummonStart(float timer)
	{
		remainSummonTimer = timer;

		label_.gameObject.SetActive( true );
		disabledObject.SetActive( true );
		enabledObject.SetActive( false );

		bUpdate_ = true;
	}

	void SummonEnd()
	{
		remainSummonTimer = 0f;
	}

	bool bUpdate_ = false;
	void Update()
	{
		if( false == bUpdate_ )
			return;
		if( 0f < remainSummonTimer )
		{
			remainSummonTimer -= Time.deltaTime;
			// Shows whole seconds truncated, so 4.7 shows 4.
			label_.text = ((int)remainSummonTimer).ToString();
		}
		else
		{
			// At zero the label hides and updates stop until SummonStart or Reset turns them on
			// again.
			label_.gameObject.SetActive( false );
			bUpdate_ = false;
		}
	}

	public void Reset()
	{
		bUpdate_ = true;
	}
}
