/*
 * Lays out one chat message as a row of child objects placed at a running x offset: text labels,
 * clickable id names and character chips. Set destroys the old children and scans the message for
 * "[#key:value]" tags. "id" tags become ChatId objects, and tags with an integer value become
 * characters; in preview mode a character becomes a name label. Any other tag is printed
 * literally. The message and open id are stored so UpdateChatLabel can rebuild the row when
 * ChatPreview's width changes. When isEllipses is set, labels lose their color codes and are cut
 * to fit the preview width.
 */
using UnityEngine;
using System;

public class ChatListItem : MonoBehaviour
{
	public bool		isEllipses = false;
	public GameObject	idPrefab;
	public GameObject	labelPrefab;
	public GameObject	characterPrefab;
	public bool 	isPreview = false;

	private	float	xOffset_ = 0;
	private bool	isSystem_ = false;
	private string	mChatMsg;
	private string	mOpenID;
	
	public void SetMessage( string openid, string msg )
	{
		isSystem_ = false;
		Set( openid, msg );
	}

	private void Set( string openid, string msg )
	{
		Reset();
		mChatMsg = msg;
		mOpenID = openid;
		
		// Take "hi [#id:Bob] ok". The loop emits the label "hi ", then AddId(openid, "Bob"), then
		// jumps past ']' and emits the label " ok".
		for ( int pos = 0; pos < msg.Length; )
		{
			int next = msg.IndexOf("[#", pos);
			if (next == -1) {
				AddLabel(msg.Substring(pos));
				break;
			}
			else if (pos != next) {
				AddLabel(msg.Substring(pos, next - pos));
			}

			
			int end = msg.IndexOf("]", next);
			// A "[#" with no closing "]" is printed as text from that point to the end.
			if (end == -1) {
				AddLabel(msg.Substring(next));
				break;
			}
			// With "[#" at index 3 and "]" at 11, the keyword is Substring(5, 6) and excludes both
			// brackets.
			string keyword = msg.Substring(next + 2, end - next - 2);
			if (!ParseKeyword(openid, keyword)) {
				AddLabel("[#"+keyword + "]");
			}
			
			pos = end + 1;
		}
	}

	public void SetSystemMessage( string openid, string msg )
	{
		isSystem_ = true;
		Set( openid, msg );
	}

	private void Reset()
	{
		xOffset_ = 0;
		for( int i = 0; i < transform.childCount; ++i )
		{
			GameObject go = transform.GetChild(i).gameObject;
			GameObject.Destroy(go);
		}
		mOpenID = null;
		mChatMsg = null;
	}
	
	private bool ParseKeyword( string openid, string keyword )
	{
		// The tag needs exactly one colon, so "id:a:b" is shown as raw text. For anything other
		// than "id" only the value is checked, so "x:12" also becomes character 12.
		string[] words = keyword.Split(':');
		if ( words.Length != 2 )		return false;
		
		if ( words[0] == "id" )
		{
			AddId(openid, words[1]);
		}
		else
		{
			int character;
			if ( !Int32.TryParse( words[1], out character ) )		return false;

			AddCharacter(words[1]);
		}
		return true;
	}

	public void UpdateChatLabel()
	{
		if ( mOpenID != null && mChatMsg != null )
		{
			Set( mOpenID, mChatMsg );
		}
	}
	
	void AddLabel(string msg)
	{
		GameObject go = CreateObject(labelPrefab);
		UILabel label = go.GetComponent<UILabel>();
        // Newlines become spaces, which keeps each piece on one line.
        msg = msg.Replace( '\n', ' ' );
		
		if ( isEllipses )	msg = RemoveColorString( msg );
		
		label.text = msg;
		Vector2 v = label.font.CalculatePrintedSize( msg, label.supportEncoding, label.symbolStyle );

		if ( isEllipses )
		{
			float width = xOffset_;
			width += v.x * go.transform.localScale.x;
			
			// When the running width passes the limit minus 5, shorter prefixes are measured until
			// one fits. That prefix is then passed to CompactNickname with a length three shorter.
			if ( width > ChatPreview.GetMaxWidth() - 5f )
			{
				string msgTemp = label.text.Substring( 0, label.text.Length - 1 );
				
				for ( int i = 0, imax = msgTemp.Length; i < imax; ++i )
				{
					label.text = msgTemp;
					v = label.font.CalculatePrintedSize( msgTemp, label.supportEncoding, label.symbolStyle );

					width = xOffset_;
					width += v.x * go.transform.localScale.x;
					
					if ( width < ChatPreview.GetMaxWidth() - 5f )
					{
						msgTemp = CommonUtil.CompactNickname( msgTemp, msgTemp.Length - 3 );
						label.text = msgTemp;
						v = label.font.CalculatePrintedSize( msgTemp, label.supportEncoding, label.symbolStyle );
						break;
					}
					
					msgTemp = label.text.Substring( 0, imax - i );
				}
			}
		}
		
		// The offset grows by the final label width, after any cut, times the piece's scale.
		xOffset_ += v.x * go.transform.localScale.x;
	}
	
	void AddId(string openid, string id)
	{
        GameObject go = CreateObject( idPrefab );
		ChatId chatId = go.GetComponent<ChatId> ();
        chatId.disableClick = isPreview;
		// ChatId returns its printed width, so the next piece starts right after the name.
		xOffset_ += chatId.SetId( openid, id, isSystem_ );
	}
	
	void AddCharacter(string id)
	{
		if ( !isPreview )
		{
			GameObject go = CreateObject(characterPrefab);
			ChatCharacter c = go.GetComponent<ChatCharacter> ();
			xOffset_ += c.SetCharacter (Int32.Parse (id));
		}
		else
		{
			// Preview rows show only the character's name, and going through AddLabel means the
			// ellipsis rules still apply.
			AddLabel( CharacterDataManager.GetCharacterName( Int32.Parse( id ) ) );
		}
	}

	GameObject CreateObject( GameObject prefab )
	{
		GameObject go = Instantiate(prefab) as GameObject;
		go.transform.parent = transform;
		// Each piece is placed at the current offset first, and its width is added afterward.
		go.transform.localPosition = new Vector3(xOffset_, 0, 0);
        go.transform.localScale    = prefab.transform.localScale;
		
		return go;
	}
	
	/// <summary>
    /// 컬러 스트링을 다시 계산함. 이를테면 [FF213D]랄까 그런건 다 없댜.
    /// </summary>
    string RemoveColorString( string msg )
    {
        string normalString = string.Empty;
        
        int pos = 0;
        int lbracket = 0;
        
        while ( true )
        {
            if ( pos > msg.Length - 1 )          break;
            
            // "[-]" and 8-character codes closed by ']' are dropped. For any other '[', seven
            // characters are copied and scanning continues from there. "[FF0000]Hi[-]" becomes
            // "Hi".
            lbracket         = msg.IndexOf( "[", pos );
            
            if ( lbracket == -1 )
            {
                normalString += msg.Substring( pos, msg.Length - pos );
                break;
            }
            
            normalString    += msg.Substring( pos, lbracket - pos );
            
            // A '[' too close to the end to hold a full code is copied as it stands.
            if ( ( lbracket + 3 ) > msg.Length )      
            {
                normalString += msg.Substring( lbracket, msg.Length - lbracket );
                break;
            }
            
            if ( msg.Substring( lbracket, 3 ) == "[-]" )
            {
                pos          = lbracket + 3;
            }
            else
            {
                if ( ( lbracket + 8 ) > msg.Length )
                {
                    normalString += msg.Substring( lbracket, msg.Length - lbracket );
                    break;   
                }
                
                if ( msg.Substring( lbracket + 7, 1 ) == "]" )
                {
                    pos      = lbracket + 8;
                }
                else
                {
                    normalString += msg.Substring( lbracket, 7 );
                    pos      = lbracket + 7;
                }
            }
        }
        
        return normalString;
    }
}
