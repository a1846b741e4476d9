using System;
using System.Collections.Generic;
using System.ComponentModel;
using JalviVio.Core.Binary;
using Apache.Ignite.Core.Binary;
using Apache.Ignite.Core.Impl.Common;

namespace JalviVio.Core.DataCenterReplication
{
    /// <summary>
    /// DR receiver connection configuration.
    /// </summary>
    public class DrSenderConnectionConfiguration : IBinaryRawWriteable
    {
        /// <summary>
        /// Default load balancing mode.
        /// </summary>
        public const DrReceiverLoadBalancingMode DefaultLoadBalancingMode = DrReceiverLoadBalancingMode.Random;
        
        /// <summary>
        /// Defaul await acknowledge.
        /// </summary>
        public const bool DefaultAwaitAcknowledge = true;
            
        /// <summary>
        /// Initializes a new instance of the <see cref="DrSenderConnectionConfiguration"/> class.
        /// </summary>
        public DrSenderConnectionConfiguration()
        {
            // Both defaults come from the public constants so that the DefaultValue attributes and
            // the constructor agree.
            LoadBalancingMode = DefaultLoadBalancingMode;
            AwaitAcknowledge = DefaultAwaitAcknowledge;
        }

        /// <summary>
        /// Gets or sets connection data center IDs.
        /// </summary>
        public byte DataCenterId { get; set; }

        /// <summary>
        /// Gets or sets receiver node addresses to communicate with. Can either be IP address with port (e.g. 127.0.0.1:49001)
        /// or in URL form (e.g. tcp://127.0.0.1:49001).
        /// </summary>
        public ICollection<string> ReceiverAddresses { get; set; }

        /// <summary>
        /// Gets or sets local outbound host to be used for TCP client connections. When not set, the system picks
        /// default TCP outbound local host and port.
        /// </summary>
        public string LocalOutboundAddress { get; set; }

        /// <summary>
        /// Gets or sets load balancing mode to be used in case of multiple <see cref="ReceiverAddresses"/>.
        /// </summary>
        [DefaultValue(DefaultLoadBalancingMode)]
        public DrReceiverLoadBalancingMode LoadBalancingMode { get; set; }

        /// <summary>
        /// Gets or sets list of data center IDs which should not be transferred to the desired remote data center.
        /// Useful to avoid sending entries from other remote data centers in case the cluster it tightly connected via
        /// DR, or all-to-all DR topology is used.
        /// </summary>
        public ICollection<byte> IgnoredDataCenterIds { get; set;  }

        /// <summary>
        /// Gets or sets a value indicating whether to wait for DR batches acknowledge from destination data center before sending another batch.
        /// </summary>
        [DefaultValue(DefaultAwaitAcknowledge)]
        public bool AwaitAcknowledge { get; set; }
        
        /** <inheritdoc /> */
        void IBinaryRawWriteable.WriteBinary(IBinaryRawWriter writer)
        {
            // Field order is part of the wire format: id, addresses, local address, mode, ignored
            // ids, ack flag.
            writer.WriteByte(DataCenterId);
            writer.WriteCollection(ReceiverAddresses, (w, s) => w.WriteString(s));
            writer.WriteString(LocalOutboundAddress);
            // The enum is sent as its int value, so changing DrReceiverLoadBalancingMode numbering
            // changes what the server sees.
            writer.WriteInt((int)LoadBalancingMode);
            writer.WriteCollection(IgnoredDataCenterIds, (w, b) => w.WriteByte(b));
            writer.WriteBoolean(AwaitAcknowledge);
        }
    }
}
