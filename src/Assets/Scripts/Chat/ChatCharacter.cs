/*
 * Shows a character inside a chat line as its name plus a grade label colored by an NGUI color
 * code. A click opens ChatUI's character info, but only in the lobby.
 */
using UnityEngine;

public class ChatCharacter : MonoBehaviour
{
	public UILabel	nameLabel;
	public UILabel	gradeLabel;

	private int		character_;

	void Awake()
	{
	}

	void OnClick()
	{
		if ( !CommonUtil.IsInLobby() )	return;

		ChatUI.ShowCharacterInfo( character_ );
	}

	public float SetCharacter( int character )
	{
		character_					= character;
		nameLabel.text				= CharacterDataManager.GetCharacterName( character );
		gradeLabel.text				= GetGradeText( CharacterDataManager.GetCharacterGrade( character ) );
	
		// This fixed width is what ChatListItem adds to its x offset before placing the next
		// piece.
		return 366;
	}

	public string GetGradeText( int grade )
	{
		string text = string.Empty;

		// Grades outside 1 to 6 get no color prefix but still show their number.
		switch ( grade )
		{
		case 1:		text = "[FFFFFF]"; break;
		case 2:		text = "[91D723]"; break;
		case 3:		text = "[73CCFF]"; break;
		case 4:		text = "[D565FF]"; break;
		case 5:		text = "[FF5959]"; break;
		case 6:		text = "[FF9600]"; break;
		}
		
		return text + Localization.LocalizeStaticCDN( "KB_COMMON114" ) + grade;
	}
}
