using Apache.Ignite.Core.Binary;
using JalviVio.Core.Binary;

namespace JalviVio.Core.PersistentStore
{
    /// <summary>
    /// Snapshot configuration. It has no settings: its presence enables snapshots.
    /// </summary>
    public class SnapshotConfiguration : IBinaryRawWriteable
    {
        /** <inheritdoc /> */
        void IBinaryRawWriteable.WriteBinary(IBinaryRawWriter writer)
        {
            // No-op: only the presence flag written before it is sent.
        }
    }
}
