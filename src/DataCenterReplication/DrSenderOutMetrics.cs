namespace JalviVio.Core.DataCenterReplication
{
    using Apache.Ignite.Core.Binary;

    /// <summary>
    /// DR sender outgoing statistics.
    /// </summary>
    internal sealed class DrSenderOutMetrics : IDrSenderOutMetrics
    {
        /** Same fields, in the same order, as the receiver outgoing statistics. */
        private readonly DrReceiverOutMetrics _metrics;

        /// <summary>
        /// Initializes a new instance of the <see cref="DrSenderOutMetrics"/> class.
        /// <para />
        /// Warning! Internal API. Incompatible changes may occur.
        /// </summary>
        /// <param name="r">Reader.</param>
        public DrSenderOutMetrics(IBinaryRawReader r)
        {
            _metrics = new DrReceiverOutMetrics(r);
        }

        /** <inheritdoc /> */
        public int BatchesSent
        {
            get { return _metrics.BatchesSent; }
        }

        /** <inheritdoc /> */
        public long EntriesSent
        {
            get { return _metrics.EntriesSent; }
        }

        /** <inheritdoc /> */
        public long BytesSent
        {
            get { return _metrics.BytesSent; }
        }

        /** <inheritdoc /> */
        public int BatchesAcknowledged
        {
            get { return _metrics.BatchesAcknowledged; }
        }

        /** <inheritdoc /> */
        public long EntriesAcknowledged
        {
            get { return _metrics.EntriesAcknowledged; }
        }

        /** <inheritdoc /> */
        public long BytesAcknowledged
        {
            get { return _metrics.BytesAcknowledged; }
        }

        /** <inheritdoc /> */
        public double AverageBatchAckTime
        {
            get { return _metrics.AverageBatchAckTime; }
        }
    }
}
