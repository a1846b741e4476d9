namespace JalviVio.Core.Security
{
    /// <summary>
    /// Security permission, in the server's order.
    /// </summary>
    public enum SecurityPermission
    {
        /// <summary>
        /// Cache read.
        /// </summary>
        CacheRead,

        /// <summary>
        /// Cache put.
        /// </summary>
        CachePut,

        /// <summary>
        /// Cache remove.
        /// </summary>
        CacheRemove,

        /// <summary>
        /// Task execute.
        /// </summary>
        TaskExecute,

        /// <summary>
        /// Task cancel.
        /// </summary>
        TaskCancel,

        /// <summary>
        /// Events enable.
        /// </summary>
        EventsEnable,

        /// <summary>
        /// Events disable.
        /// </summary>
        EventsDisable,

        /// <summary>
        /// Admin view.
        /// </summary>
        AdminView,

        /// <summary>
        /// Admin query.
        /// </summary>
        AdminQuery,

        /// <summary>
        /// Admin cache.
        /// </summary>
        AdminCache,

        /// <summary>
        /// Admin ops.
        /// </summary>
        AdminOps,

        /// <summary>
        /// Service deploy.
        /// </summary>
        ServiceDeploy,

        /// <summary>
        /// Service cancel.
        /// </summary>
        ServiceCancel,

        /// <summary>
        /// Service invoke.
        /// </summary>
        ServiceInvoke
    }
}
