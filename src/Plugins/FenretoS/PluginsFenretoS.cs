using UnityEngine;
using LitJson;

/// <summary>
/// S 플랫폼 플러그인.
/// </summary>
public abstract class PluginsFenretoS
{
    /// <summary>
    /// Result codes compared against platform responses. Their values must match what the native
    /// side returns.
    /// </summary>
    public static readonly int CONNECT_CHANNEL_OPTION_CHANNEL_CONNECTION_MODIFIED = 0x00050001;
    public static readonly int CONNECT_CHANNEL_OPTION_USED_CHANNELID = 0x00050002;
    public static readonly int CONNECT_CHANNEL_OPTION_NEW_CHANNELID = 0x00050003;

    public static readonly int USER_CANCELED = 0x00020001;
    public static readonly int USER_CANCELED_2 = 0x00010002;

    /// <summary>
    /// 사용자의 고유 코드. SignIn이후 값이 할당됩니다.
    /// </summary>
	public string playerId;
    public bool firstFacebookConnectUser;

    /// <summary>
    /// One shared callback singleton. Every method that takes a listener overwrites its
    /// eventReceiver, so only the most recent caller receives events.
    /// </summary>
    public PluginsCallback callback { get { return PluginsCallback.instance; } }

    /// <summary>
    /// SignIn 이후에 할당된다.
    /// </summary>
    public virtual string gameToken { get { return "1"; } }

    public enum Channel
    {
        None = 0,
        Facebook = 1,
        GooglePlus = 2,
        GameCenter = 3
    }

    public enum ChannelConnectOption
    {
        CANCEL = 0,
        UPDATE_CHANNEL_CONNECTION = 1,
        LOAD_CHANNEL_CONNECTION = 2,
        CREATE_CHANNEL_CONNECTION = 3,
    }
    /// <summary>
    /// Each access calls GetChannelId. On Android that is a native call plus a log line, so avoid
    /// these properties in per-frame code.
    /// </summary>
    public bool isFacebookConnected { get { return !string.IsNullOrEmpty(GetChannelId(Channel.Facebook)); } }
    public bool isGooglePlusConnected { get { return !string.IsNullOrEmpty(GetChannelId(Channel.GooglePlus)); } }
    public bool isGameCenterConnected { get { return !string.IsNullOrEmpty(GetChannelId(Channel.GameCenter)); } }
    public bool hasPlayerId { get { return !string.IsNullOrEmpty(playerId); } }
    /// <summary>
    /// On Android this is only assigned by ConnectToChannel.
    /// </summary>
    public Channel channelCode;
    public ChannelConnectOption channelConnectOption;

    public void SelectChannelConnectOption(ChannelConnectOption option, GameObject listener)
    {
        // The option and the receiver must be set before the internal call, because the platform
        // implementation reads channelConnectOption from this field.
        this.channelConnectOption = option;
        callback.eventReceiver = listener;
        selectChannelConnectOption_Internal();
    }

    protected abstract void selectChannelConnectOption_Internal();

    /// <summary>
    /// 언어 설정.
    /// </summary>
    public abstract void SetLanguage(string language);

    /// <summary>
    /// 서버 접속.
    /// </summary>
    public abstract void SetZone(string zone);
    /// <summary>
    /// 로그인.
    /// </summary>
    public abstract void SignIn(GameObject listener);

    /// <summary>
    /// 채널에 연결
    /// </summary>
    public abstract void ConnectToChannel(Channel channelCode, GameObject listener);

    /// <summary>
    /// 채널 연결 해제
    /// </summary>
    public abstract void DisconnectFromChannel(Channel channelCode, GameObject listener);

    /// <summary>
    /// 채널 ID 조회
    /// </summary>
    /// <returns>The channel identifier.</returns>
    public abstract string GetChannelId(Channel channelCode);
    public virtual string GetGameCenterId() { return string.Empty; }
    /// <summary>
    /// 연결된 채널 정보 조회
    /// </summary>
    public virtual void RequestChannelProfile(Channel channelCode)
    {

    }

    /// <summary>
    /// 페이스북 친구초대 요청
    /// </summary>
    public abstract void InviteFacebookFriends(string title, string message, GameObject listener);

    /// <summary>
    /// 페이스북 피드 올리기 (글과 사진 URL). 끝나면 listener 에 OnFacebookFeed.
    /// </summary>
    public abstract void FacebookFeed(string message, string picture, GameObject listener);

    /// <summary>
    /// 페이스북 친구 대전 요청
    /// </summary>
    public virtual void FacebookRequest(string strFbid, string strTitle, string strMessage) { }

    /// <summary>
    /// 쿠폰창 열기
    /// </summary>
    public virtual void ShowCouponView() { }

    /// <summary>
    /// 등록된 프로모션 배너 보여주기.
    /// </summary>
    /// <param name="listener">이벤트를 수신할 GameObject.</param>
    /// <param name="location">프로모션 위치.</param>
    public virtual void ShowPromotionView(GameObject listener, int location) { }

    /// <summary>
    /// 등록된 공지 배너 보여주기.
    /// </summary>
    /// <param name="location">공지 위치.</param>
    public virtual void ShowNoticeView(int location) { }

    /// <summary>
    /// 앱 리뷰 팝업 보여주기.
    /// </summary>
    public virtual void ShowReviewView()
    {
        Debug.Log("[FENRETOS] ShowReviewView");
    }

    /// <summary>
    /// 고객센터 URL 보여주기.
    /// </summary>
    public virtual void ShowCSView() { }

    /// <summary>
    /// 가이드 URL 보여주기.
    /// </summary>
    public virtual void ShowGuideView() { }

    #region 로컬 푸쉬 메시지 설정.

    /// <summary>
    /// 로컬 푸쉬 메시지 전송 요청.
    /// </summary>
    /// <param name="sec">초단위 입력</param>
    /// <param name="message">문자열 메시지.</param>
    /// <param name="notificationID">지정된 알림 코드.</param>
    /// <returns>로컬 푸쉬 메시지의 코드. -1인 경우 식별되지 않은 코드, 0 이상의 경우 Push ID를 의미한다.</returns>
    public virtual int SetLocalNotification(int sec, string message, int notificationID)
    {
        Debug.Log(string.Format("[FENRETOS] SetLocalNotification {0}s {1} {2}", sec, message, notificationID));
        // -1 means the code was not identified, so callers must not pass it to
        // CancelLocalNotification as a push ID.
        return -1;
    }

    /// <summary>
    /// pushID에 해당하는 로컬 푸쉬 메시지를 종료합니다.
    /// </summary>
    /// <param name="pushID">Local Push ID.</param>
    public virtual void CancelLocalNotification(int pushID)
    {
    }

    /// <summary>
    /// 로컬 푸쉬 메시지를 모두 취소합니다.
    /// </summary>
    public virtual void CancelAllLocalNotifications()
    {
    }

    #endregion 로컬 푸쉬 메시지 설정.

    #region 푸쉬 설정.

    public virtual void sendPushNotification(string[] pidList, int nListSize, string strMessage, int notificationID)
    {
    }

    /// <summary>
    /// 푸쉬 수신 설정여부 조회.
    /// </summary>
    public abstract void GetUsePushNotification(GameObject listener);
    /// <summary>
    /// 푸쉬 수신 여부 설정.
    /// </summary>
    public abstract void SetUsePushNotification(bool use, GameObject listener);

    public virtual void getUsePushNotificationList()
    {
    }

    public virtual void setUsePushNotificationWithNotificationID(int notificationID, bool use)
    {
    }

    #endregion 푸쉬 설정.

    #region 로그 수집.

    public abstract void SendLog(int logId, int detailId, string pcSeq, string logJson);

    #endregion 로그 수집.
}
