/*
 * Notice popup showing a title plus either a text body or an image downloaded from a URL. Show and
 * ShowImage toggle which of textLabel and texture is active. The image arrives in the LoadTexture
 * coroutine, and OnClose drops the texture reference.
 */
using UnityEngine;
using System.Collections;

public class LobbyNoticePopupUI : AbstractPopupUI<LobbyNoticePopupUI>
{
	//-------------------------------------------------------------------------------------------------------
	// member
	//-------------------------------------------------------------------------------------------------------
	public	UITexture		texture;		//event image
	public	UILabel			titleLabel;		//event title
	public 	UILabel			textLabel;
	//-------------------------------------------------------------------------------------------------------
	// event
	//-------------------------------------------------------------------------------------------------------
	public static void Show( string title, string text, GameObject eventListener = null, string methodName = "" )
	{
		instance.OnShow( title, text, eventListener, methodName );
	}
	
	protected void OnShow( string title, string text, GameObject eventListener, string methodName )
	{
		base.OnShow( eventListener, methodName );
		
		texture.gameObject.SetActive(false);
		titleLabel.text = title;
		textLabel.gameObject.SetActive(true);
		textLabel.text = text;
	}
	
	public static void ShowImage( string title, string url, GameObject eventListener = null, string methodName = "" )
	{
		instance.OnShowImage( title, url, eventListener, methodName );
	}
	
	private void OnShowImage( string title, string url, GameObject eventListener, string methodName )
	{
		// Stopping by name works because the coroutine is started by the same string name; a
		// previous download is cancelled before a new one begins.
		StopCoroutine( "LoadTexture" );

		base.OnShow( eventListener, methodName );
		
		textLabel.gameObject.SetActive(false);
		texture.gameObject.SetActive(true);
		titleLabel.text = title;
		StartCoroutine( "LoadTexture", url );
	}
	
	private IEnumerator LoadTexture( string url )
	{
		// The image stays invisible at alpha 0 until the download completes, so the last image
		// never flashes in.
		texture.mainTexture = null;
		texture.alpha		= 0;
		
		using( var www = new WWW( url ) ) 
		{
			// Yielding the WWW object waits until the download finishes; the using block disposes
			// it after the texture is applied.
			yield return www;
			
			CommonUtil.SetTexture( texture, www.texture );
			
			texture.alpha		= 1;
		}
	}
	
	protected override void OnClose()
	{
		// Clears the downloaded texture from the widget before the base close.
		texture.mainTexture		= null;
		
		base.OnClose();
	}
}
