using Apache.Ignite.Core.Binary;
using Apache.Ignite.Core.Plugin;

namespace JalviVio.Core.DataCenterReplication
{
    /// <summary>
    /// Holds a DR entry filter that the server half applies through callbacks.
    /// </summary>
    internal sealed class CacheDrEntryFilterHolder
    {
        /** The filter. */
        private readonly ICacheDrEntryFilter _filter;

        /// <summary>
        /// Initializes a new instance of the <see cref="CacheDrEntryFilterHolder"/> class.
        /// </summary>
        /// <param name="reader">The reader holding the filter object.</param>
        /// <param name="context">Plugin context.</param>
        public CacheDrEntryFilterHolder(IBinaryRawReader reader, IPluginContext<JalviVioPluginConfiguration> context)
        {
            _filter = reader.ReadObject<ICacheDrEntryFilter>();
        }

        /// <summary>
        /// Reads the key and the value, then applies the filter to them.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <returns>True to replicate the entry.</returns>
        public bool Invoke(IBinaryRawReader reader)
        {
            var key = reader.ReadObject<object>();
            var value = reader.ReadObject<object>();

            return _filter.Invoke(new CacheDrEntry(key, value));
        }
    }
}
