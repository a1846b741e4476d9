using Apache.Ignite.Core.Binary;

namespace JalviVio.Core.Binary
{
    /// <summary>
    /// An object that writes itself in raw binary form.
    /// </summary>
    internal interface IBinaryRawWriteable
    {
        /// <summary>
        /// Writes this object to the given writer.
        /// </summary>
        /// <param name="writer">The writer.</param>
        void WriteBinary(IBinaryRawWriter writer);
    }
}
