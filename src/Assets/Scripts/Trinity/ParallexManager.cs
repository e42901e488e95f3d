/*
 * Shifts each child ParallexObject by device tilt: acceleration accumulates each frame into two
 * values clamped to [-1, 1], and each object sits at its start position plus its own offsets times
 * those values. Start records the starting positions, so the children must already exist then.
 */
using UnityEngine;

public class ParallexManager : MonoBehaviour
{
	public struct ObjectData
	{
		public ParallexObject obj;
		public float x;
		public float y;

	};

	private ObjectData[] objs_;
	private float deltaX_;
	private float deltaY_;

	// Use this for initialization
	void Start ()
	{
		ParallexObject[] objs = this.GetComponentsInChildren<ParallexObject>();
		this.objs_ = new ObjectData[objs.Length];
		for(int i=0; i<objs.Length; i++)
		{
			ObjectData data = new ObjectData();
			data.obj = objs[i];
			data.x = objs[i].transform.localPosition.x;
			data.y = objs[i].transform.localPosition.y;
			this.objs_[i] = data;
		}

		// 9:16
		float neww = 1.77777777777778f;
		float rate = (float)Screen.width/(float)Screen.height;
		// Width scale is 1 on a 16:9 landscape screen; 1920x1080 gives 1.0 and 2400x1080 gives
		// 0.8.
		this.transform.SetLocalScaleX(neww * Screen.height/Screen.width);
	}
	
	// Update is called once per frame
	void Update ()
	{
		this.deltaX_ += Input.acceleration.x * Time.deltaTime * 1.25f;
		this.deltaY_ += Input.acceleration.y * Time.deltaTime * 1.25f;

		this.deltaX_ = Mathf.Clamp(deltaX_, -1, 1);
		this.deltaY_ = Mathf.Clamp(deltaY_, -1, 1);

		foreach(var o in objs_)
		{
			Vector2 v = new Vector2();
			v.x = o.x + o.obj.xOffset * deltaX_;
			v.y = o.y + o.obj.yOffset * deltaY_;
			o.obj.transform.localPosition = v;
		}
	}
}
