using System.Collections.Generic;

namespace JalviVio.Core.DataCenterReplication
{
    /// <summary>
    /// Cache DR state transfer.
    /// </summary>
    public interface ICacheDrStateTransfer
    {
        /// <summary>
        /// Gets the IDs of the data centers the state is transferred to.
        /// </summary>
        ICollection<byte> DataCenterIds { get; }

        /// <summary>
        /// Gets the error that stopped the transfer, or null when it went well.
        /// </summary>
        string Error { get; }
    }
}
