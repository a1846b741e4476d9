/*
 * Exercises data center replication between two nodes in one process: a receiver in data center 2
 * and a sender in data center 1 that replicates the "orders" cache to data center 2. xUnit builds
 * a new instance for each test, so the constructor starts a fresh pair and Dispose stops every
 * node afterwards. Tests put entries through the sender's cache, then read counters, status and
 * state transfers from each node's IDataCenterReplication and compare the two sides.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Apache.Ignite.Core;
using Apache.Ignite.Core.Common;
using Apache.Ignite.Core.Plugin;
using JalviVio.Core.DataCenterReplication;
using Xunit;

namespace JalviVio.Core.Tests
{
    /// <summary>
    /// Data center replication from data center 1, whose cache "orders" is replicated, to data center 2.
    /// </summary>
    public class DataCenterReplicationTests : IDisposable
    {
        private readonly IIgnite _sender;

        private readonly IIgnite _receiver;

        private readonly IDataCenterReplication _senderDr;

        private readonly IDataCenterReplication _receiverDr;

        public DataCenterReplicationTests()
        {
            _receiver = Start(new JalviVioPluginConfiguration
            {
                DataCenterId = 2,
                DrReceiverConfiguration = new DrReceiverConfiguration()
            });
            _receiverDr = _receiver.GetDataCenterReplication();
            _sender = StartSender(null);
            _senderDr = _sender.GetDataCenterReplication();
        }

        /// <summary>
        /// Returns true only for even keys, and the cast assumes int keys as these tests put them,
        /// so keys 1 and 2 give one result of each kind.
        /// </summary>
        private class OddKeyFilter : ICacheDrEntryFilter
        {
            public bool Invoke(ICacheDrEntry entry)
            {
                return (int) entry.Key % 2 == 0;
            }
        }

        public void Dispose()
        {
            // Also stops nodes started inside a test, such as those of
            // EntryRefusedByFilterIsCountedNotSent.
            Ignition.StopAll(true);
        }

        private static IIgnite Start(JalviVioPluginConfiguration cfg, IDictionary<string, object> filters = null)
        {
            return Ignition.Start(new IgniteConfiguration
            {
                PluginConfigurations = new IPluginConfiguration[] {cfg},
                CacheDrEntryFilters = filters
            });
        }

        /// <summary>
        /// The only connection configured is to data center 2, so the sender has no connection to
        /// any other data center.
        /// </summary>
        private static IIgnite StartSender(IDictionary<string, object> filters)
        {
            return Start(new JalviVioPluginConfiguration
            {
                DataCenterId = 1,
                DrSenderConfiguration = new DrSenderConfiguration
                {
                    CacheNames = new[] {"orders"},
                    ConnectionConfiguration = new[] {new DrSenderConnectionConfiguration {DataCenterId = 2}}
                }
            }, filters);
        }

        /// <summary>
        /// Each key gets the value "v" followed by the key, so key 1 is stored as "v1".
        /// </summary>
        private void Put(params int[] keys)
        {
            foreach (var key in keys)
                _sender.GetOrCreateCache<int, string>("orders").Put(key, "v" + key);
        }

        [Fact]
        public void PutIsReplicatedAndCountedOnBothSides()
        {
            Put(1);

            Assert.Equal("v1", _receiver.GetOrCreateCache<int, string>("orders").Get(1));
            Assert.Equal(1, _senderDr.GetSenderCacheMetrics("orders").EntriesAcknowledged);
            Assert.Equal(3, _senderDr.GetSenderInMetrics("orders").BytesReceived);
            var sent = _senderDr.GetSenderOutMetrics(2, "orders");
            // Checks four counters of the link to data center 2 at once, through a tuple.
            Assert.Equal((1, 1L, 3L, 1), (sent.BatchesSent, sent.EntriesSent, sent.BytesSent, sent.BatchesAcknowledged));
            Assert.Equal(3, _senderDr.GetSenderAggregatedOutMetrics().BytesAcknowledged);
            Assert.Equal(1, _receiverDr.GetReceiverInMetrics(1, "orders").EntriesReceived);
            Assert.Equal(1, _receiverDr.GetReceiverAggregatedInMetrics(1).BatchesReceived);
            Assert.Equal(1, _receiverDr.GetReceiverOutMetrics("orders").EntriesSent);
            Assert.Equal(1, _receiverDr.GetReceiverCacheMetrics("orders").EntriesReceived);
        }

        [Fact]
        public void PauseQueuesEntriesUntilResume()
        {
            _senderDr.Pause("orders");
            Put(1, 2);

            Assert.True(_senderDr.GetSenderCacheStatus("orders").Paused);
            // While paused, nothing reaches the receiver, even though both puts succeeded on the
            // sender.
            Assert.Equal(0, _receiverDr.GetReceiverCacheMetrics("orders").EntriesReceived);

            _senderDr.Resume("orders");

            Assert.False(_senderDr.GetSenderCacheStatus("orders").Paused);
            var received = _receiverDr.GetReceiverCacheMetrics("orders");
            // After Resume, the two queued entries arrive together as one batch.
            Assert.Equal((1, 2L), (received.BatchesReceived, received.EntriesReceived));
        }

        [Fact]
        public async Task StateTransferIsListedWithErrorForUnconnectedDataCenter()
        {
            Put(1, 2);

            await _senderDr.StartStateTransferAsync("orders", 2);
            // Data center 9 has no connection in the sender configuration, yet the call still
            // completes, and the failure is recorded on the transfer instead.
            await _senderDr.StartStateTransferAsync("orders", 9);

            var transfers = new List<ICacheDrStateTransfer>(_senderDr.GetStateTransfers("orders"));
            // Transfers are expected in the order they were started.
            Assert.Equal(new byte[] {2}, transfers[0].DataCenterIds);
            Assert.Null(transfers[0].Error);
            Assert.Equal(new byte[] {9}, transfers[1].DataCenterIds);
            Assert.Contains("9", transfers[1].Error);
            // The expected 4 is the two replicated puts plus the same two keys sent again by the
            // transfer to data center 2.
            Assert.Equal(4, _receiverDr.GetReceiverAggregatedInMetrics("orders").EntriesReceived);
        }

        [Fact]
        public void EntryRefusedByFilterIsCountedNotSent()
        {
            // Filters are passed at node start through CacheDrEntryFilters, so the constructor's
            // nodes are dropped and a new pair is started with the filter.
            Ignition.StopAll(true);
            Start(new JalviVioPluginConfiguration {DataCenterId = 2, DrReceiverConfiguration = new DrReceiverConfiguration()});
            var sender = StartSender(new Dictionary<string, object> {{"orders", new OddKeyFilter()}});

            sender.GetOrCreateCache<int, string>("orders").Put(1, "v1");
            sender.GetOrCreateCache<int, string>("orders").Put(2, "v2");

            var metrics = sender.GetDataCenterReplication().GetSenderCacheMetrics("orders");
            // Of keys 1 and 2, one is counted as filtered and the other as sent.
            Assert.Equal((1L, 1L), (metrics.EntriesFiltered, metrics.EntriesSent));
            Assert.Equal(1, sender.GetDataCenterReplication().GetSenderAggregatedOutMetrics(2).EntriesSent);
        }

        [Fact]
        public void ResetMetricsZeroesThem()
        {
            Put(1);

            _senderDr.ResetMetrics();

            Assert.Equal(0, _senderDr.GetSenderAggregatedOutMetrics().EntriesSent);
            // ResetMetrics is expected to clear both the outgoing and the incoming sender
            // counters.
            Assert.Equal(0, _senderDr.GetSenderAggregatedInMetrics().EntriesReceived);
        }

        [Fact]
        public async Task ArgumentsAreCheckedBeforeSending()
        {
            // An empty cache name is rejected with ArgumentException rather than IgniteException.
            Assert.Throws<ArgumentException>(() => _senderDr.Pause(""));
            Assert.Throws<ArgumentException>(() => _senderDr.GetSenderOutMetrics(2, ""));
            // A transfer start given no data center ids is rejected in the same way.
            await Assert.ThrowsAsync<ArgumentException>(() => _senderDr.StartStateTransferAsync("orders"));
        }

        [Fact]
        public void OpOnCacheWithNoDrFails()
        {
            // "plain" is not among the sender's replicated caches.
            Assert.Throws<IgniteException>(() => _senderDr.GetSenderCacheStatus("plain"));
            // The sender node has no receiver configuration, so receiver metrics for "orders" are
            // not available there.
            Assert.Throws<IgniteException>(() => _senderDr.GetReceiverCacheMetrics("orders"));
        }
    }
}
