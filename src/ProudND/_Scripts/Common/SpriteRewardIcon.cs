/*
 * Chooses and shows one reward icon from a reward type and id. Equipment rewards load an icon
 * texture, and character rewards set a sprite named after the id. Any other type, or an id of zero
 * or less, draws a type sprite in the front or main SpriteIconObject group, chosen by isFront.
 * ShowIcon clears both groups' markers first, runs one branch, then hides whichever group isFront
 * did not pick, and GetCurrentSprite later reads back which sprite stayed active.
 */
using UnityEngine;

[System.Serializable]
public class SpriteIconObject
{
	public GameObject	gameObject;				// icon object.
	public UISprite		iconSprite;				// icon sprite.
	public UISprite		lineSprite;				// line sprite.
	public UISprite		summonsSprite;			// 召喚済みスプライト

	public SpriteIconObject()
	{
		
	}
	
	~SpriteIconObject()
	{
		gameObject    = null;
		iconSprite    = null;
		lineSprite    = null;
		summonsSprite = null;
	}
	
	/// <summary>
	/// Hides the line and summons markers so a reused icon starts without them; both sprites must
	/// be assigned, or this throws a NullReferenceException.
	/// </summary>
	public void Reset()
	{
		lineSprite.gameObject.SetActive(false);
		summonsSprite.gameObject.SetActive(false);
	}
}

public class SpriteRewardIcon : MonoBehaviour
{
	public SpriteIconObject m_frontSprite			= null;		// front sprite.
	public SpriteIconObject m_mainSprite			= null;		// base sprite.
	
	public UITexture		m_IconTexture			= null;			// アイテム用アイコン
	public UISprite			m_CharacterSprite		= null;			// キャラ用アイコン

	public void ShowIcon( REWARD_TYPE type, int id, bool isFront )
	{
		if ( m_frontSprite != null ) m_frontSprite.Reset();
		if ( m_mainSprite != null ) m_mainSprite.Reset();

		// The equipment and character branches need a positive id; any type with an id of 0 or
		// less falls through to the generic type sprite in the else branch.
		if( type == REWARD_TYPE.EQUIPMENT && id > 0 )
		{
			CommonUtil.SetExtendEquipTexture( m_IconTexture, EquipDataManager.GetEquipData( id ).iconpath );
			// Plain rewards are drawn at 120x120 and summon rewards at 100x100, in both the
			// texture and the character branches.
			CommonUtil.SetLocalScale(m_IconTexture.gameObject, 120, 120);
			m_IconTexture.gameObject.SetActive( true );
			
			m_frontSprite.gameObject.SetActive( false );
			m_mainSprite.gameObject.SetActive( false );
			m_CharacterSprite.gameObject.SetActive( false );
		}
		else if( type == REWARD_TYPE.SUMMON_EQUIPMENT && id > 0 )
		{
			CommonUtil.SetExtendEquipTexture( m_IconTexture, EquipDataManager.GetEquipData( id ).iconpath );
			CommonUtil.SetLocalScale(m_IconTexture.gameObject, 100, 100);
			m_IconTexture.gameObject.SetActive( true );
			
			m_frontSprite.gameObject.SetActive( true );
			m_mainSprite.gameObject.SetActive( false );
			m_CharacterSprite.gameObject.SetActive( false );
			
			// After these lines the front group's root is inactive, its icon sprite is hidden and
			// its summons marker is active.
			SpriteIconObject sprite = m_frontSprite;
			sprite.gameObject.SetActive( false );
			sprite.iconSprite.gameObject.SetActive( false );
			sprite.summonsSprite.gameObject.SetActive( true );
		}
		else if( type == REWARD_TYPE.SUMMON_CHARACTER && id > 0 )
		{
			// The character sprite is looked up by the id as text, so id 105 selects the sprite
			// named "105".
			m_CharacterSprite.spriteName = id.ToString ();
			CommonUtil.SetLocalScale(m_CharacterSprite.gameObject, 100, 100); 
			m_IconTexture.gameObject.SetActive( false );
			
			m_frontSprite.gameObject.SetActive( true );
			m_mainSprite.gameObject.SetActive( false );
			m_CharacterSprite.gameObject.SetActive( true );
			
			SpriteIconObject sprite = m_frontSprite;
			sprite.gameObject.SetActive( false );
			sprite.iconSprite.gameObject.SetActive( false );
			sprite.summonsSprite.gameObject.SetActive( true );
		}
		else if( type == REWARD_TYPE.CHARACTER && id > 0 )
		{
			m_CharacterSprite.spriteName = id.ToString ();
			CommonUtil.SetLocalScale(m_CharacterSprite.gameObject, 120, 120);

			m_IconTexture.gameObject.SetActive( false );
			
			m_frontSprite.gameObject.SetActive( false );
			m_mainSprite.gameObject.SetActive( false );
			m_CharacterSprite.gameObject.SetActive( true );
		}
		else
		{
			SpriteIconObject spriteIcon = isFront == true ? m_frontSprite : m_mainSprite;
			
			if(spriteIcon == null) { Debug.LogWarning("icon has null."); return; }
			
			spriteIcon.lineSprite.gameObject.SetActive( false );
		 	spriteIcon.iconSprite.spriteName = CommonUtil.GetRewardSpriteName( type, 0,  false );
			// MakePixelPerfect sizes the sprite to its source pixels and the next line doubles
			// that, so a 40x40 sprite ends at 80x80.
			spriteIcon.iconSprite.MakePixelPerfect();
			CommonUtil.SetLocalScale(spriteIcon.iconSprite.gameObject, spriteIcon.iconSprite.transform.localScale.x*2, spriteIcon.iconSprite.transform.localScale.y*2);

			m_IconTexture.gameObject.SetActive( false );
			
			m_frontSprite.gameObject.SetActive( isFront );
			m_mainSprite.gameObject.SetActive( !isFront );
			m_CharacterSprite.gameObject.SetActive( false );
		}
		
		// Runs after every branch: only the group that matches isFront can stay visible, and the
		// other is hidden.
		if ( isFront ) 	 m_mainSprite.gameObject.SetActive( false );
		else			 m_frontSprite.gameObject.SetActive( false );
	}
	/// <summary>
	/// Checks main, then front, then the character sprite by activeSelf and returns the first
	/// active one; after either equipment branch all three are inactive, so this returns null.
	/// </summary>
	public UISprite GetCurrentSprite()
	{
		if(m_mainSprite.gameObject.activeSelf)
			return m_mainSprite.iconSprite;
		if(m_frontSprite.gameObject.activeSelf)
			return m_frontSprite.iconSprite;
		if(m_CharacterSprite.gameObject.activeSelf)
			return m_CharacterSprite;
		return null;
	}
	void OnDestory()
	{
		m_IconTexture = null;
	}
}
