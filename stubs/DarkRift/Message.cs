// Stand-in for DarkRift's Message, SendMode, ConnectionState and IPVersion, plus the frame format on the socket.
using System;
using System.Buffers.Binary;
using System.IO;

namespace DarkRift
{
    public enum SendMode
    {
        Reliable,
        Unreliable
    }

    public enum ConnectionState
    {
        Disconnected,
        Connecting,
        Connected,
        Disconnecting
    }

    public enum IPVersion
    {
        IPv4,
        IPv6
    }

    /// <summary>
    /// A tag and the payload copied from a writer. Every GetReader() call gives a new reader at the payload's start.
    /// Dispose keeps the payload readable (several handlers read the same message).
    /// </summary>
    public sealed class Message : IDisposable
    {
        private readonly byte[] data;

        internal Message(ushort tag, byte[] data)
        {
            Tag = tag;
            this.data = data;
        }

        public ushort Tag { get; }

        internal byte[] Data => data;

        public static Message Create(ushort tag, DarkRiftWriter writer) => new Message(tag, writer.ToArray());

        public DarkRiftReader GetReader() => new DarkRiftReader(data);

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// Socket format, little-endian. On accept the server first sends the client's ID (ushort, 2 bytes).
    /// Then each message, either way, is one frame: ushort tag, int32 payload length, payload bytes.
    /// </summary>
    internal static class Wire
    {
        internal static void Write(Stream stream, Message message)
        {
            var frame = new byte[6 + message.Data.Length];
            BinaryPrimitives.WriteUInt16LittleEndian(frame, message.Tag);
            BinaryPrimitives.WriteInt32LittleEndian(frame.AsSpan(2), message.Data.Length);
            message.Data.CopyTo(frame, 6);
            stream.Write(frame);
        }

        /// <summary>Reads one frame; throws EndOfStreamException/IOException when the connection ends.</summary>
        internal static Message Read(Stream stream)
        {
            var head = new byte[6];
            stream.ReadExactly(head);
            var data = new byte[BinaryPrimitives.ReadInt32LittleEndian(head.AsSpan(2))];
            stream.ReadExactly(data);
            return new Message(BinaryPrimitives.ReadUInt16LittleEndian(head), data);
        }
    }
}
