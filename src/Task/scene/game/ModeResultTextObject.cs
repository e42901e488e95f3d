/*
 * Sets a result label's text and its gradient from an integer result code. Code 1 gets one text, a
 * warm gradient and the blinking object; code 2 gets a second text and a brown gradient; any other
 * value reuses that second text with flat grey.
 */
using UnityEngine;

public class GameResultTextObject : MonoBehaviour {

	public GameObject blinkObject;
	public UILabel lableFront;

	public void SetResultText( int result){
		string msg = string.Empty;
		Color high = Color.white;
		Color low = Color.white;
		
		if( result == 1){
			msg = Localization.LocalizeStaticCDN("SCENEBASE54");
			high.r = 254f/255f;high.g = 252f/255f;high.b = 214f/255f;
			low.r = 225f/255f;low.g = 152f/255f;low.b = 0f/255f;
		}else if(result == 2){
			msg = Localization.LocalizeStaticCDN("SCENEBASE55");
			high.r = 236f/255f;high.g = 203f/255f;high.b = 144f/255f;
			low.r = 173f/255f;low.g = 110f/255f;low.b = 49f/255f;
		}else{
			msg = Localization.LocalizeStaticCDN("SCENEBASE55");
			high.r = 194f/255f;high.g = 194f/255f;high.b = 194f/255f;
			low.r = 194f/255f;low.g = 194f/255f;low.b = 194f/255f;
		}
		lableFront.text = msg;
		// The base colour is white so that the gradient set below shows unchanged.
		lableFront.color = Color.white;
		lableFront.gradientTop = high;
		lableFront.gradientBottom = low;
		// The blink object is active only for result 1.
		blinkObject.SetActive( (result == 1));
	}
}
