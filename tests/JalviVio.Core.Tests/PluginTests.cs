using System;
using System.Collections.Generic;
using System.Linq;
using Apache.Ignite.Core;
using Apache.Ignite.Core.Common;
using Apache.Ignite.Core.Plugin;
using JalviVio.Core.PersistentStore;
using JalviVio.Core.Product;
using JalviVio.Core.Security;
using JalviVio.Server;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace JalviVio.Core.Tests
{
    /// <summary>
    /// The plug-in started on the stand-in node: product, security, snapshot.
    /// </summary>
    public class PluginTests : IDisposable
    {
        private static readonly SecurityCredentials Admin = new SecurityCredentials {Login = "admin", Password = "a"};

        private static readonly SecurityCredentials Reader = new SecurityCredentials {Login = "reader", Password = "r"};

        /// <summary>
        /// Admin gets the system AdminOps permission, and Reader gets only CacheRead on "orders".
        /// </summary>
        private static readonly IAuthenticationAclProvider Acl = new AuthenticationAclBasicProvider
        {
            Acl = new Dictionary<SecurityCredentials, ISecurityPermissionSet>
            {
                {Admin, new SecurityPermissionSet {SystemPermissions = new[] {SecurityPermission.AdminOps}}},
                {
                    Reader, new SecurityPermissionSet
                    {
                        CachePermissions = new Dictionary<string, ICollection<SecurityPermission>>
                            {{"orders", new[] {SecurityPermission.CacheRead}}}
                    }
                }
            }
        };

        public void Dispose()
        {
            Ignition.StopAll(true);
        }

        /// <summary>
        /// Starts a node of data center 1; with an authenticator when one is given.
        /// </summary>
        internal static IIgnite Start(object login, object password, IAuthenticator authenticator = null)
        {
            // The given login and password become this node's credentials, and
            // WrongPasswordStopsTheStart shows they are checked when a secured node is already
            // running.
            return Ignition.Start(new IgniteConfiguration
            {
                PluginConfigurations = new IPluginConfiguration[]
                {
                    new JalviVioPluginConfiguration
                    {
                        // Data center 1, with a relative license path that is sent as an absolute
                        // file URI under the current directory.
                        DataCenterId = 1,
                        LicenseUrl = new Uri("license.xml", UriKind.Relative),
                        Authenticator = authenticator,
                        SecurityCredentialsProvider = new SecurityCredentialsBasicProvider
                        {
                            Credentials = new SecurityCredentials {Login = login, Password = password}
                        },
                        SnapshotConfiguration = new SnapshotConfiguration()
                    }
                }
            });
        }

        private static IIgnite StartSecured()
        {
            // The admin credentials match the ACL, so this node's own subject is admin with
            // AdminOps.
            return Start("admin", "a", new PasscodeAuthenticator {AclProvider = Acl});
        }

        [Fact]
        public void PluginStartsAndAnswers()
        {
            var ignite = StartSecured();

            Assert.IsAssignableFrom<IJalviVio>(ignite.GetJalviVio());
            Assert.NotNull(ignite.GetSnapshot());
        }

        [Fact]
        public void LicenseIsRefusedWhileGracePeriodCountsDown()
        {
            var product = StartSecured().GetProduct();

            // Both updating and reading the license throw ProductLicenseException, and the read
            // error names the configured license file.
            Assert.Throws<ProductLicenseException>(() => product.UpdateLicense("any licence"));
            var ex = Assert.Throws<ProductLicenseException>(() => product.GetLicense());
            Assert.Contains("license.xml", ex.Message);
            // For a grace period G, the time left must lie between G minus two minutes and G minus
            // one minute.
            Assert.InRange(product.GetGracePeriodLeft(), ProductTarget.GracePeriod - TimeSpan.FromMinutes(2),
                ProductTarget.GracePeriod - TimeSpan.FromMinutes(1));
        }

        [Fact]
        public void AuthenticatedSubjectsCarryAclPermissions()
        {
            var security = StartSecured().GetSecurity();
            // A second node without an authenticator joins as "reader". The secured node's ACL
            // admits it, and it is listed among that node's subjects.
            Start("reader", "r");

            var subjects = security.GetAuthenticatedSubjects().ToDictionary(s => s.Login);

            Assert.Equal(new object[] {"admin", "reader"}, subjects.Keys.OrderBy(k => k));
            Assert.Equal(new[] {SecurityPermission.AdminOps}, subjects["admin"].Permissions.SystemPermissions);
            Assert.Equal(new[] {SecurityPermission.CacheRead},
                subjects["reader"].Permissions.CachePermissions["orders"]);
            // The joining node is seen as a remote node, at a port different from the admin
            // node's.
            Assert.Equal(SecuritySubjectType.RemoteNode, subjects["reader"].Type);
            Assert.NotEqual(subjects["admin"].Address.Port, subjects["reader"].Address.Port);
            Assert.Equal("reader", security.GetAuthenticatedSubject(subjects["reader"].Id).Login);
            // An unknown id gives null rather than an exception.
            Assert.Null(security.GetAuthenticatedSubject(Guid.NewGuid()));
        }

        [Fact]
        public void WrongPasswordStopsTheStart()
        {
            var security = StartSecured().GetSecurity();

            // A password that does not match the ACL makes Ignition.Start throw, and the failed
            // node is not added as a subject.
            Assert.Throws<IgniteException>(() => Start("reader", "wrong"));
            Assert.Single(security.GetAuthenticatedSubjects());
        }

        [Fact]
        public void EmptyLicenseIsRefusedBeforeSending()
        {
            // An empty license text is refused with ArgumentException, not
            // ProductLicenseException.
            Assert.Throws<ArgumentException>(() => StartSecured().GetProduct().UpdateLicense(""));
        }
    }
}
