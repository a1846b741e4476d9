using System;
using Apache.Ignite.Core;
using Apache.Ignite.Core.Common;
using Apache.Ignite.Core.Impl.Common;
using Apache.Ignite.Core.Impl.Handle;
using Apache.Ignite.Core.Plugin;
using JalviVio.Core.DataCenterReplication;
using JalviVio.Core.Product;

namespace JalviVio.Core
{
    /// <summary>
    /// JalviVio plugin provider.
    /// </summary>
    internal class JalviVioPluginProvider : IPluginProvider<JalviVioPluginConfiguration>
    {
        /// <summary>
        /// Created on first GetPlugin call, which must come after Start has stored the context.
        /// </summary>
        private readonly Lazy<JalviVio> _plugin;

        /// <summary>
        /// Volatile because Start and the lazy plugin creation may run on different threads.
        /// </summary>
        private volatile IPluginContext<JalviVioPluginConfiguration> _context;

        /// <summary>
        /// Kept for the provider's whole life and handed to DR callback registration.
        /// </summary>
        private readonly HandleRegistry _handleRegistry = new HandleRegistry();
        
          /// <summary>
        /// Initializes a new instance of the <see cref="JalviVioPluginProvider"/> class.
        /// </summary>
        public JalviVioPluginProvider()
        {
            _plugin = new Lazy<JalviVio>(CreatePlugin);
        }

        /** <inheritdoc /> */
        public string Name
        {
            get { return JalviVioPluginConfiguration.PluginName; }
        }

        /** <inheritdoc /> */
        public string Copyright
        {
            get { return "2019 Copyright(C) JalviVio Systems"; }
        }

        /** <inheritdoc /> */
        public T GetPlugin<T>() where T : class
        {
            // The plugin is always the JalviVio instance, so T must be a type it implements, such
            // as IJalviVio, or the cast throws.
            return (T)(object)_plugin.Value;
        }

        /** <inheritdoc /> */
        public void Start(IPluginContext<JalviVioPluginConfiguration> context)
        {
            _context = context;

            // Maps the server exception class by its full name to ProductLicenseException, so
            // licence errors reach .NET callers as that type.
            context.RegisterExceptionMapping(
                "org.jalvivio.grid.product.ProductLicenseException",
                (cls, msg, inner, ignite) => new ProductLicenseException(msg, inner));
                
            // Registered at start so DR callbacks exist before any replication traffic reaches
            // this node.
            DrCallbacks.Register(context, _handleRegistry);
        }

        /** <inheritdoc /> */
        public void Stop(bool cancel)
        {
            // No-op.
        }

        /** <inheritdoc /> */
        public void OnIgniteStart()
        {
            // No-op.
        }

        /** <inheritdoc /> */
        public void OnIgniteStop(bool cancel)
        {
            // No-op.
        }

        /// <summary>
        /// Creates the plugin.
        /// </summary>
        private JalviVio CreatePlugin()
        {
            // If the plugin is requested before Start, _context is null and the constructor fails
            // when it calls GetExtension.
            return new JalviVio(_context);
        }
    }
}
