// Stand-in for DarkRift's DarkRiftWriter/DarkRiftReader and IDarkRiftSerializable: a little-endian binary format read back in the order written.
using System;
using System.IO;
using System.Text;

namespace DarkRift
{
    /// <summary>
    /// Writes values little-endian: bool 1 byte, ushort 2, int 4, float 4 (IEEE). A string is an int32 byte count
    /// followed by its bytes in the writer's Encoding (Encoding.Unicode, UTF-16LE, unless Create(Encoding) gave another).
    /// Arrays are an int32 element count followed by the elements.
    /// </summary>
    public sealed class DarkRiftWriter : IDisposable
    {
        private readonly MemoryStream stream = new MemoryStream();
        private readonly BinaryWriter writer;

        private DarkRiftWriter(Encoding encoding)
        {
            Encoding = encoding;
            writer = new BinaryWriter(stream);
        }

        public Encoding Encoding { get; }

        public int Length => (int)stream.Length;

        public static DarkRiftWriter Create() => new DarkRiftWriter(Encoding.Unicode);

        public static DarkRiftWriter Create(Encoding encoding) => new DarkRiftWriter(encoding);

        public void Write(bool value) => writer.Write(value);

        public void Write(ushort value) => writer.Write(value);

        public void Write(int value) => writer.Write(value);

        public void Write(float value) => writer.Write(value);

        public void Write(string value) => Write(Encoding.GetBytes(value));

        public void Write(byte[] value)
        {
            writer.Write(value.Length);
            writer.Write(value);
        }

        public void Write(string[] value)
        {
            writer.Write(value.Length);
            foreach (string s in value)
                Write(s);
        }

        public void Write<T>(T serializable) where T : IDarkRiftSerializable => serializable.Serialize(new SerializeEvent(this));

        internal byte[] ToArray() => stream.ToArray();

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// Reads a message's payload from its start in the order it was written; strings are decoded as Encoding.Unicode.
    /// Reading past the end throws EndOfStreamException.
    /// </summary>
    public sealed class DarkRiftReader : IDisposable
    {
        private readonly BinaryReader reader;

        internal DarkRiftReader(byte[] data)
        {
            reader = new BinaryReader(new MemoryStream(data, false));
            Length = data.Length;
        }

        public int Length { get; }

        public int Position => (int)reader.BaseStream.Position;

        public bool ReadBoolean() => reader.ReadBoolean();

        public ushort ReadUInt16() => reader.ReadUInt16();

        public int ReadInt32() => reader.ReadInt32();

        public float ReadSingle() => reader.ReadSingle();

        public string ReadString() => Encoding.Unicode.GetString(ReadBytes());

        public byte[] ReadBytes()
        {
            int count = reader.ReadInt32();
            byte[] bytes = reader.ReadBytes(count);
            if (bytes.Length != count)
                throw new EndOfStreamException();
            return bytes;
        }

        public string[] ReadStrings()
        {
            var strings = new string[reader.ReadInt32()];
            for (int i = 0; i < strings.Length; i++)
                strings[i] = ReadString();
            return strings;
        }

        public T ReadSerializable<T>() where T : IDarkRiftSerializable, new()
        {
            var t = new T();
            t.Deserialize(new DeserializeEvent(this));
            return t;
        }

        public void Dispose()
        {
        }
    }

    public interface IDarkRiftSerializable
    {
        void Deserialize(DeserializeEvent e);

        void Serialize(SerializeEvent e);
    }

    public sealed class SerializeEvent
    {
        public SerializeEvent(DarkRiftWriter writer) => Writer = writer;

        public DarkRiftWriter Writer { get; }
    }

    public sealed class DeserializeEvent
    {
        public DeserializeEvent(DarkRiftReader reader) => Reader = reader;

        public DarkRiftReader Reader { get; }
    }
}
