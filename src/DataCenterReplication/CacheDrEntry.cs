namespace JalviVio.Core.DataCenterReplication
{
    /// <summary>
    /// Cache entry passed to a DR entry filter.
    /// </summary>
    internal sealed class CacheDrEntry : ICacheDrEntry
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CacheDrEntry"/> class.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        public CacheDrEntry(object key, object value)
        {
            Key = key;
            Value = value;
        }

        /** <inheritdoc /> */
        public object Key { get; private set; }

        /** <inheritdoc /> */
        public object Value { get; private set; }
    }
}
