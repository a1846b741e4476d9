namespace JalviVio.Core.DataCenterReplication
{
    /// <summary>
    /// Filters the entries a sender cache replicates.
    /// </summary>
    public interface ICacheDrEntryFilter
    {
        /// <summary>
        /// Returns true to replicate the entry, false to skip it.
        /// </summary>
        /// <param name="entry">The entry.</param>
        bool Invoke(ICacheDrEntry entry);
    }
}
