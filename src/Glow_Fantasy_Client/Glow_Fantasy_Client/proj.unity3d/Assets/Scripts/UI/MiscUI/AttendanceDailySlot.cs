/*
 * Shows one day of the attendance grid. Days below the current attendance count get the received
 * stamp at once. The day equal to the count fades its stamp in with a scale tween and plays a
 * sound. For example, with a count of 3, days 1 and 2 are stamped and day 3 animates.
 */
using UnityEngine;

public class AttendanceDailySlot : MonoBehaviour {

	public	UISprite	sprReceive;
	public	UISprite	sprIcon;
	public	UILabel		labelDay;
	public	UILabel		labelCount;
	public	int			day;

	void Awake( ) {
		
		labelDay.text = day.ToString( );
		
		sprReceive.gameObject.SetActive( false );
	}

	void Start( ) {
		if( FriendManager.myData.attendance_cnt > day ) {
			sprReceive.gameObject.SetActive( true );
		}
		else if( FriendManager.myData.attendance_cnt == day ) {
			sprReceive.gameObject.SetActive( true );
			sprReceive.alpha = 0.0f;
			
			CommonUtil.AddTweenScale( sprReceive.gameObject, new Vector2(184,184), new Vector2(92f,92f), 0.5f, 1.0f );
			CommonUtil.AddTweenAlpha( sprReceive.gameObject, 0.0f, 1.0f, 0.5f, 1.0f );

			AudioManager.PlaySFX( "attend", 1.0f );
		}
	}
}
