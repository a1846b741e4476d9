// Stand-in for Apache Ignite.NET, which no registry here serves: the host's part. Ignition starts nodes in
// this process; nodes with the same data center ID form one cluster and share its caches.
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Apache.Ignite.Core.Impl;
using Apache.Ignite.Core.Impl.Common;
using Apache.Ignite.Core.Plugin;

namespace Apache.Ignite.Core
{
    /// <summary>
    /// Node configuration.
    /// </summary>
    public class IgniteConfiguration
    {
        /// <summary>Gets or sets the plug-in configurations.</summary>
        public ICollection<IPluginConfiguration> PluginConfigurations { get; set; }

        /// <summary>
        /// Gets or sets the DR entry filter object of each cache, by cache name: stands for the
        /// server-side DR filter setting of a cache.
        /// </summary>
        public IDictionary<string, object> CacheDrEntryFilters { get; set; }
    }

    /// <summary>
    /// Starts and stops nodes.
    /// </summary>
    public static class Ignition
    {
        /** Running nodes, in start order. */
        private static readonly List<IgniteNode> Nodes = new List<IgniteNode>();

        /** Cache entries, by data center ID and cache name. */
        private static readonly ConcurrentDictionary<(byte, string), ConcurrentDictionary<object, object>> Caches =
            new ConcurrentDictionary<(byte, string), ConcurrentDictionary<object, object>>();

        /// <summary>
        /// Starts a node: the plug-ins are created, configured, joined to the cluster and started.
        /// </summary>
        public static IIgnite Start(IgniteConfiguration cfg)
        {
            IgniteArgumentCheck.NotNull(cfg, "cfg");

            lock (Nodes)
            {
                var node = new IgniteNode(cfg);

                node.Join();
                Nodes.Add(node);
                node.Start();

                return node;
            }
        }

        /// <summary>
        /// Stops every node.
        /// </summary>
        public static void StopAll(bool cancel)
        {
            lock (Nodes)
            {
                for (var i = Nodes.Count - 1; i >= 0; i--)
                    Nodes[i].Stop(cancel);

                Nodes.Clear();
                Caches.Clear();
            }
        }

        /// <summary>
        /// Gets the running nodes of a data center.
        /// </summary>
        internal static List<IgniteNode> GetCluster(byte dataCenterId)
        {
            lock (Nodes)
            {
                return Nodes.Where(n => n.DataCenterId == dataCenterId).ToList();
            }
        }

        /// <summary>
        /// Gets the entries of a data center's cache.
        /// </summary>
        internal static ConcurrentDictionary<object, object> GetCache(byte dataCenterId, string name)
        {
            return Caches.GetOrAdd((dataCenterId, name), _ => new ConcurrentDictionary<object, object>());
        }
    }
}
