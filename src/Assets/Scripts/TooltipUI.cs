/*
 * Shows a single on-screen tooltip, created on first use from an asset-bundle prefab and reused
 * afterwards, in one of two modes. The dark mode shows a title and description, plus an optional
 * set title and set description, in a background sized to fit the text and anchored around a
 * point. The light mode is a one-label bubble that is kept within ±800 horizontally. Skill
 * tooltips are looked up by a "character-skillIndex" key in a table parsed once from a JSON text
 * asset. Update closes the dark panel on mouse press unless a timeout is running, and re-places
 * the bubble every frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class TooltipUI : MonoBehaviour
{
	/// <summary>
	/// Used only to convert viewport coordinates into world coordinates for the bubble.
	/// </summary>
	public UICamera rootCamera;
	/// <summary>
	/// Root of the dark tooltip; whether it is active decides which branch Update runs.
	/// </summary>
	public GameObject darkObj;
	public UISprite backSprite;
	public UISprite backYellowSprite;

	public UILabel titleLabel;
	public UILabel descLabel;

	public UILabel setTitleLabel;
	public UILabel setDescLabel;

	/// <summary>
	/// Root of the bubble; it is active exactly when darkObj is not, as set by the Show and
	/// ShowBubble methods.
	/// </summary>
	public GameObject lightObj;
	public UILabel descLabel2;
	public UISprite backSprite2;

	/// <summary>
	/// Last anchor position; in bubble mode Update re-applies it to lightObj every frame.
	/// </summary>
	private float	x_			= 0.0f;
	private float	y_			= 0.0f;
	/// <summary>
	/// While above zero, a mouse press does not close the dark tooltip; TimeoutRoutine hides it
	/// instead.
	/// </summary>
	private float	timeout_	= 0.0f;

	/// <summary>
	/// Maps "character-skillIndex" to (localized name, localized description); filled once by
	/// LoadTooltipData.
	/// </summary>
	private Dictionary<string, KeyValuePair<string, string>> dataTable_ = new Dictionary<string, KeyValuePair<string, string>>();

	static private TooltipUI instance_ = null;
	/// <summary>
	/// Clearing the static reference makes the next access to instance build a new tooltip from the
	/// prefab.
	/// </summary>
	void	OnDestroy()
	{
		instance_ = null;
	}

	static public TooltipUI instance
	{
		get
		{
			if (null == instance_)
			{
				GameObject prefab	= AssetBundleLoader.Load("ui/TooltipUI.prefab", typeof(GameObject)) as GameObject;
				GameObject newObj	= MonoBehaviour.Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
				instance_			= newObj.GetComponent<TooltipUI>();
			}

			return instance_;
		}
	}

	static public void Show(int character, int skillIndex, float x, float y, float iconSize, TextAnchor alignment, float timeout = 0.0f)
	{
		instance.LoadTooltipData();
		instance.setTitleLabel.text = string.Empty;
		instance.setDescLabel.text = string.Empty;

		// For example, character 3 and skillIndex 1 give the key "3-1", which must match an "id"
		// value in the data file.
		string key = "" + character + "-" + skillIndex;
		if (!instance.dataTable_.ContainsKey(key))
		{
			// An unknown key hides the tooltip instead of leaving earlier text on screen.
			Hide();
			return;
		}

		KeyValuePair<string, string> pair = instance.dataTable_[key];

		Show(pair.Key, pair.Value, x, y, iconSize, alignment, timeout);
	}

	/// <summary>
	/// Centered tooltip with no timeout and no set text.
	/// </summary>
	static public void Show(string title, string desc = "", float x = 0f, float y = 0f, float iconSize = 0f) { Show(title, desc, x, y, iconSize, TextAnchor.MiddleCenter); }

	static public void Show(string title, string desc, float x, float y, float iconSize, TextAnchor alignment, float timeout = 0.0f, float addY = 0.0f, bool bYellowEdge = false)
	{
		instance.gameObject.SetActive(true);

		instance.darkObj.SetActive(true);
		instance.lightObj.SetActive(false);

		instance.titleLabel.text = title;
		instance.descLabel.text = desc;

		// Blank set labels count as zero size in UpdatePosition, so they neither widen the frame
		// nor add height.
		instance.setTitleLabel.text = string.Empty;
		instance.setDescLabel.text = string.Empty;

		instance.timeout_	= timeout;
		instance.x_			= x;
		instance.y_			= y;

		instance.UpdatePosition(x, y, iconSize, alignment, addY, bYellowEdge);

		if (timeout > 0.0f)
		{
			// Started by name; after timeout seconds it deactivates the tooltip, while Update
			// ignores clicks because timeout_ is above zero.
			instance.StartCoroutine("TimeoutRoutine", timeout);
		}
	}

	static public void Show(string title, string desc, string setTitle, string setDesc, float x, float y, float iconSize, TextAnchor alignment, float timeout = 0.0f, float addY = 0.0f, bool bYellowEdge = false)
	{
		instance.gameObject.SetActive(true);

		instance.darkObj.SetActive(true);
		instance.lightObj.SetActive(false);

		instance.titleLabel.text = title;
		instance.descLabel.text = desc;

		instance.setTitleLabel.text = setTitle;
		instance.setDescLabel.text = setDesc;

		instance.timeout_	= timeout;
		instance.x_			= x;
		instance.y_			= y;

		instance.UpdatePosition(x, y, iconSize, alignment, addY, bYellowEdge);

		if (timeout > 0.0f)
		{
			instance.StartCoroutine("TimeoutRoutine", timeout);
		}
	}

	static public void Hide()
	{
		// Reads instance_ rather than instance, so hiding never creates the tooltip.
		if (null == instance_)
		{
			return;
		}
		instance.gameObject.SetActive(false);
	}

	static public void SetBubblePosition(Vector3 viewportPos)
	{
		// Viewport coordinates run 0–1 across the screen; the UI camera maps them to world space,
		// and z is flattened to 0.
		Vector3 pos = instance.rootCamera.cachedCamera.ViewportToWorldPoint(viewportPos);
		pos.z = 0;

		instance.x_ = pos.x;
		instance.y_ = pos.y;
	}

	static public void ShowBubble(string desc, Vector3 viewportPos)
	{
		SetBubblePosition(viewportPos);

		ShowBubble(desc, instance.x_, instance.y_);
	}

	static public void ShowBubble(string desc, float x, float y)
	{
		instance.gameObject.SetActive(true);
		instance.darkObj.SetActive(false);
		instance.lightObj.SetActive(true);

		instance.descLabel2.text = desc;

		// The background is the printed text size plus 30 on each side; for example, a 200×40 text
		// gives a 260×100 background.
		Vector2 size = CommonUtil.CalculatePrintedSize(instance.descLabel2);

		CommonUtil.SetLocalScale(instance.backSprite2.gameObject, size.x + 60, size.y + 60);
		instance.lightObj.transform.position = new Vector2(x, y);

		Vector3 temp = instance.backSprite2.transform.localPosition;
		temp.x = 0.0f;
		
		// Sets the background's local x to minus half its width; for example, a width of 260 gives
		// -130.
		temp.x -= instance.backSprite2.transform.localScale.x * 0.5f;
		instance.backSprite2.transform.localPosition = temp;

		Vector3 textPos = instance.backSprite2.transform.localPosition;
		// The label sits 30.5 to the right of the background's x and half the text height plus 30
		// above its y.
		textPos.x += 30.5f;
		textPos.y += size.y*0.5f + 30;
		textPos.z = -1;
		instance.descLabel2.transform.localPosition = textPos;

		// Asks AlignBubble to check the horizontal bounds once, on the next Update.
		updateBubble = true;
	}

	void UpdatePosition(float x, float y, float iconSize, TextAnchor alignment, float addY = 0.0f, bool bYellowEdge = false)
	{
		// Index 0 (desc) seeds the width and height bounds; the other three are folded in by the
		// loop below.
		UILabel[] labArr = new UILabel[4] { instance.descLabel, instance.titleLabel, instance.setDescLabel, instance.setTitleLabel };
		Vector2[] printSizeArr = new Vector2[4];

		instance.backYellowSprite.gameObject.SetActive(bYellowEdge);
		instance.backSprite.gameObject.SetActive(!bYellowEdge);

		for (int i = 0; i < 4; ++i)
		{
			// Empty labels get zero size, so they add nothing to the bounds or to the stacking
			// offsets.
			if (string.IsNullOrEmpty(labArr[i].text))
			{
				printSizeArr[i] = Vector2.zero;
				continue;
			}

			Vector2 printSize = labArr[i].printSize;
			Vector2 setPrintSize = CommonUtil.CalculatePrintedSize(labArr[i]);
		
			// Keeps whichever of the two measured sizes is narrower in x, taking that vector
			// whole.
			printSizeArr[i] = (printSize.x < setPrintSize.x) ? printSize : setPrintSize;
		}

		// The labels' parent goes to world (x, y) first; the children are then laid out in its
		// local space.
		instance.titleLabel.transform.parent.position = new Vector3(x, y, 0);
		// setTitle goes 20 units below desc's local y minus desc's printed height; setDesc is
		// offset from setTitle the same way, using size entry 2.
		instance.setTitleLabel.transform.localPosition = new Vector3(
			instance.descLabel.transform.localPosition.x, instance.descLabel.transform.localPosition.y - printSizeArr[0].y - 20.0f, 0.0f);
		instance.setDescLabel.transform.localPosition = new Vector3(
			instance.setTitleLabel.transform.localPosition.x, instance.setTitleLabel.transform.localPosition.y - printSizeArr[2].y - 20.0f, 0.0f);
		
		float maxWidth = printSizeArr[0].x;
		float maxHeight = 0.0f;
		float minHeight = 0.0f;

		// desc spans ±0.6 of its printed height around its local y; if desc is empty, both bounds
		// start at 0.
		if (printSizeArr[0].y > 0.0f)
		{
			maxHeight = instance.descLabel.cachedTransform.localPosition.y + printSizeArr[0].y * 0.6f;
			minHeight = instance.descLabel.cachedTransform.localPosition.y - printSizeArr[0].y * 0.6f;
		}

		for (int i = 1; i < 4; ++i)
		{
			if (maxWidth < printSizeArr[i].x)
			{
				maxWidth = printSizeArr[i].x;
			}
			if (printSizeArr[i].y > 0.0f)
			{
				// Half-extent factor; for example, a localScale.x of 32 gives 0.6, and 16 gives
				// 1.2.
				float scale = 32.0f / (float)labArr[i].cachedTransform.localScale.x * 0.6f;
				float value = labArr[i].cachedTransform.localPosition.y + printSizeArr[i].y * scale;

				if (maxHeight < value)
				{
					maxHeight = value;
				}

				value = labArr[i].cachedTransform.localPosition.y - printSizeArr[i].y * scale;
				if (minHeight > value)
				{
					minHeight = value;
				}
			}
		}
		
		// For example, maxHeight 30 and minHeight -50 give 80, which becomes 120 after the 40
		// padding below.
		float heightSize = maxHeight - minHeight;

		maxWidth += 40.0f; // 테두리와 간격 
		heightSize += 40.0f; // 테두리와 간격

		UISprite sprite = bYellowEdge ? instance.backYellowSprite : instance.backSprite;

		// The background is sized through its localScale, not a sprite width property.
		Vector3 back = sprite.gameObject.transform.localScale;
		back.x = maxWidth;
		back.y = heightSize;
		sprite.gameObject.transform.localScale = back;

		
		// set title position
		Vector3 pos = instance.titleLabel.transform.parent.localPosition;
		// Left anchors shift right by iconSize, center anchors left by half the width, right
		// anchors left by the full width; middle anchors rise by half the height and lower anchors
		// by the height minus iconSize. For example, MiddleCenter with width 300 and height 120
		// moves the panel by (-150, +60).
		switch (alignment)
		{
			case TextAnchor.UpperLeft:
				pos.x += iconSize;
				break;
			case TextAnchor.UpperCenter:
				pos.x -= maxWidth * 0.5f;
				break;
			case TextAnchor.UpperRight:
				pos.x -= maxWidth;
				break;
			case TextAnchor.MiddleLeft:
				pos.x += iconSize;
				pos.y += heightSize * 0.5f;
				break;
			case TextAnchor.MiddleCenter:
				pos.x -= maxWidth * 0.5f;
				pos.y += heightSize * 0.5f;
				break;
			case TextAnchor.MiddleRight:
				pos.x -= maxWidth;
				pos.y += heightSize * 0.5f;
				break;
			case TextAnchor.LowerLeft:
				pos.x += iconSize;
				pos.y += heightSize - iconSize;
				break;
			case TextAnchor.LowerCenter:
				pos.x -= maxWidth * 0.5f;
				pos.y += heightSize - iconSize;
				break;
			case TextAnchor.LowerRight:
				pos.x -= maxWidth;
				pos.y += heightSize - iconSize;
				break;
		}
		pos.y += addY;
		// Only the left side is clamped; the right edge is not limited here.
		if(pos.x < -800.0f)
		{
			pos.x = -800.0f;
		}
		instance.titleLabel.transform.parent.localPosition = pos;
	}

	void LoadTooltipData()
	{
		// Any non-empty table counts as loaded, so the asset is parsed only once.
		if (dataTable_.Count > 0)
		{
			return;
		}

		TextAsset asset = AssetBundleLoader.Load("text/data/skillTooltip.txt", typeof(TextAsset)) as TextAsset;
		StringDictionary strDict = new StringDictionary("skillTooltip.txt");

		string characterid	= null;
		string skillName	= null;
		string skillDesc	= null;

		LitJson.JsonReader jRead = new LitJson.JsonReader(asset.text);

		// The JSON is streamed token by token; "id", "name" and "desc" overwrite the latest
		// values, and each object end stores the current triple.
		while (jRead.Read())
		{
			if (JsonUtil.IsObjectEndToken(jRead))
			{
				// The first entry seen for an id wins; later duplicates are skipped.
				if (dataTable_.ContainsKey(characterid))
				{
					continue;
				}

				dataTable_.Add(characterid, new KeyValuePair<string, string>(skillName, skillDesc));
			}
			else if (JsonUtil.IsPropertyToken(jRead))
			{
				if (JsonUtil.IsPropertyName(jRead, "id"))
				{
					characterid = JsonUtil.GetValue(jRead);
				}
				else if (JsonUtil.IsPropertyName(jRead, "name"))
				{
					skillName = strDict.Get(JsonUtil.GetValue(jRead));
				}
				else if (JsonUtil.IsPropertyName(jRead, "desc"))
				{
					skillDesc = strDict.Get(JsonUtil.GetValue(jRead));
				}
			}
		}
	}

	void Update()
	{
		if (gameObject.activeSelf)
		{
			if (instance.darkObj.activeSelf)
			{
				// Holding the left mouse button closes the dark tooltip only when no timeout was
				// set.
				if (timeout_ <= 0.0f && Input.GetMouseButton(0))
				{
					gameObject.SetActive(false);
				}
			}
			else
			{
				// Re-anchors the bubble every frame to the position stored by SetBubblePosition or
				// ShowBubble.
				instance.lightObj.transform.position = new Vector2(x_, y_);
				AlignBubble();
			}
		}
	}

	static private bool updateBubble = false;
	private void AlignBubble()
	{
		// Runs once after each ShowBubble; the flag is cleared whether or not a shift was needed.
		if (updateBubble)
		{
			Vector3 v = instance.backSprite2.transform.localPosition;

			// For example, a lightObj x of 700 and a width of 300 give a right edge of 850, so the
			// background moves left by 50.
			float rightEdge = instance.lightObj.transform.localPosition.x + instance.backSprite2.transform.localScale.x * .5f;
			float leftEdge = instance.lightObj.transform.localPosition.x - instance.backSprite2.transform.localScale.x * .5f;

			if (rightEdge > 800)
			{
				v.x -= (rightEdge - 800);
				instance.backSprite2.transform.localPosition = v;
			}
			else if (leftEdge < -800)
			{
				// For example, a left edge of -850 gives (800 - 850) × -1 = 50, so the background
				// moves right by 50.
				v.x += (800+leftEdge) * (-1);
				instance.backSprite2.transform.localPosition = v;
			}
			else
			{
				updateBubble = false;
			}

			if (updateBubble)
			{
				updateBubble = false;
				// After a shift, the label is re-placed against the moved background with the same
				// offsets ShowBubble uses.
				instance.backSprite2.transform.localPosition = v;

				Vector2 size = CommonUtil.CalculatePrintedSize(instance.descLabel2);

				Vector3 textPos = instance.backSprite2.transform.localPosition;
				textPos.x += 30.5f;
				textPos.y += size.y * 0.5f + 30;
				textPos.z = -1;
				instance.descLabel2.transform.localPosition = textPos;
			}
		}
	}

	IEnumerator TimeoutRoutine(float timeout)
	{
		yield return new WaitForSeconds(timeout);

		// Deactivates the whole tooltip object, whichever mode it is in.
		gameObject.SetActive(false);
	}
}
