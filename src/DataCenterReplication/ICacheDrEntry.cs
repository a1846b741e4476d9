namespace JalviVio.Core.DataCenterReplication
{
    /// <summary>
    /// Cache entry passed to a DR entry filter.
    /// </summary>
    public interface ICacheDrEntry
    {
        /// <summary>
        /// Gets the key.
        /// </summary>
        object Key { get; }

        /// <summary>
        /// Gets the value.
        /// </summary>
        object Value { get; }
    }
}
