namespace JalviVio.Core.DataCenterReplication
{
    /// <summary>
    /// DR receiver load balancing mode.
    /// </summary>
    public enum DrReceiverLoadBalancingMode
    {
        /// <summary>
        /// Random node.
        /// </summary>
        Random
    }
}
