namespace JalviVio.Core.DataCenterReplication
{
    /// <summary>
    /// DR sender load balancing mode.
    /// </summary>
    public enum DrSenderLoadBalancingMode
    {
        /// <summary>
        /// Random node.
        /// </summary>
        Random
    }
}
