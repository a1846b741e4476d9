using JalviVio.Core.DataCenterReplication;
using JalviVio.Core.PersistentStore;
using JalviVio.Core.Product;
using JalviVio.Core.Security;

namespace JalviVio.Core
{
    /// <summary>
    /// JalviVio plugin interface.
    /// </summary>
    public interface IJalviVio
    {
        /// <summary>
        /// Gets the product interface.
        /// </summary>
        IProduct GetProduct();

        /// <summary>
        /// Gets the Data Center replication interface.
        /// </summary>
        IDataCenterReplication GetDataCenterReplication();

        /// <summary>
        /// Gets the security interface.
        /// </summary>
        ISecurity GetSecurity();

        /// <summary>
        /// Gets the snapshot interface.
        /// </summary>
        ISnapshot GetSnapshot();
    }
}
