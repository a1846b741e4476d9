namespace JalviVio.Core.Security
{
    using System.Collections.Generic;

    /// <summary>
    /// Authentication ACL provider.
    /// </summary>
    public interface IAuthenticationAclProvider
    {
        /// <summary>
        /// Gets the ACL: credentials and the permissions they grant.
        /// </summary>
        IDictionary<SecurityCredentials, ISecurityPermissionSet> Acl { get; }
    }
}
