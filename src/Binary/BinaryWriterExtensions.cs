using System;
using System.Collections.Generic;
using Apache.Ignite.Core.Binary;

namespace JalviVio.Core.Binary
{
    /// <summary>
    /// Raw writer extensions.
    /// </summary>
    internal static class BinaryWriterExtensions
    {
        /// <summary>
        /// Writes a presence flag, then the value when it is not null.
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="value">The value.</param>
        public static void WriteNullable<T>(this IBinaryRawWriter writer, T value) where T : IBinaryRawWriteable
        {
            if (value == null)
            {
                writer.WriteBoolean(false);

                return;
            }

            writer.WriteBoolean(true);
            value.WriteBinary(writer);
        }

        /// <summary>
        /// Writes the count, -1 for null, then each item through the action.
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="collection">The collection.</param>
        /// <param name="writeAction">Writes one item.</param>
        public static void WriteCollection<T>(this IBinaryRawWriter writer, ICollection<T> collection,
            Action<IBinaryRawWriter, T> writeAction)
        {
            if (collection == null)
            {
                writer.WriteInt(-1);

                return;
            }

            writer.WriteInt(collection.Count);

            foreach (var item in collection)
                writeAction(writer, item);
        }

        /// <summary>
        /// Writes the time span as whole milliseconds.
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="value">The value.</param>
        public static void WriteTimeSpanAsLong(this IBinaryRawWriter writer, TimeSpan value)
        {
            writer.WriteLong((long) value.TotalMilliseconds);
        }
    }
}
