using Apache.Ignite.Core;
using Apache.Ignite.Core.Impl.Common;
using JalviVio.Core.DataCenterReplication;
using JalviVio.Core.PersistentStore;
using JalviVio.Core.Product;
using JalviVio.Core.Security;

namespace JalviVio.Core
{
    /// <summary>
    /// Ignite extensions.
    /// </summary>
    public static class IgniteExtensions
    {
        /// <summary>
        /// Gets the JalviVio plugin interface.
        /// </summary>
        /// <param name="ignite">The Ignite instance.</param>
        public static IJalviVio GetJalviVio(this IIgnite ignite)
        {
            // Checked before the plugin lookup so a null instance reports the argument name.
            IgniteArgumentCheck.NotNull(ignite, "ignite");

            // The lookup key is PluginName, which is the same name the provider reports.
            return ignite.GetPlugin<IJalviVio>(JalviVioPluginConfiguration.PluginName);
        }

        /// <summary>
        /// Gets the product interface.
        /// </summary>
        /// <param name="ignite">The Ignite instance.</param>
        public static IProduct GetProduct(this IIgnite ignite)
        {
            // Each helper checks its own argument because it is public and callable on its own.
            IgniteArgumentCheck.NotNull(ignite, "ignite");

            // Returns the plugin's lazily created product wrapper, the same one on every call.
            return ignite.GetJalviVio().GetProduct();
        }

        /// <summary>
        /// Gets the Data Center replication interface.
        /// </summary>
        /// <param name="ignite">The Ignite instance.</param>
        public static IDataCenterReplication GetDataCenterReplication(this IIgnite ignite)
        {
            // Checked here as well, though GetJalviVio would check it again.
            IgniteArgumentCheck.NotNull(ignite, "ignite");

            return ignite.GetJalviVio().GetDataCenterReplication();
        }

        /// <summary>
        /// Gets the security interface.
        /// </summary>
        /// <param name="ignite">The Ignite.</param>
        public static ISecurity GetSecurity(this IIgnite ignite)
        {
            // Checked here so the error names this method's argument.
            IgniteArgumentCheck.NotNull(ignite, "ignite");

            return ignite.GetJalviVio().GetSecurity();
        }

        /// <summary>
        /// Gets the snapshot interface.
        /// </summary>
        /// <param name="ignite">The Ignite.</param>
        public static ISnapshot GetSnapshot(this IIgnite ignite)
        {
            // Checked here so the error names this method's argument.
            IgniteArgumentCheck.NotNull(ignite, "ignite");

            return ignite.GetJalviVio().GetSnapshot();
        }
    }
}
