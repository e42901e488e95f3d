/// <summary>
/// Forwards a click to callbackHandler as onShareToFriend or onShareToMyStory, passing its own
/// GameObject so the handler can reply later; when onFinishShare arrives, only ToMyStroy mode
/// disables the button.
/// </summary>
public class ShareButton : UnityEngine.MonoBehaviour
{
	public enum Mode
	{
		ToFriend,
		ToMyStroy,
	}

	public UnityEngine.GameObject callbackHandler;
	public Mode mode;
	
	private UIButton button_;

	private void Start()
	{
		this.button_ = gameObject.GetComponent<UIButton>();
	}

	private void OnClick()
	{
		var method = string.Empty;

		if (this.mode == Mode.ToFriend)
		{
			method = "onShareToFriend";
		}
		else
		{
			method = "onShareToMyStory";
		}
		
		this.callbackHandler.SendMessage(method, gameObject);
	}
	
	private void onFinishShare()
	{
		if (this.mode == ShareButton.Mode.ToMyStroy)
		{
			this.button_.isEnabled = false;
		}
	}
}
