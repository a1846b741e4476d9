namespace JalviVio.Core.Security
{
    using System.Collections.Generic;

    /// <summary>
    /// Simple ACL provider based on dictionary.
    /// </summary>
    public class AuthenticationAclBasicProvider : IAuthenticationAclProvider
    {
        /// <summary>
        /// Gets or sets the ACL.
        /// </summary>
        public IDictionary<SecurityCredentials, ISecurityPermissionSet> Acl { get; set; }
    }
}
