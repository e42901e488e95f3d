/*
 * Shows the player's coin and cash from FriendManager.myData each time the object is enabled.
 */
using UnityEngine;
using LitJson;

public class DungeonMain : MonoBehaviour {
	
	public UILabel coinLabel;
	public UILabel cashLabel;
	
	// Use this for initialization
	void Awake () {
	}
	
	void Start () {
	}
	
	void OnEnable()
	{
		UpdateUI();
	}
	void OnDisable()
	{
	}
	
	void UpdateUI()
	{		
		MyData myData = FriendManager.myData;
		// A negative cash value is shown as a dash instead of a number.
		if( myData.cash>=0 ) cashLabel.text = CommonUtil.GetNumFromLanguage(myData.cash);
		else cashLabel.text = "-";
		coinLabel.text = CommonUtil.GetNumFromLanguage(myData.coin);
	}
}
