using System;
using System.ComponentModel;
using JalviVio.Core.Binary;
using Apache.Ignite.Core.Binary;

namespace JalviVio.Core.DataCenterReplication
{
    /// <summary>
    /// DR receiver configuration.
    /// </summary>
    public class DrReceiverConfiguration : IBinaryRawWriteable
    {
        /// <summary>
        /// Default DR update period.
        /// </summary>
        public static readonly TimeSpan DefaultIdleTimeout = TimeSpan.FromMinutes(1);

        /// <summary>
        /// Default write timeout.
        /// </summary>
        public static readonly TimeSpan DefaultWriteTimeout = TimeSpan.FromMinutes(1);

        /// <summary>
        /// Default flush frequency.
        /// </summary>
        public static readonly TimeSpan DefaultFlushFrequency = TimeSpan.FromSeconds(2);

        /// <summary>
        /// Default local data center port.
        /// </summary>
        public const int DefaultLocalInboundPort = 49000;

        /// <summary>
        /// Default no-delay flag.
        /// </summary>
        public const bool DefaultTcpNodelay = true;

        /// <summary>
        /// Default direct buffer flag.
        /// </summary>
        public const bool DefaultDirectBuffer = true;

        /// <summary>
        /// Default per-node buffer size.
        /// </summary>
        public const int DefaultPerNodeBufferSize = 1024;

        /// <summary>
        /// Default parallel operations per DR cache.
        /// </summary>
        public const int DefaultParallelLoadOperations = 16;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="DrReceiverConfiguration"/> class.
        /// </summary>
        public DrReceiverConfiguration()
        {
            // Every property starts at its published default so an untouched instance serializes
            // to the default setup.
            LocalInboundPort = DefaultLocalInboundPort;
            TcpNodelay = DefaultTcpNodelay;
            DirectBuffer = DefaultDirectBuffer;
            IdleTimeout = DefaultIdleTimeout;
            WriteTimeout = DefaultWriteTimeout;
            FlushFrequency = DefaultFlushFrequency;
            PerNodeBufferSize = DefaultPerNodeBufferSize;
            ParallelLoadOperations = DefaultParallelLoadOperations;

            // These defaults depend on the machine; with 8 processors SelectorCount is 4 and
            // WorkerThreadCount is 32.
            SelectorCount = DefaultSelectorCount;
            WorkerThreadCount = DefaultWorkerThreadCount;
        }

        /// <summary>
        /// Gets or sets the local inbound server host. Null to bind to all available local addresses.
        /// </summary>
        public string LocalInboundHost { get; set; }

        /// <summary>
        /// Gets or sets the local inbound server port.
        /// </summary>
        [DefaultValue(DefaultLocalInboundPort)]
        public int LocalInboundPort { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to enable TCP NO-DELAY flag for sockets.
        /// </summary>
        [DefaultValue(DefaultTcpNodelay)]
        public bool TcpNodelay { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to use direct buffer.
        /// </summary>
        [DefaultValue(DefaultDirectBuffer)]
        public bool DirectBuffer { get; set; }

        /// <summary>
        /// Gets or sets idle timeout for DR operations. If DR update doesn't happen during this period of time,
        /// stream will be closed.
        /// </summary>
        [DefaultValue(typeof(TimeSpan), "0:1:0")]
        public TimeSpan IdleTimeout { get; set; }

        /// <summary>
        /// Gets or sets write timeout for DR operations. Defines how much time to wait for a packet to be
        /// sent over socket.
        /// If timeout is reached, stream will be closed.
        /// </summary>
        [DefaultValue(typeof(TimeSpan), "0:1:0")]
        public TimeSpan WriteTimeout { get; set; }

        /// <summary>
        /// Gets or sets flush frequency for receiver's per-node queue.
        /// </summary>
        [DefaultValue(typeof(TimeSpan), "0:0:2")]
        public TimeSpan FlushFrequency { get; set; }

        /// <summary>
        /// Gets or sets maximum size for receiver's per-node queue. If queue reaches the given size,
        /// it will be immediately flushed to underlying channel, regardless on <see cref="FlushFrequency"/> value.
        /// </summary>
        [DefaultValue(DefaultPerNodeBufferSize)]
        public int PerNodeBufferSize { get; set; }

        /// <summary>
        /// Gets or sets amount of parallel initial data load operations that could be performed locally
        /// for a single cache.
        /// </summary>
        [DefaultValue(DefaultParallelLoadOperations)]
        public int ParallelLoadOperations { get; set; }
        
        /// <summary>
        /// DR server NIO selector count.
        /// </summary>
        public int SelectorCount { get; set; }

        /// <summary>
        /// Number of worker threads.
        /// </summary>
        public int WorkerThreadCount { get; set; }

        /// <summary>
        /// Default selector count.
        /// </summary>
        public static readonly int DefaultSelectorCount = Math.Min(4, Environment.ProcessorCount);

        /// <summary>
        /// Default worker thread count.
        /// </summary>
        public static readonly int DefaultWorkerThreadCount = Environment.ProcessorCount * 4;

        /** <inheritdoc /> */
        void IBinaryRawWriteable.WriteBinary(IBinaryRawWriter writer)
        {
            // Field order is the wire layout and must match the server reader exactly; a null host
            // is written as null, meaning bind to all local addresses.
            writer.WriteString(LocalInboundHost);
            writer.WriteInt(LocalInboundPort);
            writer.WriteBoolean(TcpNodelay);
            writer.WriteBoolean(DirectBuffer);
            // Each timeout goes out as a long; the default one minute is written in that form.
            writer.WriteTimeSpanAsLong(IdleTimeout);
            writer.WriteTimeSpanAsLong(WriteTimeout);
            writer.WriteTimeSpanAsLong(FlushFrequency);
            writer.WriteInt(PerNodeBufferSize);
            writer.WriteInt(ParallelLoadOperations);
            // The two thread settings come last; adding a field anywhere else shifts every later
            // field.
            writer.WriteInt(SelectorCount);
            writer.WriteInt(WorkerThreadCount);
        }
    }
}
