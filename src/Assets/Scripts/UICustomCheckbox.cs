using UnityEngine;
using AnimationOrTween;

/// <summary>
/// Simple checkbox -- when checked, displays a sprite.
/// </summary>

[AddComponentMenu("NGUI/UI/Custom Checkbox")]
public class UICustomCheckbox : MonoBehaviour
{
	/// <summary>
	/// Non-null only while Set is notifying onStateChange and eventReceiver.
	/// </summary>
	static public UICustomCheckbox current;
	
	/// <summary>
	/// Sprite that will be shown when the checkbox gets a 'checked' state.
	/// </summary>

	public GameObject checkObject;
	public GameObject unCheckObject;

	/// <summary>
	/// Whether the checkbox is checked by default.
	/// </summary>

	public bool startsChecked = true;

	/// <summary>
	/// Optional animation that will occur when the checkbox gets checked.
	/// </summary>

	public Animation checkAnimation;

	/// <summary>
	/// Whether the state transition will happen instantly, or over time.
	/// </summary>

	public bool instantTween = false;

	/// <summary>
	/// Optional radio button container. If set, the checkbox will act as a radio button.
	/// </summary>

	public Transform radioButtonRoot;

	/// <summary>
	/// 라디오 버튼 그룹 인덱스 ( 0 : 라디오 버튼 그룹이 아님, 1이상 : 그룹핑된 라디오버튼 )
	/// </summary>
	public int radioButtonID = 0;

	/// <summary>
	/// Whether the option to have none of the checkboxes selected is enabled (only used if radio button root is set).
	/// </summary>

	public bool optionCanBeNone = false;

	/// <summary>
	/// Option receiver. Assign it if you want the event notifications to go to a specific object instead of the one the checkbox is attached to.
	/// </summary>

	public GameObject eventReceiver;

	/// <summary>
	/// Function to send a message to when the checkbox state changes.
	/// </summary>

	public string functionName = "OnActivate";

	/// <summary>
	/// Whether the click event (OnClick or OnShift) will be propagated when the check state changes.
	/// </summary>

	public bool sendClickMessage = false;

	/// <summary>
	/// Trigger the OnValueChange event if the check state changes.
	/// </summary>

	public delegate void OnStateChange(bool state);
	public OnStateChange onStateChange;

	// Used for radio buttons
	[HideInInspector][SerializeField] bool option = false;

	bool mStarted = false;
	bool mChecked = true;
	Transform mTrans;

	/// <summary>
	/// Whether the checkbox is been marked as checked.
	/// </summary>

	public bool isChecked { get { return mChecked; } set { if (radioButtonRoot == null || value || optionCanBeNone || !mStarted) Set(value); } }

	void Awake () 
	{
		mTrans = transform;
		UpdateCheckObject(startsChecked);
		// A serialized option flag is consumed once and makes the parent the radio root when none
		// is set.
		if (option)
		{
			option = false;
			if (radioButtonRoot == null) radioButtonRoot = mTrans.parent;
		}
	}

	void Start ()
	{
		if (eventReceiver == null) eventReceiver = gameObject;
		// Inverted so the following Set sees a change and fires the initial notifications and
		// group update.
		mChecked = !startsChecked;
		mStarted = true;
		Set(startsChecked);
	}

	void OnClick ()
	{
		if (enabled)
		{
            // In a radio group after Start, the setter ignores unchecking unless optionCanBeNone,
            // so clicking a checked radio keeps it checked.
            isChecked = !isChecked;

            if (sendClickMessage && eventReceiver != null && eventReceiver != gameObject)
            {
                eventReceiver.SendMessage("OnClick", isChecked, SendMessageOptions.DontRequireReceiver);
            }
		}
	}

	void Set (bool state)
	{
		// Before Start, only the state is recorded, with no events. startsChecked is updated too,
		// so Start re-applies it.
		if (!mStarted)
		{
			mChecked = state;
			startsChecked = state;
			UpdateCheckObject(state);
		}
		else if (mChecked != state)
		{
			if (radioButtonRoot != null && state)
			{
				// Includes inactive children. Only checkboxes sharing this exact root are
				// unchecked.
				UICustomCheckbox[] cbs = radioButtonRoot.GetComponentsInChildren<UICustomCheckbox>(true);
				for (int i = 0, imax = cbs.Length; i < imax; ++i)
				{
					UICustomCheckbox cb = cbs[i];
					if (cb != this && cb.radioButtonRoot == radioButtonRoot)
					{
						cb.Set(false);
					}
				}
			}
			mChecked = state;
			UpdateCheckObject(mChecked);
			current = this;
			if (onStateChange != null) onStateChange(mChecked);

			if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
				eventReceiver.SendMessage(functionName, mChecked, SendMessageOptions.DontRequireReceiver);
			current = null;

			if (checkAnimation != null)
				ActiveAnimation.Play(checkAnimation, state ? Direction.Forward : Direction.Reverse);
		}
	}

	void UpdateCheckObject(bool check)
	{
		if (checkObject != null) checkObject.SetActive(check);
		if (unCheckObject != null) unCheckObject.SetActive(!check);
	}
}
