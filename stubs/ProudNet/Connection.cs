// Stand-in for ProudNet's TCP transport (ProudNet stand-in): one socket carrying length-prefixed frames.
using System;
using System.Buffers.Binary;
using System.IO;
using System.Net.Sockets;

namespace Nettention.Proud
{
    internal enum FrameKind : byte
    {
        Rmi = 1,        // body: a Message (RmiID, then the arguments)
        Hello = 2,      // client to server: the protocol version Guid (16 bytes)
        Welcome = 3,    // server to client: the HostID given to the client (int)
        Reject = 4      // server to client: the ErrorType (int), then the connection closes
    }

    // A frame is: its length (int, little-endian, counting what follows), its kind (byte), its body.
    internal sealed class Connection
    {
        private const int MaxFrame = 16 * 1024 * 1024;
        private readonly Socket socket;
        private NetworkStream stream;
        private readonly object writeLock = new object();

        public Connection(Socket socket)
        {
            this.socket = socket;
        }

        // Starts using the socket once it is connected; false if it was closed meanwhile.
        public bool Open()
        {
            try
            {
                socket.NoDelay = true;
                stream = new NetworkStream(socket, false);
                return true;
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is SocketException)
            {
                return false;
            }
        }

        public volatile bool ClosedLocally;

        // Writes one frame; false if the socket is gone.
        public bool Send(FrameKind kind, byte[] body)
        {
            var frame = new byte[5 + body.Length];
            BinaryPrimitives.WriteInt32LittleEndian(frame, 1 + body.Length);
            frame[4] = (byte)kind;
            Buffer.BlockCopy(body, 0, frame, 5, body.Length);
            try
            {
                lock (writeLock) stream.Write(frame, 0, frame.Length);
                return true;
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is SocketException)
            {
                return false;
            }
        }

        // Blocks for the next frame; false when the remote closed the connection or it broke.
        public bool Receive(out FrameKind kind, out byte[] body)
        {
            kind = 0;
            body = null;
            try
            {
                var head = new byte[5];
                if (!ReadExactly(head)) return false;
                int length = BinaryPrimitives.ReadInt32LittleEndian(head);
                if (length < 1 || length > MaxFrame) return false;
                kind = (FrameKind)head[4];
                body = new byte[length - 1];
                return ReadExactly(body);
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is SocketException)
            {
                return false;
            }
        }

        private bool ReadExactly(byte[] buffer)
        {
            int done = 0;
            while (done < buffer.Length)
            {
                int n = stream.Read(buffer, done, buffer.Length - done);
                if (n == 0) return false;
                done += n;
            }
            return true;
        }

        public void Close()
        {
            ClosedLocally = true;
            try { socket.Shutdown(SocketShutdown.Both); } catch (Exception) { }
            socket.Dispose();
        }
    }
}
