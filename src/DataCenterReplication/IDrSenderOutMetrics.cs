namespace JalviVio.Core.DataCenterReplication
{
    /// <summary>
    /// DR sender hub outgoing statistics.
    /// </summary>
    public interface IDrSenderOutMetrics
    {
        /// <summary>
        /// Gets the number of batches sent.
        /// </summary>
        int BatchesSent { get; }

        /// <summary>
        /// Gets the number of entries sent.
        /// </summary>
        long EntriesSent { get; }

        /// <summary>
        /// Gets the number of bytes sent.
        /// </summary>
        long BytesSent { get; }

        /// <summary>
        /// Gets the number of batches acknowledged.
        /// </summary>
        int BatchesAcknowledged { get; }

        /// <summary>
        /// Gets the number of entries acknowledged.
        /// </summary>
        long EntriesAcknowledged { get; }

        /// <summary>
        /// Gets the number of bytes acknowledged.
        /// </summary>
        long BytesAcknowledged { get; }

        /// <summary>
        /// Gets the average batch acknowledgement time, in nanoseconds.
        /// </summary>
        double AverageBatchAckTime { get; }
    }
}
