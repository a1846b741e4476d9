using System.Collections.Generic;
using System.Threading.Tasks;
using Apache.Ignite.Core.Binary;
using Apache.Ignite.Core.Impl.Common;
using Apache.Ignite.Core.Interop;

namespace JalviVio.Core.DataCenterReplication
{
    /// <summary>
    /// Data center replication facade.
    /// </summary>
    internal sealed class DataCenterReplication : IDataCenterReplication
    {
        /// <summary>
        /// Op codes.
        /// </summary>
        private enum Op
        {
            /// <summary>
            /// Values are sent as the operation id to the platform target and must match the
            /// server's numbering; a gap or reorder silently calls a different operation.
            /// </summary>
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

        /** Target.*/
        private readonly IPlatformTarget _target;

        /// <summary>
        /// Initializes a new instance of the <see cref="DataCenterReplication"/> class.
        /// <para />
        /// Warning! Internal API. Incompatible changes may occur.
        /// </summary>
        /// <param name="target">The target.</param>
        public DataCenterReplication(IPlatformTarget target)
        {
            // Every call below goes through this target; a null target is not rejected here and
            // only fails on first use.
            _target = target;
        }

        /// <summary>
        /// Start data center replication state transfer for particular cache. This mode disables ordinary DR event
        /// forwarding for the cache, and works only during state transfer. If there are topology changes or
        /// connectivity issues with target data centers, or an error happens during state transfer process, 
        /// the process stops and <see cref="ICacheDrStateTransfer.Error" /> field is set for the relevant cache state 
        /// transfer. Simultaneous state transfers on system caches are prohibited.
        /// </summary>
        /// <param name="cacheName">Cache name.</param>
        /// <param name="dataCenterIds">Receiver data center IDs.</param>
        /// <returns>Task for asynchronous operation.</returns>
        public Task StartStateTransferAsync(string cacheName, params byte[] dataCenterIds)
        {
            // Both checks run before anything is sent, so an empty name or an empty id list never
            // reaches the server.
            IgniteArgumentCheck.NotNullOrEmpty(cacheName, "cacheName");
            // A null array is not caught by this check and throws on the Length access instead.
            IgniteArgumentCheck.Ensure(dataCenterIds.Length > 0, "dataCenterIds", "dataCenterIds should not be empty");

            return _target.DoOutOpAsync<object>((int)Op.StartTransfer, w =>
            {
                w.WriteString(cacheName);
                // Count first, then one byte per id; duplicate ids are sent as given.
                w.WriteInt(dataCenterIds.Length);

                foreach (byte dataCenterId in dataCenterIds)
                    w.WriteByte(dataCenterId);
            }, null);
        }
        
        /// <summary>
        /// Get state transfer information for every data center registered on the sender for particular cache.
        /// </summary>
        /// <param name="cacheName">Cache name.</param>
        public ICollection<ICacheDrStateTransfer> GetStateTransfers(string cacheName)
        {
            IgniteArgumentCheck.NotNullOrEmpty(cacheName, "cacheName");
            
            return _target.InStreamOutStream(
                (int)Op.GetTransfers, w => w.WriteString(cacheName),
                r =>
                {
                    // The server writes the count first; each CacheDrStateTransfer then reads its
                    // own fields in order from the same reader.
                    ICacheDrStateTransfer[] res = new ICacheDrStateTransfer[r.ReadInt()];

                    for (int i = 0; i < res.Length; ++i)
                        res[i] = new CacheDrStateTransfer(r);

                    return res;
                });
        }

        /// <summary>
        /// Pause cache replication. Events are queued until the replication is resumed.
        /// </summary>
        /// <param name="cacheName">Cache name.</param>
        public void Pause(string cacheName)
        {
            IgniteArgumentCheck.NotNullOrEmpty(cacheName, "cacheName");

            // The returned long is ignored; only completion or a thrown error matters.
            _target.InStreamOutLong((int)Op.Pause, 
                w => w.WriteString(cacheName));
        }

        /// <summary>
        /// Resume cache replication.
        /// </summary>
        /// <param name="cacheName">Cache name.</param>
        public void Resume(string cacheName)
        {
            IgniteArgumentCheck.NotNullOrEmpty(cacheName, "cacheName");

            _target.InStreamOutLong((int)Op.Resume, 
                w => w.WriteString(cacheName));
        }
        
        /// <summary>
        /// Gets the sender cache state.
        /// </summary>
        /// <param name="cacheName">Name of the cache.</param>
        /// <returns>
        /// DR cache state.
        /// </returns>
        public ICacheDrStatus GetSenderCacheStatus(string cacheName)
        {
            IgniteArgumentCheck.NotNullOrEmpty(cacheName, "cacheName");

            // The status arrives as a long and is cut to a byte, so only the low eight bits choose
            // the CacheDrStatus instance.
            return CacheDrStatus.GetInstance((byte) _target.InStreamOutLong((int) Op.SenderCacheStatus,
                w => w.WriteString(cacheName)));
        }

        /// <summary>
        /// Get metrics for outbound cache replication for the given cache name.
        /// </summary>
        /// <param name="cacheName">Cache name.</param>
        public ICacheDrSenderMetrics GetSenderCacheMetrics(string cacheName)
        {
            IgniteArgumentCheck.NotNullOrEmpty(cacheName, "cacheName");

            // The reader callback must consume exactly the fields the server writes for this op,
            // in order.
            return _target.InStreamOutStream((int)Op.SenderCacheMetrics, 
                w => w.WriteString(cacheName),
                s => new CacheDrSenderMetrics(s));
        }

        /// <summary>
        /// Get metrics for inbound cache replication for the given cache name.
        /// </summary>
        /// <param name="cacheName">Cache name.</param>
        public ICacheDrReceiverMetrics GetReceiverCacheMetrics(string cacheName)
        {
            IgniteArgumentCheck.NotNullOrEmpty(cacheName, "cacheName");

            return _target.InStreamOutStream((int)Op.ReceiverCacheMetrics,
                w => w.WriteString(cacheName),
                s => new CacheDrReceiverMetrics(s));
        }
        
        /// <summary>
        /// Get metrics for inbound cache replication for the given cache name.
        /// </summary>
        /// <param name="cacheName">Cache name.</param>
        public IDrSenderInMetrics GetSenderInMetrics(string cacheName)
        {
            IgniteArgumentCheck.NotNullOrEmpty(cacheName, "cacheName");

            return _target.InStreamOutStream((int)Op.SenderInMetrics,
                w => w.WriteString(cacheName),
                s => new DrSenderInMetrics(s));
        }

        /// <summary>
        /// Get aggregated metrics for inbound cache replication.
        /// </summary>
        public IDrSenderInMetrics GetSenderAggregatedInMetrics()
        {
            // No argument is written; the aggregate covers every cache.
            return _target.OutStream((int)Op.SenderAggregatedInMetrics, r => new DrSenderInMetrics(r));
        }

        /// <summary>
        /// Get metrics for outbound cache replication for the given cache name.
        /// </summary>
        /// <param name="destDataCenterId">Destination data center ID.</param>
        /// <param name="cacheName">Cache name.</param>
        public IDrSenderOutMetrics GetSenderOutMetrics(byte destDataCenterId, string cacheName)
        {
            IgniteArgumentCheck.NotNullOrEmpty(cacheName, "cacheName");

            return _target.InStreamOutStream((int) Op.SenderOutMetrics,
                w =>
                {
                    // Data center id goes before the cache name; the server reads in this order.
                    w.WriteByte(destDataCenterId);
                    w.WriteString(cacheName);
                }, 
                r => new DrSenderOutMetrics(r));
        }

        /// <summary>
        /// Get aggregated metrics for outbound cache replication to the given data center ID.
        /// </summary>
        /// <param name="destDataCenterId">Destination data center ID.</param>
        public IDrSenderOutMetrics GetSenderAggregatedOutMetrics(byte destDataCenterId)
        {
            // This overload and the cache-name overload use different op codes, because the
            // argument type alone cannot tell the server which filter to apply.
            return _target.InStreamOutStream((int) Op.SenderAggregatedOutMetricsDc,
                w => w.WriteByte(destDataCenterId), 
                r => new DrSenderOutMetrics(r));
        }
        
        /// <summary>
        /// Get aggregated metrics for outbound cache replication for the given cache name.
        /// </summary>
        /// <param name="cacheName">Cache name.</param>
        public IDrSenderOutMetrics GetSenderAggregatedOutMetrics(string cacheName)
        {
            IgniteArgumentCheck.NotNullOrEmpty(cacheName, "cacheName");

            return _target.InStreamOutStream((int) Op.SenderAggregatedOutMetricsCache,
                w => w.WriteString(cacheName), r => new DrSenderOutMetrics(r));
        }
        
        /// <summary>
        /// Get aggregated metrics for outbound cache replication for all caches and all data centers.
        /// </summary>
        public IDrSenderOutMetrics GetSenderAggregatedOutMetrics()
        {
            // The parameterless overload sends nothing and aggregates over all caches and data
            // centers.
            return _target.OutStream((int)Op.SenderAggregatedOutMetrics, r => new DrSenderOutMetrics(r));
        }

        /// <summary>
        /// Get metrics for inbound cache replication for the given cache name.
        /// </summary>
        /// <param name="srcDataCenterId">Source data center ID.</param>
        /// <param name="cacheName">Cache name.</param>
        public IDrReceiverInMetrics GetReceiverInMetrics(byte srcDataCenterId, string cacheName)
        {
            IgniteArgumentCheck.NotNullOrEmpty(cacheName, "cacheName");

            return _target.InStreamOutStream((int)Op.ReceiverInMetrics,
                w =>
                {
                    // Source id precedes the cache name, the same layout the sender out-metrics
                    // use.
                    w.WriteByte(srcDataCenterId);
                    w.WriteString(cacheName);
                },
                r => new DrReceiverInMetrics(r));
        }

        /// <summary>
        /// Get aggregated metrics for inbound cache replication from the given data center ID.
        /// </summary>
        /// <param name="srcDataCenterId">Source data center ID.</param>
        public IDrReceiverInMetrics GetReceiverAggregatedInMetrics(byte srcDataCenterId)
        {
            // A byte argument picks the per-data-center aggregate; the string overload below picks
            // the per-cache one.
            return _target.InStreamOutStream((int)Op.ReceiverAggregatedInMetricsDc,
                w => w.WriteByte(srcDataCenterId), r => new DrReceiverInMetrics(r));
        }

        /// <summary>
        /// Get aggregated metrics for inbound cache replication for the given cache name.
        /// </summary>
        /// <param name="cacheName">Cache name.</param>
        public IDrReceiverInMetrics GetReceiverAggregatedInMetrics(string cacheName)
        {
            IgniteArgumentCheck.NotNullOrEmpty(cacheName, "cacheName");

            return _target.InStreamOutStream((int)Op.ReceiverAggregatedInMetricsCache,
                w => w.WriteString(cacheName), r => new DrReceiverInMetrics(r));
        }

        /// <summary>
        /// Get aggregated metrics for inbound cache replication for all caches and all data centers.
        /// </summary>
        public IDrReceiverInMetrics GetReceiverAggregatedInMetrics()
        {
            return _target.OutStream((int)Op.ReceiverAggregatedInMetrics, r => new DrReceiverInMetrics(r));
        }

        /// <summary>
        /// Get metrics for outbound cache replication for the given cache name.
        /// </summary>
        /// <param name="cacheName">Cache name.</param>
        public IDrReceiverOutMetrics GetReceiverOutMetrics(string cacheName)
        {
            IgniteArgumentCheck.NotNullOrEmpty(cacheName, "cacheName");

            return _target.InStreamOutStream((int)Op.ReceiverOutMetrics,
                w => w.WriteString(cacheName),
                r => new DrReceiverOutMetrics(r));
        }
        
        /// <summary>
        /// Get aggregated metrics for outbound cache replication for all caches and all data centers.
        /// </summary>
        public IDrReceiverOutMetrics GetReceiverAggregatedOutMetrics()
        {
            return _target.OutStream((int)Op.ReceiverAggregatedOutMetrics, r => new DrReceiverOutMetrics(r));
        }
        
        /// <summary>
        /// Clear per-cache and aggregated metrics.
        /// </summary>
        public void ResetMetrics()
        {
            // The argument and the result carry no meaning for this operation.
            _target.InLongOutLong((int)Op.ResetMetrics, 0);
        }
    }
}
