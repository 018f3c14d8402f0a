// Stand-in for the Lidgren networking library (not the library itself): its message buffers, with
// real bit packing. Bits fill each byte from the lowest up; a bool takes one bit, pad bits reach the
// next byte, wider values go little-endian from the current bit, a string is its UTF-8 byte count
// (7 bits a byte, low groups first, the top bit set while more follow) then the bytes.
using System;
using System.Text;

namespace Lidgren.Network
{
    /// <summary>
    /// This stub has only three message types. The library has more, such as ConnectionApproval,
    /// DiscoveryRequest and the debug and warning messages, and numbers them as bit flags.
    /// </summary>
    public enum NetIncomingMessageType { StatusChanged, Data, ConnectionLatencyUpdated }

    public class NetException : Exception { public NetException(string message) : base(message) { } }

    public class NetBuffer
    {
        protected byte[] data;

        /// <summary>The buffer; the message is its first LengthBytes bytes.</summary>
        public byte[] Data { get { return data; } }
        public int LengthBits { get; protected set; }
        public int LengthBytes { get { return (LengthBits + 7) >> 3; } }
    }

    public class NetOutgoingMessage : NetBuffer
    {
        /// <summary>
        /// The constructor is public here. In the library it is internal, and outgoing messages
        /// come from the peer's CreateMessage.
        /// </summary>
        public NetOutgoingMessage() { data = new byte[16]; }

        public void WriteBits(ulong value, int bits)
        {
            if (bits < 0 || bits > 64) throw new ArgumentOutOfRangeException("bits");
            if (LengthBits + bits > data.Length * 8) Array.Resize(ref data, Math.Max(data.Length * 2, (LengthBits + bits + 7) >> 3));
            for (int done = 0; done < bits; )
            {
                int at = LengthBits & 7, take = Math.Min(8 - at, bits - done);
                data[LengthBits >> 3] |= (byte)(((int)(value >> done) & ((1 << take) - 1)) << at);
                done += take;
                LengthBits += take;
            }
        }

        public void Write(bool value) { WriteBits(value ? 1UL : 0UL, 1); }
        public void Write(byte value) { WriteBits(value, 8); }
        public void Write(ushort value) { WriteBits(value, 16); }
        public void Write(int value) { WriteBits((uint)value, 32); }
        public void Write(uint value) { WriteBits(value, 32); }
        public void Write(long value) { WriteBits((ulong)value, 64); }
        public void Write(ulong value) { WriteBits(value, 64); }
        public void Write(float value) { WriteBits((uint)BitConverter.SingleToInt32Bits(value), 32); }
        public void Write(double value) { WriteBits((ulong)BitConverter.DoubleToInt64Bits(value), 64); }
        public void Write(byte[] source) { Write(source, 0, source.Length); }
        public void Write(byte[] source, int offset, int count) { for (int i = 0; i < count; i++) Write(source[offset + i]); }

        public void Write(string value)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(value ?? "");
            WriteVariableUInt32((uint)bytes.Length);
            Write(bytes);
        }

        /// <summary>Appends the other buffer's bits exactly.</summary>
        public void Write(NetBuffer buffer)
        {
            int whole = buffer.LengthBits >> 3, rest = buffer.LengthBits & 7;
            Write(buffer.Data, 0, whole);
            if (rest > 0) WriteBits(buffer.Data[whole], rest);
        }

        public void WriteVariableUInt32(uint value)
        {
            do
            {
                byte b = (byte)(value & 0x7f);
                value >>= 7;
                Write(value != 0 ? (byte)(b | 0x80) : b);
            } while (value != 0);
        }

        public void WritePadBits() { WriteBits(0, (8 - (LengthBits & 7)) & 7); }
    }

    public class NetIncomingMessage : NetBuffer
    {
        public NetIncomingMessageType MessageType;
        public NetConnection SenderConnection;

        /// <summary>The read position, in bits.</summary>
        public int Position { get; set; }

        /// <summary>
        /// This stub lets any code build an incoming message from bytes. In the library, incoming
        /// messages are created only inside the library.
        /// </summary>
        public NetIncomingMessage(byte[] data) { this.data = data ?? new byte[0]; LengthBits = this.data.Length * 8; }

        public ulong ReadBits(int bits)
        {
            if (bits < 0 || bits > 64) throw new ArgumentOutOfRangeException("bits");
            if (Position + bits > LengthBits) throw new NetException("Reading past the end of the message");
            ulong value = 0;
            for (int done = 0; done < bits; )
            {
                int at = Position & 7, take = Math.Min(8 - at, bits - done);
                value |= (ulong)((data[Position >> 3] >> at) & ((1 << take) - 1)) << done;
                done += take;
                Position += take;
            }
            return value;
        }

        public bool ReadBoolean() { return ReadBits(1) != 0; }
        public byte ReadByte() { return (byte)ReadBits(8); }
        public ushort ReadUInt16() { return (ushort)ReadBits(16); }
        public int ReadInt32() { return (int)ReadBits(32); }
        public uint ReadUInt32() { return (uint)ReadBits(32); }
        public float ReadFloat() { return BitConverter.Int32BitsToSingle((int)ReadBits(32)); }
        public float ReadSingle() { return ReadFloat(); }
        public double ReadDouble() { return BitConverter.Int64BitsToDouble((long)ReadBits(64)); }

        public byte[] ReadBytes(int count)
        {
            var bytes = new byte[count];
            for (int i = 0; i < count; i++) bytes[i] = ReadByte();
            return bytes;
        }

        public uint ReadVariableUInt32()
        {
            uint value = 0;
            for (int shift = 0; ; shift += 7)
            {
                if (shift > 28) throw new NetException("Bad variable-length number");
                byte b = ReadByte();
                value |= (uint)(b & 0x7f) << shift;
                if ((b & 0x80) == 0) return value;
            }
        }

        public string ReadString()
        {
            int count = (int)ReadVariableUInt32();
            if (Position + count * 8L > LengthBits) throw new NetException("Reading past the end of the message");
            return Encoding.UTF8.GetString(ReadBytes(count));
        }

        /// <summary>Appends the value's bits (as NetOutgoingMessage writes them) to the message.</summary>
        public void Write(ushort value) { Append(o => o.Write(value)); }
        public void Write(byte value) { Append(o => o.Write(value)); }
        public void Write(float value) { Append(o => o.Write(value)); }
        public void Write(string value) { Append(o => o.Write(value)); }

        void Append(Action<NetOutgoingMessage> write)
        {
            var o = new NetOutgoingMessage();
            o.Write(this);
            write(o);
            data = o.Data;
            LengthBits = o.LengthBits;
        }

        public void ReadPadBits() { Position = Math.Min(LengthBits, (Position + 7) & ~7); }
    }
}
