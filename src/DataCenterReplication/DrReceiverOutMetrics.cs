namespace JalviVio.Core.DataCenterReplication
{
    using Apache.Ignite.Core.Binary;

    /// <summary>
    /// DR receiver outgoing statistics.
    /// </summary>
    internal sealed class DrReceiverOutMetrics : IDrReceiverOutMetrics
    {
        /** Batches sent. */
        private readonly int _batchesSent;

        /** Entries sent. */
        private readonly long _entriesSent;

        /** Bytes sent. */
        private readonly long _bytesSent;

        /** Batches acknowledged. */
        private readonly int _batchesAcknowledged;

        /** Entries acknowledged. */
        private readonly long _entriesAcknowledged;

        /** Bytes acknowledged. */
        private readonly long _bytesAcknowledged;

        /** Average batch acknowledgement time, in nanoseconds. */
        private readonly double _averageBatchAckTime;

        /// <summary>
        /// Initializes a new instance of the <see cref="DrReceiverOutMetrics"/> class.
        /// <para />
        /// Warning! Internal API. Incompatible changes may occur.
        /// </summary>
        /// <param name="r">Reader.</param>
        public DrReceiverOutMetrics(IBinaryRawReader r)
        {
            // Seven fields in fixed order; batch counts are ints, entry and byte counts are longs,
            // and the average is a double.
            _batchesSent = r.ReadInt();
            _entriesSent = r.ReadLong();
            _bytesSent = r.ReadLong();
            _batchesAcknowledged = r.ReadInt();
            _entriesAcknowledged = r.ReadLong();
            _bytesAcknowledged = r.ReadLong();
            // The average batch ack time is in nanoseconds, per the field comment.
            _averageBatchAckTime = r.ReadDouble();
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
        public long BytesSent
        {
            get { return _bytesSent; }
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
        public long BytesAcknowledged
        {
            get { return _bytesAcknowledged; }
        }

        /** <inheritdoc /> */
        public double AverageBatchAckTime
        {
            get { return _averageBatchAckTime; }
        }
    }
}
