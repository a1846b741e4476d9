namespace JalviVio.Core.Security
{
    using System;
    using System.Net;

    /// <summary>
    /// Authenticated security subject.
    /// </summary>
    public interface ISecuritySubject
    {
        /// <summary>
        /// Gets the subject ID.
        /// </summary>
        Guid Id { get; }

        /// <summary>
        /// Gets the subject type.
        /// </summary>
        SecuritySubjectType Type { get; }

        /// <summary>
        /// Gets the login.
        /// </summary>
        object Login { get; }

        /// <summary>
        /// Gets the subject address.
        /// </summary>
        DnsEndPoint Address { get; }

        /// <summary>
        /// Gets the permissions.
        /// </summary>
        ISecurityPermissionSet Permissions { get; }
    }
}
