/*
 * One summons slot showing a character's texture, name, grade, attack type and have/need count. It
 * is filled either from SummonsData or from an index plus a required count when nothing is owned.
 * Clicking it dispatches UI_SUMMONS_CHARACTER_CLICK with the character index and clears the new
 * marker.
 */
using UnityEngine;

public class SummonsCharacterSlot : MonoBehaviour
{
	#region constant

	/// <summary>
	/// NGUI color tags: the first style is used when haveCount reaches the required count, the
	/// white one when it falls short.
	/// </summary>
	private const string possibleSummonText 	= "[FFFD52]{0}/{1}[-]";
	private const string impossibleSummonText 	= "[FFFFFF]{0}/{1}[-]";
	#endregion
	
	public UITexture _texture;
	public UILabel nameLabel;
	public UILabel countLabel;
	
	public UIImageGauge gradeGauge;
	public UIAtkTypeIcons atkTypeIcons;
	public GameObject disabledObject;
	public UISprite spriteNew;
	
	private int characterIndex = 0;
	
	// 보유정보가 없을 때 영웅미션에 설정되어있는 수치
	private int rewardCount = 0;
	
	protected SummonsData data_ = null;
	/// <summary>
	/// The setter goes through SetData, which reads data.rewardIndex, so a null value is not
	/// accepted.
	/// </summary>
	public SummonsData data
	{
		get{ 
			return data_; }
		set{ 
			SetData(value); }
	}
	
	public void SetData ( SummonsData data )
	{
		data_ = data;
		characterIndex = data.rewardIndex;
		
		UpdateUI();
	}
	
	public void SetData( int characterIndex_, int rewardCount_ )
	{
		data_ = null;
		characterIndex = characterIndex_;
		rewardCount = rewardCount_;
		
		UpdateUI();
	}
	
	/// <summary>
	/// A character that FriendManager.EnableSummonCharacter rejects always uses the placeholder
	/// path with the disabled overlay, even if data is set. The placeholder path shows haveCount 0,
	/// so a requirement of 30 shows "0/30".
	/// </summary>
	protected virtual void UpdateUI()
	{
		int character;
		int needCount;
		int haveCount = 0;
		bool disabled = !(FriendManager.EnableSummonCharacter(characterIndex));
		
		if( disabled == false && data_ != null )
		{
			character = data_.rewardIndex;
			needCount = data_.needCount;
			haveCount = data_.haveCount;
			
			spriteNew.gameObject.SetActive(data_.isNew);
		}
		else
		{
			character = characterIndex;
			needCount = rewardCount;
			
			spriteNew.gameObject.SetActive(false);
		}
		
		CommonUtil.SetCharacterTexture(_texture, character);
		countLabel.text = GetCountText(haveCount, needCount);
		gradeGauge.SetCharacter(character);
		nameLabel.text = CharacterDataManager.GetCharacterName(character);
		atkTypeIcons.SetAttackTypeIcon(CharacterDataManager.GetAttackType(character));
		disabledObject.SetActive(disabled);
	}
	
	/// <summary>
	/// Example: 12 owned against 10 needed gives the possible style "12/10"; 9 against 10 gives the
	/// other style.
	/// </summary>
	private string GetCountText ( int haveCount, int rewardCount )
	{
		if(haveCount < rewardCount )
		{
			return string.Format(impossibleSummonText, haveCount, rewardCount);
		}
		else
		{
			return string.Format(possibleSummonText, haveCount, rewardCount);
		}
	}
	
	public void OnClick ()
	{
		CustomEventObj evt = new CustomEventObj( CustomEventObj.UI_SUMMONS_CHARACTER_CLICK );
		evt.arguments.Add("character", characterIndex);
		
		SingletonMono<EventManager>.Instance.dispatchEvent(evt);
		
		// The new marker is hidden and also stored in FriendManager, so it stays cleared on
		// rebuild.
		if(spriteNew.gameObject.activeSelf == true)
		{
			spriteNew.gameObject.SetActive(false);
			FriendManager.SetSummonCharNew(characterIndex,false);
		}
	}
}
