/*
 * Click handler for a row component that does nothing on click.
 */
using UnityEngine;

public class MissionPongListSlot : MonoBehaviour {
	
	void OnClick()
	{
	}
}
