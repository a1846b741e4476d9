// Stand-in for the plug-in's server half (a Java plug-in inside the node), which no registry here serves:
// data center replication between the clusters of this process.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using Apache.Ignite.Core;
using Apache.Ignite.Core.Common;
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

        /** Metrics where the data passes, by kind, data center (0 where none applies) and cache. */
        private readonly Dictionary<(Kind, byte, string), Counters> _metrics = new Dictionary<(Kind, byte, string), Counters>();

        /** Entries queued for each paused cache. */
        private readonly Dictionary<string, List<(object Key, object Value)>> _paused =
            new Dictionary<string, List<(object Key, object Value)>>();

        /** State transfers of each cache. */
        private readonly Dictionary<string, List<(byte[] DataCenterIds, string Error)>> _transfers =
            new Dictionary<string, List<(byte[] DataCenterIds, string Error)>>();

        /** Handles of the entry filters created through the plug-in's callbacks, by cache. */
        private readonly Dictionary<string, long> _filters = new Dictionary<string, long>();

        /** Ops, numbered as the plug-in's. */
        private enum Op
        {
            StartTransfer = 1,
            GetTransfers = 2,
            SenderCacheMetrics = 3,
            ReceiverCacheMetrics = 4,
            SenderInMetrics = 5,
            SenderAggregatedInMetrics = 6,
            SenderOutMetrics = 7,
            SenderAggregatedOutMetrics = 8,
            SenderAggregatedOutMetricsCache = 9,
            SenderAggregatedOutMetricsDc = 10,
            ReceiverInMetrics = 11,
            ReceiverAggregatedInMetrics = 12,
            ReceiverAggregatedInMetricsCache = 13,
            ReceiverAggregatedInMetricsDc = 14,
            ReceiverOutMetrics = 15,
            ReceiverAggregatedOutMetrics = 16,
            Pause = 17,
            Resume = 18,
            SenderCacheStatus = 19,
            ResetMetrics = 20
        }

        /** Callbacks of the plug-in, numbered as its own. */
        private enum Callback
        {
            CreateFilter = 2,
            ApplyFilter = 3,
            DestroyFilter = 4
        }

        /** Where data is counted. */
        private enum Kind
        {
            SenderCache,
            SenderIn,
            SenderOut,
            ReceiverIn,
            ReceiverOut,
            ReceiverCache
        }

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

        /// <summary>
        /// Called when the plug-in has started: creates, through the callbacks, the filter of each
        /// replicated cache that has one.
        /// </summary>
        public void Start()
        {
            foreach (var filter in Node.Configuration.CacheDrEntryFilters ?? new Dictionary<string, object>())
            {
                if (Replicates(filter.Key))
                    _filters[filter.Key] = Node.InvokeCallback((long) Callback.CreateFilter, w => w.WriteObject(filter.Value));
            }
        }

        /// <summary>Called when the node stops: destroys the filters.</summary>
        public void Stop()
        {
            foreach (var handle in _filters.Values)
                Node.InvokeCallback((long) Callback.DestroyFilter, w => w.WriteLong(handle));

            _filters.Clear();
        }

        /// <summary>
        /// Called on each put into a cache of this node's cluster: a sender hub replicates it as one
        /// batch of one entry, or queues it while the cache is paused.
        /// </summary>
        public void OnPut(string cacheName, object key, object val)
        {
            if (!Replicates(cacheName))
                return;

            var entries = Accept(cacheName, new[] {(key, val)});
            List<(object Key, object Value)> queue;

            if (_paused.TryGetValue(cacheName, out queue))
                queue.AddRange(entries);
            else
                Send(cacheName, entries, _sender.Connections.Select(c => c.DataCenterId));
        }

        /** <inheritdoc /> */
        protected override long Invoke(int type, BinaryStream input, BinaryStream output)
        {
            switch ((Op) type)
            {
                case Op.StartTransfer:
                    StartTransfer(SenderCache(input), PluginServer.ReadCollection(input, input.ReadByte).ToArray());
                    return 0;
                case Op.GetTransfers:
                    var transfers = Transfers(SenderCache(input));
                    output.WriteInt(transfers.Count);
                    transfers.ForEach(t =>
                    {
                        output.WriteInt(t.DataCenterIds.Length);
                        Array.ForEach(t.DataCenterIds, output.WriteByte);
                        output.WriteString(t.Error);
                    });
                    return 0;
                case Op.SenderCacheMetrics:
                    var sent = Sum(Kind.SenderCache, null, SenderCache(input));
                    output.WriteInt((int) sent.Batches);
                    output.WriteLong(sent.Entries);
                    output.WriteInt((int) sent.Batches);
                    output.WriteLong(sent.Entries);
                    output.WriteLong(sent.Filtered);
                    return 0;
                case Op.ReceiverCacheMetrics:
                    var received = Sum(Kind.ReceiverCache, null, ReceiverCache(input));
                    output.WriteInt((int) received.Batches);
                    output.WriteLong(received.Entries);
                    return 0;
                case Op.SenderInMetrics:
                    return WriteIn(output, Sum(Kind.SenderIn, null, SenderCache(input)));
                case Op.SenderAggregatedInMetrics:
                    return WriteIn(output, Sum(Kind.SenderIn, null, null));
                case Op.SenderOutMetrics:
                    return WriteOut(output, Sum(Kind.SenderOut, input.ReadByte(), SenderCache(input)));
                case Op.SenderAggregatedOutMetrics:
                    return WriteOut(output, Sum(Kind.SenderOut, null, null));
                case Op.SenderAggregatedOutMetricsCache:
                    return WriteOut(output, Sum(Kind.SenderOut, null, input.ReadString()));
                case Op.SenderAggregatedOutMetricsDc:
                    return WriteOut(output, Sum(Kind.SenderOut, input.ReadByte(), null));
                case Op.ReceiverInMetrics:
                    return WriteIn(output, Sum(Kind.ReceiverIn, input.ReadByte(), ReceiverCache(input)));
                case Op.ReceiverAggregatedInMetrics:
                    return WriteIn(output, Sum(Kind.ReceiverIn, null, null));
                case Op.ReceiverAggregatedInMetricsCache:
                    return WriteIn(output, Sum(Kind.ReceiverIn, null, input.ReadString()));
                case Op.ReceiverAggregatedInMetricsDc:
                    return WriteIn(output, Sum(Kind.ReceiverIn, input.ReadByte(), null));
                case Op.ReceiverOutMetrics:
                    return WriteOut(output, Sum(Kind.ReceiverOut, null, ReceiverCache(input)));
                case Op.ReceiverAggregatedOutMetrics:
                    return WriteOut(output, Sum(Kind.ReceiverOut, null, null));
                case Op.Pause:
                    var paused = SenderCache(input);
                    if (!_paused.ContainsKey(paused))
                        _paused[paused] = new List<(object Key, object Value)>();
                    return 0;
                case Op.Resume:
                    var resumed = SenderCache(input);
                    List<(object Key, object Value)> queue;
                    if (_paused.Remove(resumed, out queue))
                        Send(resumed, queue, _sender.Connections.Select(c => c.DataCenterId));
                    return 0;
                case Op.SenderCacheStatus:
                    return _paused.ContainsKey(SenderCache(input)) ? 1 : 0;
                case Op.ResetMetrics:
                    input.ReadLong();
                    _metrics.Clear();
                    return 0;
                default:
                    return base.Invoke(type, input, output);
            }
        }

        /// <summary>Whether this node is a sender hub for the cache.</summary>
        private bool Replicates(string cacheName)
        {
            return _sender != null && (_sender.CacheNames == null || _sender.CacheNames.Contains(cacheName));
        }

        /// <summary>Reads a cache name; fails unless this node replicates that cache.</summary>
        private string SenderCache(BinaryStream input)
        {
            var cacheName = input.ReadString();

            if (!Replicates(cacheName))
                throw new IgniteException("Cache " + cacheName + " has no DR sender on this node.");

            return cacheName;
        }

        /// <summary>Reads a cache name; fails unless this node is a receiver hub.</summary>
        private string ReceiverCache(BinaryStream input)
        {
            var cacheName = input.ReadString();

            if (!_receiver)
                throw new IgniteException("Cache " + cacheName + " has no DR receiver on this node.");

            return cacheName;
        }

        /// <summary>
        /// Passes the entries through the cache's filter, counting those refused; the rest go from the
        /// cache to the sender hub.
        /// </summary>
        private List<(object Key, object Value)> Accept(string cacheName, IEnumerable<(object Key, object Value)> entries)
        {
            long handle;
            var filtered = _filters.TryGetValue(cacheName, out handle);
            var accepted = entries.Where(e => !filtered || Node.InvokeCallback((long) Callback.ApplyFilter, w =>
            {
                w.WriteLong(handle);
                w.WriteObject(e.Key);
                w.WriteObject(e.Value);
            }) != 0).ToList();

            Counter(Kind.SenderCache, 0, cacheName).Filtered += entries.Count() - accepted.Count;
            Count(Kind.SenderCache, 0, cacheName, accepted, 0);
            Count(Kind.SenderIn, 0, cacheName, accepted, 0);

            return accepted;
        }

        /// <summary>
        /// Sends the entries as one batch to each connected data center asked for that has a receiver hub
        /// and does not ignore this data center; the receiver acknowledges at once.
        /// </summary>
        private void Send(string cacheName, List<(object Key, object Value)> entries, IEnumerable<byte> dataCenterIds)
        {
            if (entries.Count == 0)
                return;

            foreach (var conn in _sender.Connections.Where(c => dataCenterIds.Contains(c.DataCenterId)))
            {
                var receiver = Ignition.GetCluster(conn.DataCenterId).Select(n => n.Server)
                    .FirstOrDefault(s => s != null && s.Dr._receiver);

                if (receiver == null || conn.IgnoredDataCenterIds.Contains(Node.DataCenterId))
                    continue;

                var watch = Stopwatch.StartNew();
                receiver.Dr.Receive(Node.DataCenterId, cacheName, entries);
                Count(Kind.SenderOut, conn.DataCenterId, cacheName, entries, watch.Elapsed.Ticks * 100);
            }
        }

        /// <summary>
        /// Takes a batch on this receiver hub and writes it into this cluster's cache.
        /// </summary>
        private void Receive(byte srcDataCenterId, string cacheName, List<(object Key, object Value)> entries)
        {
            Count(Kind.ReceiverIn, srcDataCenterId, cacheName, entries, 0);

            var watch = Stopwatch.StartNew();
            var cache = Ignition.GetCache(Node.DataCenterId, cacheName);
            entries.ForEach(e => cache[e.Key] = e.Value);

            Count(Kind.ReceiverOut, 0, cacheName, entries, watch.Elapsed.Ticks * 100);
            Count(Kind.ReceiverCache, 0, cacheName, entries, 0);
        }

        /// <summary>
        /// Sends the cache's entries to each data center asked; a data center with no connection
        /// stops the transfer, which is recorded with its error.
        /// </summary>
        private void StartTransfer(string cacheName, byte[] dataCenterIds)
        {
            var missing = dataCenterIds.Where(id => _sender.Connections.All(c => c.DataCenterId != id)).ToList();
            var error = missing.Count == 0 ? null : "No connection to data center " + string.Join(", ", missing) + ".";

            if (error == null)
                Send(cacheName, Accept(cacheName, Ignition.GetCache(Node.DataCenterId, cacheName)
                    .Select(e => (e.Key, e.Value)).ToList()), dataCenterIds);

            Transfers(cacheName).Add((dataCenterIds, error));
        }

        /// <summary>Gets the state transfers of the cache.</summary>
        private List<(byte[] DataCenterIds, string Error)> Transfers(string cacheName)
        {
            List<(byte[] DataCenterIds, string Error)> res;

            if (!_transfers.TryGetValue(cacheName, out res))
                _transfers[cacheName] = res = new List<(byte[] DataCenterIds, string Error)>();

            return res;
        }

        /// <summary>Gets the counters of one place.</summary>
        private Counters Counter(Kind kind, byte dataCenterId, string cacheName)
        {
            Counters res;

            if (!_metrics.TryGetValue((kind, dataCenterId, cacheName), out res))
                _metrics[(kind, dataCenterId, cacheName)] = res = new Counters();

            return res;
        }

        /// <summary>Counts one batch of the entries, acknowledged at once.</summary>
        private void Count(Kind kind, byte dataCenterId, string cacheName, List<(object Key, object Value)> entries,
            long ackNanos)
        {
            if (entries.Count == 0)
                return;

            var counters = Counter(kind, dataCenterId, cacheName);

            counters.Batches++;
            counters.Entries += entries.Count;
            counters.Bytes += entries.Sum(e => Encoding.UTF8.GetByteCount(e.Key + "" + e.Value));
            counters.AckNanos += ackNanos;
        }

        /// <summary>Sums the counters of a kind; a null data center or cache means any.</summary>
        private Counters Sum(Kind kind, byte? dataCenterId, string cacheName)
        {
            var res = new Counters();

            foreach (var m in _metrics.Where(m => m.Key.Item1 == kind && (dataCenterId == null || m.Key.Item2 == dataCenterId)
                                                  && (cacheName == null || m.Key.Item3 == cacheName)))
            {
                res.Batches += m.Value.Batches;
                res.Entries += m.Value.Entries;
                res.Bytes += m.Value.Bytes;
                res.AckNanos += m.Value.AckNanos;
                res.Filtered += m.Value.Filtered;
            }

            return res;
        }

        /// <summary>Writes incoming metrics.</summary>
        private static long WriteIn(BinaryStream w, Counters c)
        {
            w.WriteInt((int) c.Batches);
            w.WriteLong(c.Entries);
            w.WriteLong(c.Bytes);

            return 0;
        }

        /// <summary>Writes outgoing metrics: every batch sent is acknowledged.</summary>
        private static long WriteOut(BinaryStream w, Counters c)
        {
            WriteIn(w, c);
            WriteIn(w, c);
            w.WriteDouble(c.Batches == 0 ? 0 : (double) c.AckNanos / c.Batches);

            return 0;
        }

        /// <summary>
        /// Counters of one place.
        /// </summary>
        private sealed class Counters
        {
            public long Batches;
            public long Entries;
            public long Bytes;
            public long AckNanos;
            public long Filtered;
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
                Connections = (PluginServer.ReadCollection(r, () => PluginServer.ReadNullable(r, () => new Connection(r)))
                               ?? new List<Connection>()).Where(c => c != null).ToList();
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
