/*
 * Writes value into the label when enabled, prefixed with "x" for Heart and bare for Coin; Awake
 * falls back to this object's UILabel.
 */
using UnityEngine;

public class AttendanceVipChange : MonoBehaviour {

	public enum ValueType
	{
		Coin,
		Heart,
	}

	public int value;
	public UILabel label;
	public ValueType type;

	void Awake () 
	{
		if(label == null)
		{
			label = GetComponent<UILabel>();
		}
	}

	void OnEnable()
	{
		label.text = (type==ValueType.Coin? string.Empty : "x") + value.ToString();
	}


}
