// Stand-in for Apache Ignite.NET, which no registry here serves: the raw reader and writer, and the one
// stream that carries values between the plug-in and its server half.
using System;
using System.Collections.Generic;
using Apache.Ignite.Core.Binary;

namespace Apache.Ignite.Core.Binary
{
    /// <summary>
    /// Raw binary writer.
    /// </summary>
    public interface IBinaryRawWriter
    {
        /// <summary>Writes a boolean.</summary>
        void WriteBoolean(bool val);

        /// <summary>Writes a byte.</summary>
        void WriteByte(byte val);

        /// <summary>Writes an int.</summary>
        void WriteInt(int val);

        /// <summary>Writes a long.</summary>
        void WriteLong(long val);

        /// <summary>Writes a string.</summary>
        void WriteString(string val);

        /// <summary>Writes a GUID.</summary>
        void WriteGuid(Guid? val);

        /// <summary>Writes an object.</summary>
        void WriteObject<T>(T val);
    }

    /// <summary>
    /// Raw binary reader.
    /// </summary>
    public interface IBinaryRawReader
    {
        /// <summary>Reads a boolean.</summary>
        bool ReadBoolean();

        /// <summary>Reads a byte.</summary>
        byte ReadByte();

        /// <summary>Reads a short.</summary>
        short ReadShort();

        /// <summary>Reads an int.</summary>
        int ReadInt();

        /// <summary>Reads a long.</summary>
        long ReadLong();

        /// <summary>Reads a double.</summary>
        double ReadDouble();

        /// <summary>Reads a string.</summary>
        string ReadString();

        /// <summary>Reads a GUID.</summary>
        Guid? ReadGuid();

        /// <summary>Reads a timestamp.</summary>
        DateTime? ReadTimestamp();

        /// <summary>Reads an object.</summary>
        T ReadObject<T>();
    }
}

namespace Apache.Ignite.Core.Impl.Binary
{
    /// <summary>
    /// The wire: each value written is kept as it is, in order, and read back in turn, cast to the type
    /// asked for, so a field read out of order or as another type fails loudly. No byte encoding.
    /// </summary>
    public sealed class BinaryStream : IBinaryRawWriter, IBinaryRawReader
    {
        /** Values in the order written. */
        private readonly List<object> _values = new List<object>();

        /** Next value to read. */
        private int _position;

        /** <inheritdoc /> */
        public void WriteBoolean(bool val) { _values.Add(val); }

        /** <inheritdoc /> */
        public void WriteByte(byte val) { _values.Add(val); }

        /** <inheritdoc /> */
        public void WriteInt(int val) { _values.Add(val); }

        /** <inheritdoc /> */
        public void WriteLong(long val) { _values.Add(val); }

        /// <summary>Writes a double.</summary>
        public void WriteDouble(double val) { _values.Add(val); }

        /** <inheritdoc /> */
        public void WriteString(string val) { _values.Add(val); }

        /** <inheritdoc /> */
        public void WriteGuid(Guid? val) { _values.Add(val); }

        /** <inheritdoc /> */
        public void WriteObject<T>(T val) { _values.Add(val); }

        /** <inheritdoc /> */
        public bool ReadBoolean() { return Read<bool>(); }

        /** <inheritdoc /> */
        public byte ReadByte() { return Read<byte>(); }

        /** <inheritdoc /> */
        public short ReadShort() { return Read<short>(); }

        /** <inheritdoc /> */
        public int ReadInt() { return Read<int>(); }

        /** <inheritdoc /> */
        public long ReadLong() { return Read<long>(); }

        /** <inheritdoc /> */
        public double ReadDouble() { return Read<double>(); }

        /** <inheritdoc /> */
        public string ReadString() { return Read<string>(); }

        /** <inheritdoc /> */
        public Guid? ReadGuid() { return Read<Guid?>(); }

        /** <inheritdoc /> */
        public DateTime? ReadTimestamp() { return Read<DateTime?>(); }

        /** <inheritdoc /> */
        public T ReadObject<T>() { return Read<T>(); }

        /// <summary>
        /// Fails unless every value written has been read.
        /// </summary>
        public void EnsureFullyRead()
        {
            if (_position != _values.Count)
                throw new InvalidOperationException(string.Format(
                    "Stream has {0} values, only {1} were read.", _values.Count, _position));
        }

        /// <summary>
        /// Reads the next value as the type asked for.
        /// </summary>
        private T Read<T>()
        {
            if (_position >= _values.Count)
                throw new InvalidOperationException(string.Format(
                    "Read of {0} past the end of the stream ({1} values).", typeof(T).Name, _values.Count));

            var val = _values[_position++];

            if (val is T || (val == null && default(T) == null))
                return (T) val;

            throw new InvalidCastException(string.Format("Value {0} of the stream is {1}, read as {2}.",
                _position - 1, val == null ? "null" : val.GetType().Name, typeof(T).Name));
        }
    }
}
