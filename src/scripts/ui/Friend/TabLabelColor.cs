/*
 * Holds two tab label colors and finds the UILabel on the same object if none was assigned.
 */
using UnityEngine;

public class TabLabelColor : MonoBehaviour {
    public UILabel label;
    public Color qqLabelColor = Color.white;
    public Color weixinLabelColor = Color.white;

    void Awake()
    {
        if (label == null)
        {
            label = GetComponent<UILabel>();
        }
    }
	void OnEnable () {

	}
}
