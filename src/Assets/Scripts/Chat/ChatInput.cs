using UnityEngine;

/// <summary>
/// Chat input field should be used together with UIInput script.
/// Sends the entered text as a chat message, and joins the channel typed into the channel input.
/// </summary>

[AddComponentMenu("NGUI/Examples/Chat Input")]
[RequireComponent(typeof(UIInput))]
public class ChatInput : MonoBehaviour
{
    public	ChatClient		chatclient;
    public	UIInput			channelInput;

    public bool				fillWithDummyData = false;
    
    UIInput 				mInput;

	void Start()
    {
		mInput = GetComponent<UIInput>();
	}

	void Update()
	{
	}
	
	void OnKeyboardOpened()
	{
	}

	void OnSubmit ()
	{
		// Whitespace-only text after stripping is sent as it is. Only null or empty text is
		// skipped.
		string text = NGUITools.StripSymbols( mInput.text );
		if ( !string.IsNullOrEmpty( text ) )
		{
            ChatUI.SendChat( "CO", text );
			
			mInput.text = string.Empty;
		    mInput.selected = false;
		}
	}

	void OnSubmitChannel ()
	{
        if ( chatclient != null )
        {
    		string text = NGUITools.StripSymbols( channelInput.text );
    		if ( !string.IsNullOrEmpty( text ) )
    		{
                // The unstripped text is parsed, and Int32.Parse throws on anything that is not an
                // integer.
                chatclient.SendJoinChannel( System.Int32.Parse( channelInput.text ), false );
    	        
    			// The field is cleared only after a join is sent.
    			channelInput.text = string.Empty;
    		    channelInput.selected = false;
    		}
        }
	}
}
