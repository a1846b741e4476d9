using System;
using System.Collections.Generic;
using System.ComponentModel;
using JalviVio.Core.Binary;
using Apache.Ignite.Core.Binary;

namespace JalviVio.Core.DataCenterReplication
{
    /// <summary>
    /// DR sender node configuration.
    /// </summary>
    public class DrSenderConfiguration : IBinaryRawWriteable
    {
        /// <summary>
        /// Default health check frequency.
        /// </summary>
        public static readonly TimeSpan DefaultHealthCheckFrequency = TimeSpan.FromSeconds(2);

        /// <summary>
        /// Default system request timeout.
        /// </summary>
        public static readonly TimeSpan DefaultSystemRequestTimeout = TimeSpan.FromSeconds(5);

        /// <summary>
        /// Default read timeout.
        /// </summary>
        public static readonly TimeSpan DefaultReadTimeout = TimeSpan.FromSeconds(5);

        /// <summary>
        /// Default maximum number of failed connect attempts.
        /// </summary>
        public const int DefaultMaxFailedConnectAttempts = 5;

        /// <summary>
        /// Default maximum number of errors before the channel is reconnected.
        /// </summary>
        public const int DefaultMaxErrors = 10;

        /// <summary>
        /// Default value for failed connection reset timeout.
        /// </summary>
        public static readonly TimeSpan DefaultReconnectOnFailureTimeout = TimeSpan.FromSeconds(5);

        /// <summary>
        /// Default maximum batch queue size.
        /// </summary>
        public const int DefaultMaxQueueSize = 100;

        /// <summary>
        /// Initializes a new instance of the <see cref="DrSenderConfiguration"/> class.
        /// </summary>
        public DrSenderConfiguration()
        {
            MaxFailedConnectAttempts = DefaultMaxFailedConnectAttempts;
            MaxErrors = DefaultMaxErrors;
            HealthCheckFrequency = DefaultHealthCheckFrequency;
            SystemRequestTimeout = DefaultSystemRequestTimeout;
            ReadTimeout = DefaultReadTimeout;
            MaxQueueSize = DefaultMaxQueueSize;
            ReconnectOnFailureTimeout = DefaultReconnectOnFailureTimeout;
        }
        
        /// <summary>
        /// Gets or sets receiver configurations.
        /// </summary>
        public ICollection<DrSenderConnectionConfiguration> ConnectionConfiguration { get; set; }

        /// <summary>
        /// Gets or sets maximum number of connect attempts before sending a batch to remote data center.
        /// <para />
        /// Defaults to <see cref="DefaultMaxFailedConnectAttempts"/>. Negative values or <c>0</c> mean infinite number
        /// of reconnect attempts.
        /// </summary>
        [DefaultValue(DefaultMaxFailedConnectAttempts)]
        public int MaxFailedConnectAttempts { get; set; }

        /// <summary>
        /// Gets or sets maximum number of errors before the connection channel will be reset.
        /// <para />
        /// Defaults to <see cref="DefaultMaxErrors"/>
        /// </summary>
        [DefaultValue(DefaultMaxErrors)]
        public int MaxErrors { get; set; }

        /// <summary>
        /// Gets or sets frequency of health checks for receiver connections.
        /// <para />
        /// Defaults to <see cref="DefaultHealthCheckFrequency"/>
        /// </summary>
        [DefaultValue(typeof(TimeSpan), "0:0:2")]
        public TimeSpan HealthCheckFrequency { get; set; }

        /// <summary>
        /// Gets or sets timeout for handshake requests on sender-to-receiver connections.
        /// <para />
        /// Defaults to <see cref="DefaultSystemRequestTimeout"/>
        /// </summary>
        [DefaultValue(typeof(TimeSpan), "0:0:5")]
        public TimeSpan SystemRequestTimeout { get; set; }

        /// <summary>
        /// Gets or sets timeout for incoming data stream operations.
        /// <para />
        /// Defaults to <see cref="DefaultReadTimeout"/>
        /// </summary>
        [DefaultValue(typeof(TimeSpan), "0:0:5")]
        public TimeSpan ReadTimeout { get; set; }

        /// <summary>
        /// Gets or sets maximum size of DR batch queue on sender/receiver. If this queue size is reached, sender or 
        /// receiver will exert back pressure on calling threads.
        /// <para />
        /// Defaults to <see cref="DefaultMaxQueueSize"/>
        /// </summary>
        [DefaultValue(DefaultMaxQueueSize)]
        public int MaxQueueSize { get; set; }
        
        /// <summary>
        /// Gets or sets timeout after which sender-to-receiver channel is reset and reconnected on
        /// a communication exception. Zero means no reset will happen automatically.
        /// <para />
        /// Defaults to <see cref="DefaultReconnectOnFailureTimeout"/>
        /// </summary>
        [DefaultValue(typeof(TimeSpan), "0:0:5")]
        public TimeSpan ReconnectOnFailureTimeout { get; set; }

        /// <summary>
        /// Cache names.
        /// </summary>
        public ICollection<string> CacheNames { get; set; }

        /// <summary>
        /// Sender groups.
        /// </summary>
        public ICollection<string> SenderGroups { get; set; }

        /// <summary>
        /// Socket send buffer size.
        /// </summary>
        public int SocketSendBufferSize { get; set; }

        /// <summary>
        /// Socket receive buffer size.
        /// </summary>
        public int SocketReceiveBufferSize { get; set; }

        /** <inheritdoc /> */
        void IBinaryRawWriteable.WriteBinary(IBinaryRawWriter writer)
        {
            // A null ConnectionConfiguration, CacheNames or SenderGroups list is handed to
            // WriteCollection as it is; items of the first list are written through WriteNullable,
            // so null entries are allowed there.
            writer.WriteCollection(ConnectionConfiguration, (w, c) => w.WriteNullable(c));
            writer.WriteCollection(CacheNames, (w, s) => w.WriteString(s));
            // Order is neither alphabetical nor the property order and must match the server
            // reader field by field.
            writer.WriteTimeSpanAsLong(HealthCheckFrequency);
            writer.WriteInt(MaxErrors);
            writer.WriteInt(MaxFailedConnectAttempts);
            writer.WriteInt(MaxQueueSize);
            writer.WriteTimeSpanAsLong(ReadTimeout);
            writer.WriteTimeSpanAsLong(ReconnectOnFailureTimeout);
            // Receive goes before send here, the reverse of the property order; swapping them
            // swaps the two buffer sizes on the server.
            writer.WriteInt(SocketReceiveBufferSize);
            writer.WriteInt(SocketSendBufferSize);
            writer.WriteTimeSpanAsLong(SystemRequestTimeout);
            // Sender groups come last, after the system timeout.
            writer.WriteCollection(SenderGroups, (w, s) => w.WriteString(s));
        }
    }
}
