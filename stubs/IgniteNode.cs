// Stand-in for Apache Ignite.NET, which no registry here serves: a node, its plug-in context and caches.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using Apache.Ignite.Core.Binary;
using Apache.Ignite.Core.Cache;
using Apache.Ignite.Core.Common;
using Apache.Ignite.Core.Impl.Binary;
using Apache.Ignite.Core.Interop;
using Apache.Ignite.Core.Plugin;
using JalviVio.Server;

namespace Apache.Ignite.Core.Impl
{
    /// <summary>
    /// A node.
    /// </summary>
    internal sealed class IgniteNode : IIgnite
    {
        /** The one server-side configuration factory there is: the plug-in's server half. */
        private const int ServerHalfFactoryId = 1;

        /** The plug-in's server half extension ID. */
        private const int ServerHalfExtensionId = 1;

        /** Providers with the configuration type each is started with. */
        private readonly List<(IPluginProvider Provider, Type ConfigType)> _providers =
            new List<(IPluginProvider, Type)>();

        /** Exception factories by server class name. */
        private readonly Dictionary<string, ExceptionFactory> _exceptionFactories =
            new Dictionary<string, ExceptionFactory>();

        /** Callbacks by ID. */
        private readonly Dictionary<long, PluginCallback> _callbacks = new Dictionary<long, PluginCallback>();

        /// <summary>
        /// Creates the node's plug-ins and hands their configurations to the server half.
        /// </summary>
        public IgniteNode(IgniteConfiguration cfg)
        {
            Configuration = cfg;

            foreach (var pluginCfg in cfg.PluginConfigurations ?? new IPluginConfiguration[0])
            {
                var attr = pluginCfg.GetType().GetCustomAttribute<PluginProviderTypeAttribute>();

                if (attr == null)
                    throw new IgniteException("No PluginProviderType attribute on " + pluginCfg.GetType());

                if (pluginCfg.PluginConfigurationClosureFactoryId != ServerHalfFactoryId)
                    throw new IgniteException("No server-side configuration factory with ID " +
                                              pluginCfg.PluginConfigurationClosureFactoryId);

                var stream = new BinaryStream();
                pluginCfg.WriteBinary(stream);
                Server = new PluginServer(this, stream);
                stream.EnsureFullyRead();

                var provider = (IPluginProvider) Activator.CreateInstance(attr.PluginProviderType, true);
                _providers.Add((provider, pluginCfg.GetType()));
            }
        }

        /// <summary>Gets the node ID.</summary>
        public Guid Id { get; } = Guid.NewGuid();

        /// <summary>Gets the configuration.</summary>
        public IgniteConfiguration Configuration { get; private set; }

        /// <summary>Gets or sets the data center ID, the cluster this node belongs to.</summary>
        public byte DataCenterId { get; set; }

        /// <summary>Gets the plug-in's server half, or null without the plug-in.</summary>
        public PluginServer Server { get; private set; }

        /// <summary>Gets the time since the node was created.</summary>
        public Stopwatch Uptime { get; } = Stopwatch.StartNew();

        /** <inheritdoc /> */
        public T GetPlugin<T>(string name) where T : class
        {
            var provider = _providers.Select(p => p.Provider).FirstOrDefault(p => p.Name == name);

            if (provider == null)
                throw new IgniteException("No plug-in named " + name);

            return provider.GetPlugin<T>();
        }

        /** <inheritdoc /> */
        public ICache<TK, TV> GetOrCreateCache<TK, TV>(string name)
        {
            return new Cache<TK, TV>(this, name);
        }

        /// <summary>
        /// Joins the cluster: the server half authenticates the node.
        /// </summary>
        public void Join()
        {
            if (Server != null)
                Server.Join();
        }

        /// <summary>
        /// Starts the plug-ins.
        /// </summary>
        public void Start()
        {
            var startProvider = typeof(IgniteNode).GetMethod(nameof(StartProvider), BindingFlags.NonPublic | BindingFlags.Instance);

            foreach (var p in _providers)
                startProvider.MakeGenericMethod(p.ConfigType)
                    .Invoke(this, BindingFlags.DoNotWrapExceptions, null, new object[] {p.Provider}, null);

            if (Server != null)
                Server.Start();

            foreach (var p in _providers)
                p.Provider.OnIgniteStart();
        }

        /// <summary>
        /// Stops the plug-ins.
        /// </summary>
        public void Stop(bool cancel)
        {
            foreach (var p in _providers)
                p.Provider.OnIgniteStop(cancel);

            if (Server != null)
                Server.Stop();

            foreach (var p in _providers)
                p.Provider.Stop(cancel);
        }

        /// <summary>
        /// Turns an error of the server half into the exception registered for its class.
        /// </summary>
        public Exception MapError(string className, string message)
        {
            ExceptionFactory factory;

            return _exceptionFactories.TryGetValue(className, out factory)
                ? factory(className, message, null, this)
                : new IgniteException(message);
        }

        /// <summary>
        /// Calls a registered callback, as the server half does.
        /// </summary>
        public long InvokeCallback(long id, Action<IBinaryRawWriter> writeAction)
        {
            PluginCallback callback;

            if (!_callbacks.TryGetValue(id, out callback))
                throw new IgniteException("No callback registered with ID " + id);

            var input = new BinaryStream();
            writeAction(input);

            var res = callback(input, new BinaryStream());
            input.EnsureFullyRead();

            return res;
        }

        /// <summary>
        /// Starts one provider with a context of its configuration type.
        /// </summary>
        private void StartProvider<TConfig>(IPluginProvider provider) where TConfig : IPluginConfiguration
        {
            ((IPluginProvider<TConfig>) provider).Start(new PluginContext<TConfig>(this));
        }

        /// <summary>
        /// What the node offers a started plug-in.
        /// </summary>
        private sealed class PluginContext<TConfig> : IPluginContext<TConfig> where TConfig : IPluginConfiguration
        {
            /** Node. */
            private readonly IgniteNode _node;

            /// <summary>Initializes a new instance of the <see cref="PluginContext{TConfig}"/> class.</summary>
            public PluginContext(IgniteNode node)
            {
                _node = node;
            }

            /** <inheritdoc /> */
            public IPlatformTarget GetExtension(int id)
            {
                if (id != ServerHalfExtensionId || _node.Server == null)
                    throw new IgniteException("No platform extension with ID " + id);

                return _node.Server;
            }

            /** <inheritdoc /> */
            public void RegisterExceptionMapping(string className, ExceptionFactory factory)
            {
                _node._exceptionFactories[className] = factory;
            }

            /** <inheritdoc /> */
            public void RegisterCallback(long callbackId, PluginCallback callback)
            {
                _node._callbacks[callbackId] = callback;
            }
        }

        /// <summary>
        /// A cache: its entries are the cluster's; a put goes on to DR.
        /// </summary>
        private sealed class Cache<TK, TV> : ICache<TK, TV>
        {
            /** Node. */
            private readonly IgniteNode _node;

            /** Name. */
            private readonly string _name;

            /// <summary>Initializes a new instance of the <see cref="Cache{TK, TV}"/> class.</summary>
            public Cache(IgniteNode node, string name)
            {
                _node = node;
                _name = name;
            }

            /** <inheritdoc /> */
            public void Put(TK key, TV val)
            {
                Ignition.GetCache(_node.DataCenterId, _name)[key] = val;

                foreach (var node in Ignition.GetCluster(_node.DataCenterId).Where(n => n.Server != null))
                    node.Server.OnPut(_name, key, val);
            }

            /** <inheritdoc /> */
            public TV Get(TK key)
            {
                return (TV) Ignition.GetCache(_node.DataCenterId, _name)[key];
            }
        }
    }
}
