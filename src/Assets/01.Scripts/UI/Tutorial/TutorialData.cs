/*
 * Holds one tutorial step's settings as typed properties backed by a dictionary keyed by string,
 * so only values that were actually assigned are stored. Each setter wraps its value in a Value<T>
 * under the property's own name. Each getter returns a fixed default when that key is absent. The
 * step and next fields sit outside the dictionary as plain fields.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutorialData
{
	/// <summary>
	/// Only the property setters below write to this dictionary, each under its own name with a
	/// matching Value&lt;T&gt;, so each getter's cast finds the type it expects.
	/// </summary>
	Dictionary<string,IValue> data = new Dictionary<string,IValue>();
	public int step;
	public string text
	{ 
		set { data["text"] =  new Value<string>(value); } 
		// An unset text reads as string.Empty, not null, and the same holds for image, desc and
		// bubble.
		get { if (!data.ContainsKey("text")) return string.Empty; return (data["text"] as Value<string>).value; } 
	}
	public Vector3 target
	{ 
		set { data["target"] =  new Value<Vector3>(value); } 
		// An unset target reads as Vector3.zero.
		get { if (!data.ContainsKey("target")) return Vector3.zero; return (data["target"] as Value<Vector3>).value; } 
	}
	public bool variablePosition
	{ 
		set { data["variablePosition"] =  new Value<bool>(value); } 
		get { if (!data.ContainsKey("variablePosition")) return false; return (data["variablePosition"] as Value<bool>).value; } 
	}
	public Vector3 scale
	{ 
		set { data["scale"] =  new Value<Vector3>(value); }
		// An unset scale also reads as Vector3.zero rather than Vector3.one.
		get { if (!data.ContainsKey("scale")) return Vector3.zero; return (data["scale"] as Value<Vector3>).value; } 
	}
	public float delay
	{ 
		set { data["delay"] =  new Value<float>(value); }
		// An unset delay reads as 0.
		get { if (!data.ContainsKey("delay")) return 0; return (data["delay"] as Value<float>).value; } 
	}
	public string image
	{ 
		set { data["image"] =  new Value<string>(value); } 
		get { if (!data.ContainsKey("image")) return string.Empty; return (data["image"] as Value<string>).value; } 
	}	
	public string desc
	{ 
		set { data["desc"] =  new Value<string>(value); } 
		get { if (!data.ContainsKey("desc")) return string.Empty; return (data["desc"] as Value<string>).value; } 
	}
	public string bubble
	{ 
		set { data["bubble"] =  new Value<string>(value); } 
		get { if (!data.ContainsKey("bubble")) return string.Empty; return (data["bubble"] as Value<string>).value; } 
	}		
	public int dir
	{ 
		set { data["dir"] =  new Value<int>(value); }
		// An unset dir reads as 0.
		get { if (!data.ContainsKey("dir")) return 0; return (data["dir"] as Value<int>).value; } 
	}
	public bool is2DCoord
	{ 
		set { data["is2DCoord"] =  new Value<bool>(value); }
		get { if (!data.ContainsKey("is2DCoord")) return false; return (data["is2DCoord"] as Value<bool>).value; } 
	}
    public bool showArrowReverse
    {
        set { data["showArrowReverse"] = new Value<bool>(value); }
        get { if (!data.ContainsKey("showArrowReverse")) return false; return (data["showArrowReverse"] as Value<bool>).value; }
    }
    public bool showArrow
    {
        set { data["showArrow"] = new Value<bool>(value); }
        get { if (!data.ContainsKey("showArrow")) return false; return (data["showArrow"] as Value<bool>).value; }
    }
	public bool showCercle
	{ 
		set { data["showCercle"] =  new Value<bool>(value); }
		get { if (!data.ContainsKey("showCercle")) return false; return (data["showCercle"] as Value<bool>).value; } 
	}	
	public bool showDownArrow
	{ 
		set { data["showDownArrow"] =  new Value<bool>(value); }
		get { if (!data.ContainsKey("showDownArrow")) return false; return (data["showDownArrow"] as Value<bool>).value; } 
	}	
	public int reward
	{ 
		set { data["reward"] =  new Value<int>(value); }
		get { if (!data.ContainsKey("reward")) return 0; return (data["reward"] as Value<int>).value; } 
	}
	public int characterIcon
	{ 
		set { data["characterIcon"] =  new Value<int>(value); }
		get { if (!data.ContainsKey("characterIcon")) return 0; return (data["characterIcon"] as Value<int>).value; } 
	}
	public bool text_left
	{
		set { data["text_left"] = new Value<bool>(value); }
		get { if (!data.ContainsKey("text_left")) return false; return (data["text_left"] as Value<bool>).value; }
	}
	public bool textBGTouch
	{
		set { data["textBGTouch"] = new Value<bool>(value); }
		// Unlike the other bool flags, textBGTouch reads as true when it was never set.
		get { if (!data.ContainsKey("textBGTouch")) return true; return (data["textBGTouch"] as Value<bool>).value; }
	}
	public TUTORIAL_TYPE action
	{
		set { data["action"] = new Value<TUTORIAL_TYPE>(value); }
		// An unset action reads as TUTORIAL_TYPE.NONE.
		get { if (!data.ContainsKey("action")) return TUTORIAL_TYPE.NONE; return (data["action"] as Value<TUTORIAL_TYPE>).value; }
	}

	/// <summary>
	/// Like step, this is a plain field that is not stored in the dictionary, so it starts at 0.
	/// </summary>
	public int next;
}
