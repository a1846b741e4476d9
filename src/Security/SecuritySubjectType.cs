namespace JalviVio.Core.Security
{
    /// <summary>
    /// Security subject type.
    /// </summary>
    public enum SecuritySubjectType
    {
        /// <summary>
        /// Remote node.
        /// </summary>
        RemoteNode = 0,

        /// <summary>
        /// Remote client.
        /// </summary>
        RemoteClient = 1
    }
}
