// Stand-in for the plug-in's server half (a Java plug-in inside the node), which no registry here serves:
// data center replication between the clusters of this process.
using System.Collections.Generic;
using Apache.Ignite.Core.Impl;
using Apache.Ignite.Core.Impl.Binary;

namespace JalviVio.Server
{
    /// <summary>
    /// DR target of one node.
    /// </summary>
    internal sealed class DrTarget : ServerTarget
    {
        /** Sender hub settings, or null when the node is no sender hub. */
        private readonly Sender _sender;

        /** Whether the node is a receiver hub. */
        private readonly bool _receiver;

        /// <summary>
        /// Reads the sender and the receiver configuration.
        /// </summary>
        public DrTarget(IgniteNode node, BinaryStream r) : base(node)
        {
            _sender = PluginServer.ReadNullable(r, () => new Sender(r));
            _receiver = r.ReadBoolean();

            if (_receiver)
            {
                r.ReadString();  // Local inbound host.
                r.ReadInt();  // Local inbound port: nothing listens here.
                r.ReadBoolean();  // TCP no-delay.
                r.ReadBoolean();  // Direct buffer.
                r.ReadLong();  // Idle timeout.
                r.ReadLong();  // Write timeout.
                r.ReadLong();  // Flush frequency.
                r.ReadInt();  // Per-node buffer size.
                r.ReadInt();  // Parallel load operations.
                r.ReadInt();  // Selector count.
                r.ReadInt();  // Worker thread count.
            }
        }

        /// <summary>Called when the plug-in has started.</summary>
        public void Start()
        {
        }

        /// <summary>Called when the node stops.</summary>
        public void Stop()
        {
        }

        /// <summary>Called on each put into a cache of this node's cluster.</summary>
        public void OnPut(string cacheName, object key, object val)
        {
        }

        /// <summary>
        /// A connection to another data center.
        /// </summary>
        private sealed class Connection
        {
            /// <summary>Reads the connection.</summary>
            public Connection(BinaryStream r)
            {
                DataCenterId = r.ReadByte();
                PluginServer.ReadCollection(r, r.ReadString);  // Receiver addresses: clusters meet in-process.
                r.ReadString();  // Local outbound address.
                r.ReadInt();  // Load balancing mode.
                IgnoredDataCenterIds = PluginServer.ReadCollection(r, r.ReadByte) ?? new List<byte>();
                r.ReadBoolean();  // Await acknowledge: every batch is acknowledged at once.
            }

            /// <summary>Gets the receiving data center ID.</summary>
            public byte DataCenterId { get; private set; }

            /// <summary>Gets the IDs of the data centers whose entries are not sent.</summary>
            public List<byte> IgnoredDataCenterIds { get; private set; }
        }

        /// <summary>
        /// Sender hub settings.
        /// </summary>
        private sealed class Sender
        {
            /// <summary>Reads the sender configuration.</summary>
            public Sender(BinaryStream r)
            {
                Connections = PluginServer.ReadCollection(r, () => PluginServer.ReadNullable(r, () => new Connection(r)))
                              ?? new List<Connection>();
                CacheNames = PluginServer.ReadCollection(r, r.ReadString);
                r.ReadLong();  // Health check frequency.
                r.ReadInt();  // Max errors.
                r.ReadInt();  // Max failed connect attempts.
                r.ReadInt();  // Max queue size.
                r.ReadLong();  // Read timeout.
                r.ReadLong();  // Reconnect on failure timeout.
                r.ReadInt();  // Socket receive buffer size.
                r.ReadInt();  // Socket send buffer size.
                r.ReadLong();  // System request timeout.
                PluginServer.ReadCollection(r, r.ReadString);  // Sender groups.
            }

            /// <summary>Gets the connections; a null one in the configuration is left out.</summary>
            public List<Connection> Connections { get; private set; }

            /// <summary>Gets the replicated cache names; null for every cache.</summary>
            public List<string> CacheNames { get; private set; }
        }
    }
}
