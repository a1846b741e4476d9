using System;

namespace JalviVio.Core.Product
{
    /// <summary>
    /// Product license.
    /// </summary>
    public interface IProductLicense
    {
        /// <summary>
        /// Gets the license version.
        /// </summary>
        string Version { get; }

        /// <summary>
        /// Gets the license ID.
        /// </summary>
        Guid Id { get; }

        /// <summary>
        /// Gets the regular expression of the versions the license applies to.
        /// </summary>
        string VersionRegexp { get; }

        /// <summary>
        /// Gets the issue date.
        /// </summary>
        DateTime IssueDate { get; }

        /// <summary>
        /// Gets the maintenance time.
        /// </summary>
        int MaintenanceTime { get; }

        /// <summary>
        /// Gets the issuing organization.
        /// </summary>
        string IssueOrganization { get; }

        /// <summary>
        /// Gets the user organization.
        /// </summary>
        string UserOrganization { get; }

        /// <summary>
        /// Gets the license note.
        /// </summary>
        string LicenseNote { get; }

        /// <summary>
        /// Gets the user web site.
        /// </summary>
        string UserWww { get; }

        /// <summary>
        /// Gets the user e-mail.
        /// </summary>
        string UserEmail { get; }

        /// <summary>
        /// Gets the user name.
        /// </summary>
        string UserName { get; }

        /// <summary>
        /// Gets the expiration date.
        /// </summary>
        DateTime ExpireDate { get; }

        /// <summary>
        /// Gets the maximum number of nodes.
        /// </summary>
        int MaxNodes { get; }

        /// <summary>
        /// Gets the maximum number of computers.
        /// </summary>
        int MaxComputers { get; }

        /// <summary>
        /// Gets the maximum number of CPUs.
        /// </summary>
        int MaxCpus { get; }

        /// <summary>
        /// Gets the maximum uptime.
        /// </summary>
        TimeSpan MaxUptime { get; }
    }
}
