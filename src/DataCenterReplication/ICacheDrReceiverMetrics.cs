namespace JalviVio.Core.DataCenterReplication
{
    /// <summary>
    /// DR receiver cache statistics.
    /// </summary>
    public interface ICacheDrReceiverMetrics
    {
        /// <summary>
        /// Gets the number of batches received.
        /// </summary>
        int BatchesReceived { get; }

        /// <summary>
        /// Gets the number of entries received.
        /// </summary>
        long EntriesReceived { get; }
    }
}
