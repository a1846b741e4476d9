namespace JalviVio.Core.DataCenterReplication
{
    /// <summary>
    /// DR sender cache statistics.
    /// </summary>
    public interface ICacheDrSenderMetrics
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
        /// Gets the number of batches acknowledged.
        /// </summary>
        int BatchesAcknowledged { get; }

        /// <summary>
        /// Gets the number of entries acknowledged.
        /// </summary>
        long EntriesAcknowledged { get; }

        /// <summary>
        /// Gets the number of entries the filter refused.
        /// </summary>
        long EntriesFiltered { get; }
    }
}
