// Stand-in for ProudNet's Nettention.Proud.NetServer (ProudNet stand-in): a TCP server on 127.0.0.1 for NetClients; RMIs and events run on its own worker thread.
using System;
using System.Buffers.Binary;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Nettention.Proud
{
    public class NetServer : RmiHost
    {
        public delegate void ClientJoinDelegate(HostID clientHostID);
        public delegate void ClientLeaveDelegate(HostID clientHostID, ErrorInfo info);

        public ClientJoinDelegate ClientJoinHandler;
        public ClientLeaveDelegate ClientLeaveHandler;

        private readonly object sync = new object();
        private readonly Dictionary<HostID, Connection> clients = new Dictionary<HostID, Connection>();
        private BlockingCollection<Action> work;
        private TcpListener listener;
        private Thread worker;
        private Guid protocolVersion;
        private int lastHostID = (int)HostID.HostID_Server;

        // The port listened on (the one chosen when Start was given 0); 0 when stopped.
        public int Port { get; private set; }

        // Listens on 127.0.0.1:port (0: any free port). A client whose protocol version differs is refused,
        // unless protocolVersion is left empty (Guid.Empty), which takes every client.
        public void Start(int port, Guid protocolVersion = default(Guid))
        {
            lock (sync)
            {
                if (listener != null) throw new InvalidOperationException("the server is already started");
                this.protocolVersion = protocolVersion;
                work = new BlockingCollection<Action>();
                listener = new TcpListener(IPAddress.Loopback, port);
                listener.Start();
                Port = ((IPEndPoint)listener.LocalEndpoint).Port;
                var queue = work;
                // All join, RMI and leave callbacks of every client run one after another on this
                // single thread, whereas ProudNet's server runs user callbacks on a pool of user
                // worker threads, where callbacks for different clients can run at the same time.
                worker = new Thread(() => Work(queue)) { IsBackground = true, Name = "ProudNet NetServer worker" };
                worker.Start();
                var l = listener;
                new Thread(() => Accept(l)) { IsBackground = true, Name = "ProudNet NetServer accept" }.Start();
            }
        }

        // Closes the listener and every connection (no ClientLeaveHandler follows); waits for the callback in progress to end (unless called from one).
        public void Stop()
        {
            Thread w;
            lock (sync)
            {
                if (listener == null) return;
                listener.Stop();
                listener = null;
                foreach (Connection c in clients.Values) c.Close();
                clients.Clear();
                work.CompleteAdding();
                w = worker;
                worker = null;
                Port = 0;
            }
            if (w != Thread.CurrentThread) w.Join();
        }

        internal override bool Send(HostID[] remotes, Message msg)
        {
            byte[] body = msg.ToArray();
            bool all = true;
            foreach (HostID remote in remotes)
            {
                Connection conn;
                lock (sync) clients.TryGetValue(remote, out conn);
                all &= conn != null && conn.Send(FrameKind.Rmi, body);
            }
            return all;
        }

        private void Post(BlockingCollection<Action> queue, Action action)
        {
            try { queue.Add(action); }
            catch (InvalidOperationException) { }   // stopped
        }

        private void Work(BlockingCollection<Action> queue)
        {
            foreach (Action action in queue.GetConsumingEnumerable())
            {
                try { action(); }
                catch (Exception e) { Console.Error.WriteLine("[ProudNet] NetServer callback failed: " + e); }
            }
        }

        private void Accept(TcpListener l)
        {
            while (true)
            {
                Socket socket;
                try { socket = l.AcceptSocket(); }
                catch (Exception e) when (e is SocketException || e is ObjectDisposedException || e is InvalidOperationException) { return; }
                var conn = new Connection(socket);
                new Thread(() => Serve(conn)) { IsBackground = true, Name = "ProudNet NetServer client" }.Start();
            }
        }

        // The receiving thread of one client: the hello, then its RMIs, then its leaving.
        private void Serve(Connection conn)
        {
            if (!conn.Open() || !conn.Receive(out FrameKind kind, out byte[] body) || kind != FrameKind.Hello || body.Length != 16)
            {
                conn.Close();
                return;
            }
            if (protocolVersion != Guid.Empty && new Guid(body) != protocolVersion)
            {
                var reason = new byte[4];
                BinaryPrimitives.WriteInt32LittleEndian(reason, (int)ErrorType.ProtocolVersionMismatch);
                conn.Send(FrameKind.Reject, reason);
                conn.Close();
                return;
            }

            BlockingCollection<Action> queue;
            HostID id;
            lock (sync)
            {
                if (listener == null) { conn.Close(); return; }
                queue = work;
                id = (HostID)Interlocked.Increment(ref lastHostID);
                clients.Add(id, conn);
            }
            Post(queue, () => RunUserCode(id, () => ClientJoinHandler?.Invoke(id)));
            var welcome = new byte[4];
            BinaryPrimitives.WriteInt32LittleEndian(welcome, (int)id);
            conn.Send(FrameKind.Welcome, welcome);

            while (conn.Receive(out kind, out body))
            {
                if (kind != FrameKind.Rmi) continue;
                byte[] rmi = body;
                Post(queue, () => RunUserCode(id, () => Dispatch(id, rmi)));
            }

            lock (sync) clients.Remove(id);
            var info = new ErrorInfo(ErrorType.DisconnectFromRemote, id, "the client closed the connection");
            conn.Close();
            Post(queue, () => RunUserCode(id, () => ClientLeaveHandler?.Invoke(id, info)));
        }
    }
}
