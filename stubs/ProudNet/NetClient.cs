// Stand-in for ProudNet's Nettention.Proud.NetClient (ProudNet stand-in): a TCP client to a NetServer; received RMIs and events wait for FrameMove.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading;

namespace Nettention.Proud
{
    public class NetClient : RmiHost
    {
        public delegate void JoinServerCompleteDelegate(ErrorInfo info, ByteArray replyFromServer);
        public delegate void LeaveServerDelegate(ErrorInfo info);
        public delegate void P2PMemberJoinDelegate(HostID memberHostID, HostID groupHostID, int memberCount, ByteArray customField);
        public delegate void P2PMemberLeaveDelegate(HostID memberHostID, HostID groupHostID, int memberCount);

        public JoinServerCompleteDelegate JoinServerCompleteHandler;
        public LeaveServerDelegate LeaveServerHandler;
        // There are no P2P groups here, so these two are never raised.
        public P2PMemberJoinDelegate P2PMemberJoinHandler;
        public P2PMemberLeaveDelegate P2PMemberLeaveHandler;

        // Kept as set: this stand-in always receives on a thread of its own and runs every callback in FrameMove.
        public bool UseNetworkerThread = true;

        private readonly object sync = new object();
        private readonly Queue<(Connection conn, bool isMessage, Action run)> pending = new Queue<(Connection, bool, Action)>();
        private Connection connection;      // the current connection, connecting or joined; null when disconnected
        private bool joined;

        // Starts connecting to param.serverIP:serverPort; JoinServerCompleteHandler tells the result in a later FrameMove.
        // False if a connection is already open or being opened.
        public bool Connect(NetConnectionParam param)
        {
            lock (sync)
            {
                if (connection != null) return false;
                joined = false;
                var socket = new Socket(SocketType.Stream, ProtocolType.Tcp);
                var conn = new Connection(socket);
                connection = conn;
                var thread = new Thread(() => Run(conn, socket, param)) { IsBackground = true, Name = "ProudNet NetClient" };
                thread.Start();
                return true;
            }
        }

        // Closes the connection at once; what was received and not yet handed out by FrameMove is dropped.
        public void Disconnect()
        {
            Connection conn;
            lock (sync)
            {
                conn = connection;
                connection = null;
                joined = false;
                pending.Clear();
            }
            conn?.Close();
        }

        // Runs, on the caller's thread, the callbacks and stub functions for everything received since the last call.
        public void FrameMove(FrameMoveResult outResult = null)
        {
            while (true)
            {
                (Connection conn, bool isMessage, Action run) item;
                lock (sync)
                {
                    if (pending.Count == 0) break;
                    item = pending.Dequeue();
                }
                RunUserCode(HostID.HostID_Server, item.run);
                if (outResult != null)
                {
                    if (item.isMessage) outResult.processedMessageCount++;
                    else outResult.processedEventCount++;
                }
            }
        }

        internal override bool Send(HostID[] remotes, Message msg)
        {
            Connection conn;
            lock (sync) conn = joined ? connection : null;
            if (conn == null) return false;
            bool all = true;
            byte[] body = msg.ToArray();
            foreach (HostID remote in remotes)
            {
                if (remote == HostID.HostID_Server) all &= conn.Send(FrameKind.Rmi, body);
                else all = false;    // other clients are reached only through the server here
            }
            return all;
        }

        // Queues a callback, unless conn has been closed by Disconnect.
        private void Post(Connection conn, bool isMessage, Action run)
        {
            lock (sync)
            {
                if (conn.ClosedLocally) return;
                pending.Enqueue((conn, isMessage, run));
            }
        }

        // The receiving thread of one connection.
        private void Run(Connection conn, Socket socket, NetConnectionParam param)
        {
            try
            {
                socket.Connect(param.serverIP, param.serverPort);
            }
            catch (Exception e) when (e is SocketException || e is ObjectDisposedException || e is ArgumentException)
            {
                Fail(conn, new ErrorInfo(ErrorType.TCPConnectFailure, HostID.HostID_Server, e.Message));
                return;
            }
            if (!conn.Open()) return;
            conn.Send(FrameKind.Hello, param.protocolVersion.ToByteArray());

            while (conn.Receive(out FrameKind kind, out byte[] body))
            {
                switch (kind)
                {
                    case FrameKind.Welcome:
                        lock (sync)
                        {
                            if (conn != connection) return;
                            joined = true;
                        }
                        Post(conn, false, () => JoinServerCompleteHandler?.Invoke(new ErrorInfo(ErrorType.Ok, HostID.HostID_Server, null), new ByteArray()));
                        break;
                    case FrameKind.Reject:
                        var reason = (ErrorType)BinaryPrimitives.ReadInt32LittleEndian(body);
                        Fail(conn, new ErrorInfo(reason, HostID.HostID_Server, "the server refused the connection"));
                        return;
                    case FrameKind.Rmi:
                        Post(conn, true, () => Dispatch(HostID.HostID_Server, body));
                        break;
                }
            }

            bool wasJoined;
            lock (sync)
            {
                if (conn != connection) return;
                wasJoined = joined;
            }
            if (wasJoined)
                Post(conn, false, () => { Release(conn); LeaveServerHandler?.Invoke(new ErrorInfo(ErrorType.DisconnectFromRemote, HostID.HostID_Server, "the server closed the connection")); });
            else
                Fail(conn, new ErrorInfo(ErrorType.DisconnectFromRemote, HostID.HostID_Server, "the server closed the connection before the join completed"));
        }

        // The join failed: the connection is released and JoinServerCompleteHandler gets the reason.
        private void Fail(Connection conn, ErrorInfo info)
        {
            Post(conn, false, () => { Release(conn); JoinServerCompleteHandler?.Invoke(info, new ByteArray()); });
        }

        // Forgets conn when it is still the current connection, so that Connect may be called again.
        private void Release(Connection conn)
        {
            lock (sync)
            {
                if (connection != conn) return;
                connection = null;
                joined = false;
            }
            conn.Close();
        }
    }
}
