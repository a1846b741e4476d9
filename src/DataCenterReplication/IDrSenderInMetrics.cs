namespace JalviVio.Core.DataCenterReplication
{
    /// <summary>
    /// DR sender hub incoming statistics.
    /// </summary>
    public interface IDrSenderInMetrics
    {
        /// <summary>
        /// Gets the number of batches received.
        /// </summary>
        int BatchesReceived { get; }

        /// <summary>
        /// Gets the number of entries received.
        /// </summary>
        long EntriesReceived { get; }

        /// <summary>
        /// Gets the number of bytes received.
        /// </summary>
        long BytesReceived { get; }
    }
}
