namespace JalviVio.Core.DataCenterReplication
{
    using Apache.Ignite.Core.Binary;

    /// <summary>
    /// DR receiver cache statistics.
    /// </summary>
    internal sealed class CacheDrReceiverMetrics : ICacheDrReceiverMetrics
    {
        /** Batches received. */
        private readonly int _batchesReceived;

        /** Entries received. */
        private readonly long _entriesReceived;

        /// <summary>
        /// Initializes a new instance of the <see cref="CacheDrReceiverMetrics"/> class.
        /// </summary>
        /// <param name="r">Reader.</param>
        public CacheDrReceiverMetrics(IBinaryRawReader r)
        {
            _batchesReceived = r.ReadInt();
            _entriesReceived = r.ReadLong();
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
    }
}
