namespace JalviVio.Core.DataCenterReplication
{
    /// <summary>
    /// Sender cache DR status.
    /// </summary>
    public interface ICacheDrStatus
    {
        /// <summary>
        /// Gets a value indicating whether replication is paused.
        /// </summary>
        bool Paused { get; }
    }
}
