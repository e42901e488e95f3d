/*
 * Keeps one chat-server connection alive for the scene and feeds received chat into a ChatList.
 * TryConnect picks a server and its channel range. The join handler then moves to Connected and
 * sends a login, fetching a login hash over HTTP first when needed. The login result triggers a
 * channel join, and the join result either shows the channel or marks it as failed and drops the
 * link. Every drop stamps m_last_disconnected_time, and Update uses that stamp to reconnect, while
 * also pumping Plugins.network.FrameMove every frame.
 */
using UnityEngine;
using LitJson;
using System.Collections.Generic;
using Nettention.Proud;
using PVPServerC2S;
using System;


public class ChatClient : MonoBehaviour
{
    public enum State
    {
        NotConnected = 0,
        TryConnect = 1,
        Connected = 2,
        TryJoinChannel = 3,
        JoinChannel = 4,
        TryDisConnect = 5,
        DontConnect = 6,

    }

    public enum Filter
    {
        All = 0,
        Guild = 1,
    }
    
    /// <summary>
    /// Starts as DontConnect, which makes the first TryConnect, called from Start, call Disconnect
    /// before connecting.
    /// </summary>
    State m_state = State.DontConnect;
    /// <summary>
    /// Cleared only when a login hash cannot be fetched or renewed, which stops Update from
    /// reconnecting.
    /// </summary>
    public bool m_retry_connect = true;
    System.Guid protocol_version = new System.Guid("{0x5f090c82,0x22ca,0x4bf0,{0xa2,0x2d,0xb7,0xe1,0xbb,0x8,0xac,0xdb}}");
    ErrorType m_last_error;

    public ChatList chatList;
    public UILabel channelLabel;

    /// <summary>
    /// Channel confirmed by the last successful join, or -1 before any join.
    /// </summary>
    int cur_channel_idx_ = -1;
    /// <summary>
    /// Channel range of the server picked by the last successful TryConnect; both bounds stay -1
    /// until a server is found.
    /// </summary>
    int min_ch = -1;
    int max_ch = -1;

    System.DateTime m_last_disconnected_time;

    /// <summary>
    /// Channel the user last asked for explicitly; 0 means none. ProcessJoinChannel compares it
    /// with the channel actually joined.
    /// </summary>
    int channel_idx_ = 0;
    /// <summary>
    /// Channel requested outside the current server's range, waiting for a reconnect to a server
    /// that hosts it; -1 means none.
    /// </summary>
    int try_channel_ = -1;

    public int CurChannelIndex { get { return cur_channel_idx_; } }

    /// <summary>
    /// Channels whose join failed since the last success. The set is passed to
    /// ServerInfo.GetRandomChatServer and is cleared on a successful join, or once its count
    /// reaches the server count.
    /// </summary>
    HashSet<int> requestChatServerList = new HashSet<int>();

    bool _showDebugLog = false;

    void Start()
    {
        m_last_disconnected_time = System.DateTime.Now;
        TryConnect();
    }

    /// <summary>
    /// Requires a non-empty session id. With a valid cached hash it logs in directly, sending the
    /// URI-escaped nickname. Otherwise it drops the hash and requests a new one over HTTP, and the
    /// success handler stores that hash and calls SendLogin again.
    /// </summary>
    public void SendLogin()
    {
        if (string.IsNullOrEmpty(FriendManager.myData.sid))
            return;

        if (ServerInfo.IsLoginHashValid())
        {
            Debug.Log("ChatClient SendLogin Login");
            Plugins.network.Login(ServerInfo.hash, 0, FriendManager.myData.userid, CommonUtil.EscapeUriString(FriendManager.myData.nick), ServerInfo.hash_timestamp);
        }
        else
        {
            Debug.Log("ChatClient SendLogin getchatloginhash");
            ServerInfo.InvalidateLoginHash();

            var url = "getchatloginhash?sid=" + FriendManager.myData.sid;
            // The handler names are passed as strings, so OnLoginHash and OnFailLoginHash must
            // keep these exact names.
            WWWUtil.instance.GetWithoutLock(url, gameObject, "OnLoginHash", "OnFailLoginHash");
        }
    }

    void OnLoginHash(string text)
    {
        ServerInfo.OnLoginHash(text);
        SendLogin();
    }

    void OnFailLoginHash(string error)
    {
        // Retries are turned off before disconnecting, so a failed hash request leaves chat
        // offline until m_retry_connect is set to true again.
        m_retry_connect = false;
        DisConnect();
    }

    /// <summary>
    /// A channel inside [min_ch, max_ch] is joined on the current link; any other channel is stored
    /// in try_channel_ and the link is dropped. Example: with range 1 to 50, a request for 73 sets
    /// try_channel_ to 73. Update calls TryConnect(73) after 2 seconds, and ProcessLoginResult
    /// joins 73 if the new server's range holds it. Before any server is found both bounds are -1,
    /// so every channel except -1 takes the reconnect path.
    /// </summary>
    public void SendJoinChannel(int channel_idx, bool recommanded)
    {
        // Only explicit choices are remembered; a recommended channel leaves channel_idx_
        // unchanged.
        if (recommanded == false)
            channel_idx_ = channel_idx;

        if (channel_idx < min_ch || channel_idx > max_ch)
        {
            try_channel_ = channel_idx;
            DisConnect();
        }
        else
            Plugins.network.JoinChannel(channel_idx);

    }

    public void SendChat(string msg)
    {
        if (Debug.isDebugBuild && _showDebugLog)
        {
            Debug.Log(">>>>> SendChat:" + msg);
        }
        Plugins.network.SendChat(msg);
    }

    public void SendChat(string msg_type, string msg)
    {
        if (Debug.isDebugBuild && _showDebugLog)
        {
            Debug.Log(">>>>> SendChat:" + msg + " type:" + msg_type);
        }
        Plugins.network.SendChat(msg_type, msg);
    }

    public ErrorType GetLastError()
    {
        return m_last_error;
    }
    
    /// <summary>
    /// A channel of -1 picks a random server, skipping none of the work below. On success the
    /// server's range is stored and Connect is started, but the state stays TryConnect until
    /// OnJoinServer reports the outcome.
    /// </summary>
    public void TryConnect(int channel = -1)
    {
        if (m_state == State.Connected || m_state == State.DontConnect)
            Plugins.network.Disconnect();
        m_state = State.TryConnect;

        var param = new NetConnectionParam();

        sChatServerInfo serverInfo;
        if (channel == -1)
            serverInfo = ServerInfo.GetRandomChatServer(RefreshRequestServerList());
        else
            serverInfo = ServerInfo.GetChatServerByChannel(channel);

        if (serverInfo != null)
        {
            min_ch = serverInfo.min_channel;
            max_ch = serverInfo.max_channel;
            param.protocolVersion = protocol_version;
            Plugins.network.Connect(this, serverInfo.server_ip, (ushort)serverInfo.server_port);
            m_last_error = ErrorType.Ok;
        }
        else
        {
            // When no server is found, the state and timestamp are set as for a drop, so Update
            // tries again after its delay.
            m_state = State.NotConnected;
            m_last_disconnected_time = System.DateTime.Now;
        }
    }

    public void DisConnect()
    {
        if (Debug.isDebugBuild && _showDebugLog)
        {
            Debug.Log(">>>>> DisConnected!!");
        }
        m_state = State.NotConnected;
        m_last_disconnected_time = System.DateTime.Now;
        Plugins.network.Disconnect();
    }

    public State GetConnectionStatus()
    {
        return m_state;
    }

    /// <summary>
    /// A "hash-check-fail" message renews the hash and logs in again when ServerInfo allows it;
    /// otherwise it gives up the same way a failed hash fetch does. Any other message moves on to a
    /// channel join. The result argument is not read, and the method always returns true.
    /// </summary>
    public bool ProcessLoginResult(int result, int recommand_channel_idx, string message)
    {
        if (Debug.isDebugBuild && _showDebugLog)
        {
            Debug.Log("<<<<< ProcessLoginResult result:" + result + " msg:" + message);
        }

        if ("hash-check-fail" == message)
        {
            if (ServerInfo.IsLoginHashRenewable())
            {
                ServerInfo.InvalidateLoginHash();
                SendLogin();
            }
            else
            {
                OnFailLoginHash(string.Empty);
            }
        }
        else
        {
            // A pending channel is joined only if the server reached by this connection covers it.
            // Otherwise the server's recommended channel is joined without overwriting the user's
            // choice.
            if (try_channel_ != -1
                && try_channel_ >= min_ch
                && try_channel_ <= max_ch)
                SendJoinChannel(try_channel_, false);
            else
                SendJoinChannel(recommand_channel_idx, true);

            try_channel_ = -1;
            m_state = State.TryJoinChannel;
        }
        return true;
    }

    /// <summary>
    /// A result of 1 is a successful join. A result of -1 shows a notice and keeps the link. Any
    /// other value records the channel as failed and disconnects, after which Update reconnects to
    /// a random server after 10 seconds.
    /// </summary>
    public bool ProcessJoinChannel(int result, int channel_idx)
    {
        if (Debug.isDebugBuild && _showDebugLog)
        {
            Debug.Log("<<<<< ProcessJoinChannel result:" + result);
        }
        if (result == 1)
        {
            string msg;
            // When the joined channel differs from the one the user chose, a notice built with the
            // chosen channel number is shown first, and the choice is then replaced by the joined
            // channel.
            if (channel_idx_ != 0
                && channel_idx_ != channel_idx)
            {
                msg = string.Format(Localization.Localize("CHAT18"), channel_idx_);
                chatList.AppendSystem(string.Empty, msg);

                channel_idx_ = channel_idx;
            }

            m_state = State.JoinChannel;
            msg = string.Format(Localization.Localize("CHAT1"), channel_idx);
            channelLabel.text = string.Format(Localization.Localize("CHAT7"), channel_idx);
            cur_channel_idx_ = channel_idx;
            ChatUI.instance.SetLanguageInfo();
            chatList.AppendSystem(string.Empty, msg);

            // A successful join makes every server eligible again for later random picks.
            requestChatServerList.Clear();
        }
        else if (result == -1)
        {
            chatList.AppendSystem(string.Empty, Localization.Localize("CHAT21"));
        }
        else
        {
            AddRequestChatServerList(channel_idx);
            DisConnect();
        }

        return true;
    }

    /// <summary>
    /// The reader walks every token, so a property named nick, msg, msg_type or openid is picked up
    /// at any depth, and a later one overwrites an earlier one. nick and msg are URI-unescaped,
    /// while msg_type and openid are used as read. ANNO messages and unknown message types show
    /// nothing.
    /// </summary>
    public bool ProcessChatMessage(string message)
    {
        if (Debug.isDebugBuild && _showDebugLog)
        {
            Debug.Log("<<<<< ProcessChatMessage msg:" + message);
        }

        var jsonReader = new LitJson.JsonReader(message);

        var nick = string.Empty;
        var chat = string.Empty;
        var msg_type = string.Empty;
        string sender_openid = null;

        while (jsonReader.Read())
        {
            if (JsonUtil.IsPropertyName(jsonReader, "nick"))
                nick = CommonUtil.UnEscapeUriString(JsonUtil.GetValue(jsonReader));
            else if (JsonUtil.IsPropertyName(jsonReader, "msg"))
                chat = CommonUtil.UnEscapeUriString(JsonUtil.GetValue(jsonReader));
            else if (JsonUtil.IsPropertyName(jsonReader, "msg_type"))
                msg_type = JsonUtil.GetValue(jsonReader);
            else if (JsonUtil.IsPropertyName(jsonReader, "openid"))
                sender_openid = JsonUtil.GetValue(jsonReader);
        }

        string str;
        EquipData equipData;

        switch (msg_type)
        {
            case "CO":      // 일반 채팅
                // Plain chat is shown as "[#id:nick] text" through Append rather than
                // AppendSystem.
                str = string.Format("[#id:{0}] {1}", nick, chat);
                chatList.Append(sender_openid, str);
                break;
            case "GACHA":   // 가챠
            case "GACHATKT":   // 가챠티켓
            case "COM":     // 컴플리트
            case "SUMMONCHAR":     // 소환 캐릭터
            case "EVO":     // 진화
            case "CHARWD":     // 캐릭터 보상
            case "MISSIONCHARWD":     // 미션 캐릭터 보상
                str = string.Format(GetChatString(msg_type), nick, chat);
                chatList.AppendSystem(sender_openid, str);
                break;
            case "ANNO":    // 공지
                break;
            case "LEVELUP": // 스테이지 레벨업
                str = string.Format(GetChatString(msg_type), nick, chat);
                chatList.AppendSystem(sender_openid, str);
                break;
            case "EQU":     // 장비 지급
            case "EQUTKT":     // 장비 지급 티켓
            case "EQURWD":     // 장비 보상
            case "SUMMONITEM":     // 소환 장비
                // For these types, msg carries an equipment id. int.Parse throws on non-numeric
                // text, and an id with no equipment data shows nothing.
                equipData = EquipDataManager.GetEquipData(int.Parse(chat));
                if (equipData != null)
                {
                    str = string.Format(GetChatString(msg_type), nick, equipData.grade, equipData.name);
                    chatList.AppendSystem(sender_openid, str);
                }
                break;
        }

        return true;
    }

    /// <summary>
    /// Maps a message type to its localized template, which gets the nickname as {0} followed by
    /// the other values. Unmapped types get an empty template, which formats to an empty string.
    /// </summary>
    private string GetChatString(string msg_type)
    {
        switch (msg_type)
        {
            case "GACHA":
                return Localization.Localize("CHAT11");
            case "GACHATKT":
                return Localization.Localize("CHAT15");
            case "COM":
                return Localization.Localize("CHAT12");
            case "LEVELUP":
                return Localization.Localize("CHAT13");
            case "EQU":
                return Localization.Localize("CHAT14");
            case "EQUTKT":
                return Localization.Localize("CHAT16");
            case "EQURWD":
                return Localization.Localize("CHAT17");
            case "SUMMONCHAR":
                return Localization.Localize("CHAT26");
            case "SUMMONITEM":
                return Localization.Localize("CHAT27");
            case "EVO":
                return Localization.Localize("CHAT28");
            case "CHARWD":
                return Localization.Localize("CHAT29");
            case "MISSIONCHARWD":
                return Localization.Localize("CHAT30");
        }

        return string.Empty;
    }

    /// <summary>
    /// Reconnecting only happens while NotConnected with retries allowed. OnWarning and OnException
    /// also refresh the timestamp, so they postpone a pending reconnect.
    /// </summary>
    void Update()
    {
        if (m_state == State.NotConnected && m_retry_connect)
        {
            var dif = System.DateTime.Now - m_last_disconnected_time;

            // A pending channel reconnects to its own server after 2 seconds; otherwise a random
            // server is tried after 10 seconds.
            if (try_channel_ != -1 && dif.TotalSeconds > 2)
            {
                TryConnect(try_channel_);
            }
            else
            {
                if (dif.TotalSeconds > 10)
                {
                    TryConnect();
                }
            }
        }

        // Runs in every state, so network events keep being processed each frame even while
        // disconnected.
        Plugins.network.FrameMove();
    }

    /// <summary>
    /// On success the client becomes Connected and logs in at once. On failure the error is kept
    /// for GetLastError, and the timestamp starts the reconnect delay.
    /// </summary>
    void OnJoinServer(Nettention.Proud.ErrorType errorType)
    {
        Debug.Log("ChatClient OnJoinServer ");
        if (errorType == ErrorType.Ok)
        {
            Debug.Log("ChatClient OnJoinServer : ErrorType.Ok");
            m_state = State.Connected;
            SendLogin();
        }
        else
        {
            Debug.Log("ChatClient OnJoinServer : Disconnect");
            if (Debug.isDebugBuild && _showDebugLog)
            {
                Debug.Log(">>>>> Fail : " + errorType);
            }
            m_state = State.NotConnected;
            m_last_error = errorType;
            m_last_disconnected_time = System.DateTime.Now;

            Plugins.network.Disconnect();
        }
    }

    /// <summary>
    /// Besides resetting the state like OnError, a leave also posts a system notice to the chat
    /// list.
    /// </summary>
    void OnLeaveServer(Nettention.Proud.ErrorInfo info)
    {
        if (Debug.isDebugBuild && _showDebugLog)
        {
            Debug.Log(">>>>> OnLeaveServer!!");
        }
        m_state = State.NotConnected;
        m_last_disconnected_time = System.DateTime.Now;

        Plugins.network.Disconnect();
        chatList.AppendSystem(string.Empty, Localization.Localize("CHAT3"));
    }


    void OnError(Nettention.Proud.ErrorInfo info)
    {
        m_state = State.NotConnected;
        Plugins.network.Disconnect();

        m_last_error = info.errorType;
        m_last_disconnected_time = System.DateTime.Now;
    }

    void OnWarning(Nettention.Proud.ErrorInfo info)
    {
        if (Debug.isDebugBuild)
        {
            Debug.Log(info.ToString());
        }
        m_last_disconnected_time = System.DateTime.Now;
    }

    void OnNoRMI(RmiID rmiid)
    {
        if (Debug.isDebugBuild && _showDebugLog)
        {
            Debug.Log(">>>>> [E] No RMI" + rmiid);
        }
    }

    void OnException()
    {
        m_last_disconnected_time = System.DateTime.Now;
    }



    void OnP2PMemberJoin(HostID memberHostID, HostID groupHostID, int memberCount, ByteArray customField)
    {
    }

    void OnP2PMemberLeave(HostID memberHostID, HostID groupHostID, int memberCount)
    {
    }
    #region java

    /// <summary>
    /// Pausing drops the link without turning off retries. On resume, Update reconnects on the next
    /// frame if more than 10 seconds have passed since the pause.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        if(pause)
        {
            DisConnect();
        }
    }

    void OnApplicationQuit()
    {
        DisConnect();
    }
        #endregion

    /// <summary>
    /// ChatServer으로 접속 시도했지만 JoinChannel에 실패한 checkChannel을 추가합니다.
    /// </summary>
    private void AddRequestChatServerList(int channel)
    {
        if (requestChatServerList.Contains(channel))
            return;

        requestChatServerList.Add(channel);
    }

    /// <summary>
    /// ChatServer으로 접속을 시도할 때 필요한 checkChannel 을 재사용하기 위해서 Clear를 진행합니다.
    /// </summary>
    private HashSet<int> RefreshRequestServerList()
    {
        // Once the number of failed channels reaches the server count, the set is emptied before
        // it is handed to the random pick. With 3 servers, failures on channels 4, 9 and 12 clear
        // it.
        if (requestChatServerList.Count >= ServerInfo.GetChatServerCount())
            requestChatServerList.Clear();

        return requestChatServerList;
    }
}
