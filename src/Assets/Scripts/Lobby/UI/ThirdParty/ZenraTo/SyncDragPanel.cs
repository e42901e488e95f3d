/*
 * Each frame the clip range differs, copies SyncPanel's clip range and its x and y position while
 * keeping this panel's own z.
 */
using UnityEngine;

public class SyncDragPanel : MonoBehaviour
{
	UIPanel myPanel;
	public UIPanel SyncPanel;
	
	void Awake()
	{
		myPanel = GetComponent<UIPanel>();
	}
	
	void Update()
	{
		// Retries the lookup if Awake found no panel.
		if(myPanel == null)
			myPanel = GetComponent<UIPanel>();

		if(myPanel != null && myPanel.clipRange != SyncPanel.clipRange)
		{
			myPanel.clipRange = SyncPanel.clipRange;

			Vector3 pos = SyncPanel.transform.localPosition;
			pos.z = myPanel.transform.localPosition.z;
			myPanel.transform.localPosition = pos;
		}
	}
}
