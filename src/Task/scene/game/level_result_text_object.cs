/*
 * Writes one text into three stacked labels. SetTextColor then picks yellow-to-orange colours when
 * cleared and greys otherwise. It sets the gradient and effect colour of the front label and the
 * effect colour of the first back label; the second back label gets only text.
 */
using UnityEngine;

public class LevelResultTextObject : MonoBehaviour {

	public UILabel lable;
	public UILabel lableBack;
	public UILabel lableBack2;
	
	public void SetText( string text ){
		lable.text = text;
		lableBack.text = text;
		lableBack2.text = text;
	}

	public void SetTextColor(bool isCleared ){

		// Color is a struct, so each assignment below copies the current value, and later edits to
		// this variable do not change colours already set.
		var color = Color.white;
		if(isCleared){
			color.r = 255f/255f;
			color.g = 255f/255f;
			color.b = 0f/255f;
			lable.gradientTop = color;
			color.r = 255f/255f;
			color.g = 168f/255f;
			color.b = 0f/255f;
			lable.gradientBottom = color;
			color.r = 40f/255f;
			color.g = 30f/255f;
			color.b = 10f/255f;
			lable.effectColor = color;

			color.r = 210f/255f;
			color.g = 80f/255f;
			color.b = 0f/255f;
			lableBack.effectColor = color;
		}else{
			color.r = 225f/255f;
			color.g = 225f/255f;
			color.b = 225f/255f;
			lable.gradientTop = color;
			color.r = 160f/255f;
			color.g = 160f/255f;
			color.b = 160f/255f;
			lable.gradientBottom = color;
			color.r = 44f/255f;
			color.g = 44f/255f;
			color.b = 44f/255f;
			lable.effectColor = color;
			
			color.r = 180f/255f;
			color.g = 180f/255f;
			color.b = 180f/255f;
			lableBack.effectColor = color;

		}
	}
}
