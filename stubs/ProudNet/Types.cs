// Stand-in for ProudNet's Nettention.Proud value types (ProudNet stand-in): host and RMI ids, errors, connection parameters, RMI context and summaries.
using System;

namespace Nettention.Proud
{
    public enum HostID
    {
        HostID_None = 0,
        HostID_Server = 1    // clients get 2, 3, ... in the order they join
    }

    public enum RmiID : ushort
    {
        None = 0,
        RmiID_None = 0
    }

    public enum ErrorType
    {
        Ok = 0,
        Unexpected,
        TCPConnectFailure,
        ProtocolVersionMismatch,
        InvalidPacketFormat,
        DisconnectFromRemote
    }

    public class ErrorInfo
    {
        public ErrorType errorType;
        public HostID remote;
        public string comment = string.Empty;

        internal ErrorInfo(ErrorType type, HostID remote, string comment)
        {
            errorType = type;
            this.remote = remote;
            this.comment = comment ?? string.Empty;
        }

        public override string ToString()
        {
            return comment.Length == 0 ? errorType.ToString() : errorType + ": " + comment;
        }
    }

    // A block of bytes handed to the connection callbacks (empty here: the server sends no reply data).
    public class ByteArray
    {
        public byte[] data;

        internal ByteArray() { data = Array.Empty<byte>(); }
    }

    public class NetConnectionParam
    {
        public string serverIP = "127.0.0.1";
        public ushort serverPort;
        public Guid protocolVersion;
    }

    // How an RMI is sent, and, on the receiving side, where it came from.
    public class RmiContext
    {
        public static readonly RmiContext ReliableSend = new RmiContext();
        public static readonly RmiContext SecureReliableSend = new RmiContext();

        public HostID sentFrom = HostID.HostID_None;
        public bool relayed;
        public object hostTag;
    }

    public class ReceivedMessage
    {
        internal ReceivedMessage(HostID remote, Message message)
        {
            RemoteHostID = remote;
            ReadOnlyMessage = message;
        }

        public HostID RemoteHostID { get; }
        public bool IsRelayed => false;    // no P2P relay here: every message comes straight from its sender
        public Message ReadOnlyMessage { get; }
    }

    public class BeforeRmiSummary
    {
        public RmiID rmiID;
        public string rmiName;
        public HostID hostID;
        public object hostTag;
    }

    public class AfterRmiSummary
    {
        public RmiID rmiID;
        public string rmiName;
        public HostID hostID;
        public object hostTag;
        public uint elapsedTime;
    }

    // Filled by NetClient.FrameMove when given: how much that call handled.
    public class FrameMoveResult
    {
        public int processedMessageCount;
        public int processedEventCount;
    }
}
