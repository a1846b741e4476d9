namespace JalviVio.Core.DataCenterReplication
{
    using Apache.Ignite.Core.Binary;

    /// <summary>
    /// DR sender cache statistics.
    /// </summary>
    internal sealed class CacheDrSenderMetrics : ICacheDrSenderMetrics
    {
        /** Batches sent. */
        private readonly int _batchesSent;

        /** Entries sent. */
        private readonly long _entriesSent;

        /** Batches acknowledged. */
        private readonly int _batchesAcknowledged;

        /** Entries acknowledged. */
        private readonly long _entriesAcknowledged;

        /** Entries filtered. */
        private readonly long _entriesFiltered;

        /// <summary>
        /// Initializes a new instance of the <see cref="CacheDrSenderMetrics"/> class.
        /// </summary>
        /// <param name="r">Reader.</param>
        public CacheDrSenderMetrics(IBinaryRawReader r)
        {
            _batchesSent = r.ReadInt();
            _entriesSent = r.ReadLong();
            _batchesAcknowledged = r.ReadInt();
            _entriesAcknowledged = r.ReadLong();
            _entriesFiltered = r.ReadLong();
        }

        /** <inheritdoc /> */
        public int BatchesSent
        {
            get { return _batchesSent; }
        }

        /** <inheritdoc /> */
        public long EntriesSent
        {
            get { return _entriesSent; }
        }

        /** <inheritdoc /> */
        public int BatchesAcknowledged
        {
            get { return _batchesAcknowledged; }
        }

        /** <inheritdoc /> */
        public long EntriesAcknowledged
        {
            get { return _entriesAcknowledged; }
        }

        /** <inheritdoc /> */
        public long EntriesFiltered
        {
            get { return _entriesFiltered; }
        }
    }
}
