/*
 * Queues mission ids and shows them one at a time as a tweened banner with a colored description
 * and a title. Show appends ids and calls ShowNext, which does nothing while the banner is active.
 * OnEndTween hides the banner and pulls the next id. The lazily created instance loads its prefab
 * from an asset bundle and starts hidden.
 */
using UnityEngine;
using System.Collections.Generic;

public class MissionAlarmUI : MonoBehaviour
{
	private	static	MissionAlarmUI instance_;

	public	UILabel		descLabel;
	public	UILabel		titleLabel;
	public	UITweener	tweener;

	/// <summary>
	/// Pending mission ids, taken from the front in arrival order.
	/// </summary>
	private	List<int>	mission_list_	= new List<int>();

	void Awake()
	{
		instance_ = this;
	}

	void OnDestroy()
	{
		instance_ = null;
	}

	public	static	void	Show( List<int> mission_list )
	{
		instance.mission_list_.AddRange(mission_list);

		ShowNext();
	}

	private	static	void	ShowNext()
	{
		// An active banner is still on screen, so the new ids wait until OnEndTween calls ShowNext
		// again.
		if( instance.gameObject.activeSelf == true )	return;

		if( instance_.mission_list_.Count == 0 )
		{
			instance_.gameObject.SetActive(false);
			return;
		}

		int id = instance_.mission_list_[0];
		instance_.mission_list_.RemoveAt(0);

		MissionData	data = MissionManager.GetMissionData(id);
		// Ids without mission data are dropped and the next one is tried at once; the recursion
		// stops when the queue empties.
		if( data == null )
		{
			ShowNext();
			return;
		}

		instance.descLabel.text		= WrapText(Localization.Localize("MISSION1" + data.category), data);
		instance.titleLabel.text	= data.title;
		instance.gameObject.SetActive(true);
		// Resetting before Play restarts the tween from its beginning for every mission.
		instance.tweener.Reset();
		instance.tweener.Play(true);
	}

	private	static	string	WrapText(string text, MissionData data)
	{
		return GetTextColor(data) + text;
	}

	private	static	string	GetTextColor(MissionData data)
	{
		// A mission's own text_color overrides the category color; unknown categories get no
		// prefix.
		if( string.IsNullOrEmpty(data.text_color) == false )	return data.text_color;

		switch( data.category )
		{
			case 1:	return "[FF5951]";
			case 2:	return "[FFA45A]";
			case 3:	return "[BAD874]";
			default:	return string.Empty;
		}
	}

	private void OnEndTween()
	{
		instance_.gameObject.SetActive(false);

		ShowNext();
	}

	public	static	MissionAlarmUI	instance
	{
		get
		{
			if( null == instance_ )
			{
				GameObject	src = AssetBundleLoader.Load( "ui/" + typeof(MissionAlarmUI).Name + ".prefab", typeof(GameObject) ) as GameObject;
				GameObject	obj	= Instantiate(src, Vector3.zero, Quaternion.identity) as GameObject;
				instance_		= obj.GetComponent<MissionAlarmUI>();
				// Starting inactive lets the first ShowNext pass its active check.
				instance_.gameObject.SetActive(false);
			}

			return instance_;
		}
	}
}
