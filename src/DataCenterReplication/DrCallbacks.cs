using Apache.Ignite.Core.Binary;
using Apache.Ignite.Core.Impl.Handle;
using Apache.Ignite.Core.Plugin;

namespace JalviVio.Core.DataCenterReplication
{
    /// <summary>
    /// Processor callbacks and invokers.
    /// </summary>
    internal static class DrCallbacks
    {
        /// <summary>
        /// Operation codes
        /// </summary>
        private enum Op
        {
            /// <summary>
            /// Starts at 2; these values are the callback ids the server invokes and must match its
            /// numbering.
            /// </summary>
            CreateFilter = 2,
            ApplyFilter,
            DestroyFilter
        }

        /// <summary>
        /// Registers callbacks using current processor.
        /// </summary>
        /// <param name="context">Plugin context.</param>
        /// <param name="registry">Handle registry.</param>
        public static void Register(IPluginContext<JalviVioPluginConfiguration> context, HandleRegistry registry)
        {
            // Each callback captures the registry, so every filter handle it allocates or frees
            // lives in that one registry.
            context.RegisterCallback(
                (long) Op.CreateFilter,
                (reader, _) => CreateFilter(reader, registry, context));

            context.RegisterCallback(
                (long) Op.ApplyFilter,
                (reader, _) => ApplyFilter(reader, registry));

            context.RegisterCallback(
                (long) Op.DestroyFilter,
                (reader, _) => DestroyFilter(reader, registry));
        }

        /// <summary>
        /// Create filter holder.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <param name="registry">Handle registry.</param>
        /// <param name="context">Plugin context.</param>
        /// <returns>Filter holder pointer.</returns>
        private static long CreateFilter(IBinaryRawReader reader, HandleRegistry registry,
            IPluginContext<JalviVioPluginConfiguration> context)
        {
            // The holder reads its own state from the reader, using the context. The handle
            // returned here is what the server later passes back to apply and destroy the filter.
            return registry.AllocateSafe(new CacheDrEntryFilterHolder(reader, context));
        }

        /// <summary>
        /// Destroy filter holder.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <param name="registry">Handle registry.</param>
        private static long DestroyFilter(IBinaryRawReader reader, HandleRegistry registry)
        {
            // Frees the handle read from the stream; the constant zero result is ignored.
            registry.Release(reader.ReadLong(), false);

            return 0;
        }

        private static long ApplyFilter(IBinaryRawReader reader, HandleRegistry registry)
        {
            // Reads the handle first and then leaves the rest of the stream for the filter; the
            // bool becomes 1 for true and 0 for false.
            return registry.Get<CacheDrEntryFilterHolder>(reader.ReadLong(), true).Invoke(reader) ? 1 : 0;
        }
    }
}
