using System;
using System.ComponentModel;
using JalviVio.Core.Binary;
using Apache.Ignite.Core.Binary;
using Apache.Ignite.Core.Impl.Common;

namespace JalviVio.Core.DataCenterReplication
{
    /// <summary>
    /// Client cache sender configuration for on-premise Data Сenter Replication.
    /// </summary>
    public class ClientCacheDrSenderConfiguration : IBinaryRawWriteable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ClientCacheDrSenderConfiguration" /> class.
        /// </summary>
        public ClientCacheDrSenderConfiguration()
        {
            // The default comes from the server-side sender configuration, so the two stay in
            // step; the DefaultValue attribute below hard-codes the same two seconds and must be
            // kept in line by hand.
            BatchSendFrequency = CacheDrSenderConfiguration.DefaultBatchSendFrequency;
            LoadBalancingMode = DrSenderLoadBalancingMode.Random;
            MaxBatches = 32;
            PreferLocalSender = true;
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        /// <param name="other">Object to copy.</param>
        public ClientCacheDrSenderConfiguration(ClientCacheDrSenderConfiguration other)
        {
            // Fails fast on a null source before any property is read.
            IgniteArgumentCheck.NotNull(other, "other");

            BatchSendFrequency = other.BatchSendFrequency;
            LoadBalancingMode = other.LoadBalancingMode;
            MaxBatches = other.MaxBatches;
            PreferLocalSender = other.PreferLocalSender;
            // MaxBackupQueueSize has no constructor default, so a fresh instance copies and writes
            // zero.
            MaxBackupQueueSize = other.MaxBackupQueueSize;
            SenderGroup = other.SenderGroup;
        }

        /// <summary>
        /// Gets or sets the maximum amount of time to store a batch before sending it to a receiver.
        /// <para />
        /// Defaults to <see cref="CacheDrSenderConfiguration.DefaultBatchSendFrequency" />.
        /// </summary>
        [DefaultValue(typeof(TimeSpan), "00:00:02")]
        public TimeSpan BatchSendFrequency { get; set; }

        /// <summary>
        /// Gets or sets the maximum number of batches to potentially to store on the receiver, more batches will be 
        /// stored in the queue until awknowledgements are as batches are transferred to the receiver.
        /// <para />
        /// Defaults to 32.
        /// </summary>
        [DefaultValue(32)]
        public int MaxBatches { get; set; }

        /// <summary>
        /// Gets or sets the maximum queue size of the shared backup queue, when the queue becomes full
        /// queue will start to drop the oldest batch.
        /// </summary>
        public int MaxBackupQueueSize { get; set; }

        /// <summary>
        /// Gets or sets destination node load balancing mode.
        /// </summary>
        [DefaultValue(DrSenderLoadBalancingMode.Random)]
        public DrSenderLoadBalancingMode LoadBalancingMode { get; set; }
        
        /// <summary>
        /// Gets or sets whether to prefer node on the same host for DR data transfer.
        /// </summary>
        [DefaultValue(true)]
        public bool PreferLocalSender { get; set; }

        /// <summary>
        /// Gets or sets sender group to use. Sender group allows to use several sender cluster nodes 
        /// for cache replication in order to increase data replication throughout. Nodes having the same 
        /// non-null sender group value are considered to be a part of the same group and will load-balance 
        /// DR handling. If there are no nodes in the group, or sender group is null, only a single node
        /// will be chosen for processing.
        /// </summary>
        public string SenderGroup { get; set; }

        /** <inheritdoc /> */
        void IBinaryRawWriteable.WriteBinary(IBinaryRawWriter writer)
        {
            // Field count that prefixes the op/value pairs; it must equal the number of pairs
            // written below, now six, or the reader falls out of step.
            writer.WriteInt(6);

            // Each field goes out as an op code followed by its value, so the reader can match by
            // code rather than by position.
            writer.WriteInt((int) Op.BatchSendFrequency);
            
            // Written as a long, so the server side has to read this value as a long.
            writer.WriteTimeSpanAsLong(BatchSendFrequency);

            writer.WriteInt((int) Op.LoadBalancingMode);
            
            // The enum goes out as its underlying int, so reordering or renumbering
            // DrSenderLoadBalancingMode changes what the server sees.
            writer.WriteInt((int) LoadBalancingMode);
            
            writer.WriteInt((int) Op.MaxBatches);
            
            writer.WriteInt(MaxBatches);
            
            writer.WriteInt((int) Op.PreferLocalSender);
            
            writer.WriteBoolean(PreferLocalSender);
            
            writer.WriteInt((int) Op.MaxBackupQueueSize);
            
            writer.WriteInt(MaxBackupQueueSize);

            writer.WriteInt((int) Op.SenderGroup);
            
            // A null group is written as a null string, which per the property docs means a single
            // node handles the cache.
            writer.WriteString(SenderGroup);
        }
        
        /// <summary>
        /// Codes are part of the wire format; renumbering them breaks the pairing with the server.
        /// </summary>
        private enum Op
        {
            BatchSendFrequency = 1,
            LoadBalancingMode = 2,
            MaxBatches = 3,
            PreferLocalSender = 4,
            MaxBackupQueueSize = 5,
            SenderGroup = 6
        }
    }
}
