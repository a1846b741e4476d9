namespace JalviVio.Core.Security
{
    using System.Collections.Generic;

    /// <summary>
    /// Security permission set.
    /// </summary>
    public interface ISecurityPermissionSet
    {
        /// <summary>
        /// Gets a value indicating whether everything not listed is allowed.
        /// </summary>
        bool DefaultAllowAll { get; }

        /// <summary>
        /// Gets the permissions by task name.
        /// </summary>
        IDictionary<string, ICollection<SecurityPermission>> TaskPermissions { get; }

        /// <summary>
        /// Gets the permissions by cache name.
        /// </summary>
        IDictionary<string, ICollection<SecurityPermission>> CachePermissions { get; }

        /// <summary>
        /// Gets the system permissions.
        /// </summary>
        ICollection<SecurityPermission> SystemPermissions { get; }
    }
}
