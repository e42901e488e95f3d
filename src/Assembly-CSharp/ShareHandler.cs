/// <summary>
/// Runs the share flow for a share button. A share request stores the calling GameObject and asks
/// callbackHandler, through onShare, for the message. That handler answers through onShareCallback,
/// which first connects to Facebook if it is not already connected and then posts the feed. The
/// plugin is given this GameObject, and OnConnectToChannel and OnFacebookFeed carry the flow on
/// from there. OnFacebookFeed sends onFinishShare back to the stored caller.
/// </summary>
public class ShareHandler : UnityEngine.MonoBehaviour
{
	public UICamera rootCamera;
	public UnityEngine.GameObject callbackHandler;

	private UnityEngine.GameObject caller_;
	private string msg_, picture_;

	private void onShareToFriend(UnityEngine.GameObject caller)
	{
		this.DoShare(caller, true);
	}

	private void onShareToMyStory(UnityEngine.GameObject caller)
	{
		this.DoShare(caller, false);
	}

	private void DoShare(UnityEngine.GameObject caller, bool sendToFriend)
	{
		// Only the latest caller is kept, so a share started before the previous one finishes
		// sends onFinishShare to the newer button.
		caller_ = caller;

		this.callbackHandler.SendMessage("onShare", this);
	}


	public void onShareCallback(string msg, string picture = "")
	{
		msg_ = msg;
		picture_ = picture;
		if(!Plugins.FenretoS.isFacebookConnected)
		{
			Plugins.FenretoS.ConnectToChannel(PluginsFenretoS.Channel.Facebook, this.gameObject);
		}
		else
		{
			this.OnConnectToChannel();
		}
	}

	private void OnConnectToChannel()
	{
		Plugins.FenretoS.FacebookFeed(msg_, picture_, this.gameObject);
	}

	//Facebook feed
	private void OnFacebookFeed()
	{
		caller_.SendMessage("onFinishShare");
	}
}
