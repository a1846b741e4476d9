using System;

namespace JalviVio.Core.DataCenterReplication
{
    /// <summary>
    /// Cache DR sender configuration.
    /// </summary>
    public class CacheDrSenderConfiguration
    {
        /// <summary>
        /// Default batch send frequency.
        /// </summary>
        public static readonly TimeSpan DefaultBatchSendFrequency = TimeSpan.FromSeconds(2);
    }
}
