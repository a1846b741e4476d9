using System.Collections.Generic;
using System.Threading.Tasks;

namespace JalviVio.Core.DataCenterReplication
{
    /// <summary>
    /// Data center replication facade.
    /// </summary>
    public interface IDataCenterReplication
    {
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
        Task StartStateTransferAsync(string cacheName, params byte[] dataCenterIds);

        /// <summary>
        /// Get state transfer information for every data center registered on the sender for particular cache.
        /// </summary>
        /// <param name="cacheName">Cache name.</param>
        ICollection<ICacheDrStateTransfer> GetStateTransfers(string cacheName);

        /// <summary>
        /// Pause cache replication. Events are queued until the replication is resumed.
        /// </summary>
        /// <param name="cacheName">Cache name.</param>
        void Pause(string cacheName);

        /// <summary>
        /// Resume cache replication.
        /// </summary>
        /// <param name="cacheName">Cache name.</param>
        void Resume(string cacheName);

        /// <summary>
        /// Gets the sender cache state.
        /// </summary>
        /// <param name="cacheName">Name of the cache.</param>
        /// <returns>
        /// DR cache state.
        /// </returns>
        ICacheDrStatus GetSenderCacheStatus(string cacheName);

        /// <summary>
        /// Get metrics for outbound cache replication for the given cache name.
        /// </summary>
        /// <param name="cacheName">Cache name.</param>
        ICacheDrSenderMetrics GetSenderCacheMetrics(string cacheName);

        /// <summary>
        /// Get metrics for inbound cache replication for the given cache name.
        /// </summary>
        /// <param name="cacheName">Cache name.</param>
        ICacheDrReceiverMetrics GetReceiverCacheMetrics(string cacheName);

        /// <summary>
        /// Get metrics for inbound cache replication for the given cache name.
        /// </summary>
        /// <param name="cacheName">Cache name.</param>
        IDrSenderInMetrics GetSenderInMetrics(string cacheName);

        /// <summary>
        /// Get aggregated metrics for inbound cache replication.
        /// </summary>
        IDrSenderInMetrics GetSenderAggregatedInMetrics();

        /// <summary>
        /// Get metrics for outbound cache replication for the given cache name.
        /// </summary>
        /// <param name="destDataCenterId">Destination data center ID.</param>
        /// <param name="cacheName">Cache name.</param>
        IDrSenderOutMetrics GetSenderOutMetrics(byte destDataCenterId, string cacheName);

        /// <summary>
        /// Get aggregated metrics for outbound cache replication to the given data center ID.
        /// </summary>
        /// <param name="destDataCenterId">Destination data center ID.</param>
        IDrSenderOutMetrics GetSenderAggregatedOutMetrics(byte destDataCenterId);

        /// <summary>
        /// Get aggregated metrics for outbound cache replication for the given cache name.
        /// </summary>
        /// <param name="cacheName">Cache name.</param>
        IDrSenderOutMetrics GetSenderAggregatedOutMetrics(string cacheName);

        /// <summary>
        /// Get aggregated metrics for outbound cache replication for all caches and all data centers.
        /// </summary>
        IDrSenderOutMetrics GetSenderAggregatedOutMetrics();

        /// <summary>
        /// Get metrics for inbound cache replication for the given cache name.
        /// </summary>
        /// <param name="srcDataCenterId">Source data center ID.</param>
        /// <param name="cacheName">Cache name.</param>
        IDrReceiverInMetrics GetReceiverInMetrics(byte srcDataCenterId, string cacheName);

        /// <summary>
        /// Get aggregated metrics for inbound cache replication from the given data center ID.
        /// </summary>
        /// <param name="srcDataCenterId">Source data center ID.</param>
        IDrReceiverInMetrics GetReceiverAggregatedInMetrics(byte srcDataCenterId);

        /// <summary>
        /// Get aggregated metrics for inbound cache replication for the given cache name.
        /// </summary>
        /// <param name="cacheName">Cache name.</param>
        IDrReceiverInMetrics GetReceiverAggregatedInMetrics(string cacheName);

        /// <summary>
        /// Get aggregated metrics for inbound cache replication for all caches and all data centers.
        /// </summary>
        IDrReceiverInMetrics GetReceiverAggregatedInMetrics();

        /// <summary>
        /// Get metrics for outbound cache replication for the given cache name.
        /// </summary>
        /// <param name="cacheName">Cache name.</param>
        IDrReceiverOutMetrics GetReceiverOutMetrics(string cacheName);

        /// <summary>
        /// Get aggregated metrics for outbound cache replication for all caches and all data centers.
        /// </summary>
        IDrReceiverOutMetrics GetReceiverAggregatedOutMetrics();

        /// <summary>
        /// Clear per-cache and aggregated metrics.
        /// </summary>
        void ResetMetrics();
    }
}
