// Stand-in for ProudNet's Nettention.Proud.Message and Marshaler (ProudNet stand-in): a byte buffer written at its end and read at a cursor.
using System;
using System.Buffers.Binary;
using System.Text;

namespace Nettention.Proud
{
    // Values are little-endian; a string is its UTF-8 byte count (int) and bytes (null is sent as "").
    public class Message
    {
        private byte[] buffer;
        private int length;
        private int readOffset;

        public Message() { buffer = new byte[64]; }

        internal Message(byte[] data, int offset, int count)
        {
            buffer = new byte[Math.Max(count, 1)];
            Buffer.BlockCopy(data, offset, buffer, 0, count);
            length = count;
        }

        internal int Length => length;
        internal bool ReadFailed { get; private set; }   // a Read asked for more bytes than were left
        internal byte[] ToArray() { var a = new byte[length]; Buffer.BlockCopy(buffer, 0, a, 0, length); return a; }

        public int ReadOffset
        {
            get { return readOffset; }
            set
            {
                if (value < 0 || value > length) throw new ArgumentOutOfRangeException(nameof(value));
                readOffset = value;
            }
        }

        private void Append(ReadOnlySpan<byte> bytes)
        {
            if (length + bytes.Length > buffer.Length)
                Array.Resize(ref buffer, Math.Max(buffer.Length * 2, length + bytes.Length));
            bytes.CopyTo(buffer.AsSpan(length));
            length += bytes.Length;
        }

        private bool Take(int count, out ReadOnlySpan<byte> bytes)
        {
            if (count < 0 || length - readOffset < count)
            {
                bytes = default;
                ReadFailed = true;
                return false;
            }
            bytes = new ReadOnlySpan<byte>(buffer, readOffset, count);
            readOffset += count;
            return true;
        }

        public void Write(byte value) { Append(stackalloc byte[] { value }); }
        public void Write(short value) { Span<byte> b = stackalloc byte[2]; BinaryPrimitives.WriteInt16LittleEndian(b, value); Append(b); }
        public void Write(int value) { Span<byte> b = stackalloc byte[4]; BinaryPrimitives.WriteInt32LittleEndian(b, value); Append(b); }
        public void Write(RmiID value) { Span<byte> b = stackalloc byte[2]; BinaryPrimitives.WriteUInt16LittleEndian(b, (ushort)value); Append(b); }

        public void Write(string value)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(value ?? string.Empty);
            Write(bytes.Length);
            Append(bytes);
        }

        public bool Read(out byte value)
        {
            bool ok = Take(1, out var b);
            value = ok ? b[0] : (byte)0;
            return ok;
        }

        public bool Read(out short value)
        {
            bool ok = Take(2, out var b);
            value = ok ? BinaryPrimitives.ReadInt16LittleEndian(b) : (short)0;
            return ok;
        }

        public bool Read(out int value)
        {
            bool ok = Take(4, out var b);
            value = ok ? BinaryPrimitives.ReadInt32LittleEndian(b) : 0;
            return ok;
        }

        public bool Read(out RmiID value)
        {
            bool ok = Take(2, out var b);
            value = ok ? (RmiID)BinaryPrimitives.ReadUInt16LittleEndian(b) : RmiID.None;
            return ok;
        }

        public bool Read(out string value)
        {
            value = null;
            int start = readOffset;
            if (!Read(out int count)) return false;
            if (!Take(count, out var b)) { readOffset = start; return false; }
            value = Encoding.UTF8.GetString(b);
            return true;
        }
    }

    // Reads and writes RMI arguments; the generated code and the game's own marshalers (classes derived from this) call it.
    public class Marshaler
    {
        public static bool Read(Message msg, out byte value) { return msg.Read(out value); }
        public static bool Read(Message msg, out short value) { return msg.Read(out value); }
        public static bool Read(Message msg, out int value) { return msg.Read(out value); }
        public static bool Read(Message msg, out string value) { return msg.Read(out value); }

        public static void Write(Message msg, byte value) { msg.Write(value); }
        public static void Write(Message msg, short value) { msg.Write(value); }
        public static void Write(Message msg, int value) { msg.Write(value); }
        public static void Write(Message msg, string value) { msg.Write(value); }
    }
}
