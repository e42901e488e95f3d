/*
 * Chat client built on NetClient: the constructor wires connection callbacks and attaches a
 * generated proxy for outgoing calls and a stub for incoming ones. Connect stores the ChatClient
 * listener and opens the connection with the protocol GUID, and FrameMove drives the client's
 * event processing. Connection events reach the listener through SendMessage by method name, while
 * login, channel-join and chat replies call the listener's methods directly. Every handler
 * dereferences networkListener, so Connect must run before any event arrives.
 */
using UnityEngine;
using Nettention.Proud;
using System;

/// <summary>
/// 멀티 플랫폼을 지원하지 않아 미호환되는 라이브러리의 경우
/// 별도의 클래스로 유니셜 플러그인에 Android와 iOS가 동일한 Methon를 사용할 수 있도록 한다.
/// </summary>
public class PluginsNetwork
{
    private PVPServerC2S.Proxy proxy = new PVPServerC2S.Proxy();
    private PVPServerS2C.Stub stub = new PVPServerS2C.Stub();
    /// <summary>
    /// PVP 버전으로, protocol 파일의 카이브 파일 내에 있는 GUID와 동일해야 한다.
    /// </summary>
    private Guid protocolVersion = new Guid(0x5f090c82, 0x22ca, 0x4bf0, 0xa2, 0x2d, 0xb7, 0xe1, 0xbb, 0x08, 0xac, 0xdb);

    private NetClient client = new NetClient();

    public ChatClient networkListener;

    public PluginsNetwork()
    {
        client = new NetClient();
        client.UseNetworkerThread = true;

        client.JoinServerCompleteHandler = OnJoinServer;
        client.LeaveServerHandler = OnLeaveServer;
        client.ErrorHandler = OnError;
        client.ExceptionHandler = OnException;
        client.NoRmiProcessedHandler = OnNoRMI;

        client.P2PMemberJoinHandler = OnP2PMemberJoin;
        client.P2PMemberLeaveHandler = OnP2PMemberLeave;
        client.WarningHandler = OnWarning;

        // The proxy sends calls to the server and the stub receives calls from it; the stub
        // delegates set below decide where incoming calls go.
        client.AttachProxy(proxy);
        client.AttachStub(stub);

        // stub
        stub.LoginResult = ProcessLoginResult;
        stub.JoinChannelResult = ProcessJoinChannel;
        stub.Chat = ProcessChatMessage;
    }

    /// <summary>
    /// 서버 연결 시도
    /// </summary>
    public virtual void Connect(ChatClient listener, string ip, ushort port)
    {
        this.networkListener = listener;
        NetConnectionParam param = new NetConnectionParam();
        param.serverIP = ip;
        param.serverPort = port;
        // The server compares this GUID with its own protocol version when accepting the
        // connection.
        param.protocolVersion = protocolVersion;
        client.Connect(param);
    }

    /// <summary>
    /// 서버 접속 종료
    /// </summary>
    public virtual void Disconnect()
    {
        client.Disconnect();
    }

    public virtual void FrameMove()
    {
        client.FrameMove(null);
    }

    public virtual void Login(string hash, int guildid, string uid, string nick, string timestamp)
    {
        // Login goes as a secure reliable send, while channel joins and chat use plain reliable
        // sends.
        proxy.KBLogin(HostID.HostID_Server,
            RmiContext.SecureReliableSend,
            hash,
            guildid,
            uid,
            nick,
            timestamp);
    }

    public virtual void JoinChannel(int channelIndex)
    {
        proxy.JoinChannel(HostID.HostID_Server, RmiContext.ReliableSend, channelIndex);
    }

    public virtual void SendChat(string msg) 
    {
        // With no type given the chat type is "CO"; the message is URI-escaped before sending, so
        // it arrives escaped.
        proxy.SendChat(HostID.HostID_Server, RmiContext.ReliableSend, "CO", CommonUtil.EscapeUriString(msg));
    }

    public virtual void SendChat(string chatType, string msg)
    {
        // ToString on a string returns the same string, so chatType is sent unchanged.
        proxy.SendChat(HostID.HostID_Server, RmiContext.ReliableSend, chatType.ToString(), CommonUtil.EscapeUriString(msg));
    }

    private void OnJoinServer(ErrorInfo info, ByteArray replyFromServer)
    {
        // Only the error type reaches the listener; replyFromServer is not passed on.
        networkListener.SendMessage("OnJoinServer", info.errorType);
    }
    private void OnLeaveServer(ErrorInfo info)
    {
        networkListener.SendMessage("OnLeaveServer", info);
    }
    private void OnError(ErrorInfo info)
    {
        networkListener.SendMessage("OnError", info);
    }
    private void OnWarning(ErrorInfo info)
    {
    }
    private void OnNoRMI(RmiID rmiid)
    {
    }
    private void OnException(HostID hostId, Exception e)
    {
        // The host ID and exception are not passed on; the listener only gets the OnException
        // call.
        networkListener.SendMessage("OnException");
    }
    void OnP2PMemberJoin(HostID memberHostID, HostID groupHostID, int memberCount, ByteArray customField)
    {
    }
    void OnP2PMemberLeave(HostID memberHostID, HostID groupHostID, int memberCount)
    {
    }

    bool ProcessLoginResult(HostID remote, RmiContext context, int result, int recommand_channel_idx, string message)
    {
        // Passes the result code, the recommended channel index and the message on to the chat
        // listener.
        networkListener.ProcessLoginResult(result, recommand_channel_idx, message);
        // Returning true reports the incoming call as handled, as do the other two stub handlers.
        return true;
    }

    bool ProcessJoinChannel(HostID remote, RmiContext context, int result, int channelIndex)
    {
        networkListener.ProcessJoinChannel(result, channelIndex);
        return true;
    }

    bool ProcessChatMessage(HostID remote, RmiContext context, string message)
    {
        networkListener.ProcessChatMessage(message);
        return true;
    }
}
