namespace JalviVio.Core.DataCenterReplication
{
    using Apache.Ignite.Core.Binary;

    /// <summary>
    /// DR receiver incoming statistics.
    /// </summary>
    internal sealed class DrReceiverInMetrics : IDrReceiverInMetrics
    {
        /** Batches received. */
        private readonly int _batchesReceived;

        /** Entries received. */
        private readonly long _entriesReceived;

        /** Bytes received. */
        private readonly long _bytesReceived;

        /// <summary>
        /// Initializes a new instance of the <see cref="DrReceiverInMetrics"/> class.
        /// <para />
        /// Warning! Internal API. Incompatible changes may occur.
        /// </summary>
        /// <param name="r">Reader.</param>
        public DrReceiverInMetrics(IBinaryRawReader r)
        {
            // Read order int, long, long must match the order the server writes.
            _batchesReceived = r.ReadInt();
            _entriesReceived = r.ReadLong();
            _bytesReceived = r.ReadLong();
        }

        /** <inheritdoc /> */
        public int BatchesReceived
        {
            get { return _batchesReceived; }
        }

        /** <inheritdoc /> */
        public long EntriesReceived
        {
            get { return _entriesReceived; }
        }

        /** <inheritdoc /> */
        public long BytesReceived
        {
            get { return _bytesReceived; }
        }
    }
}
