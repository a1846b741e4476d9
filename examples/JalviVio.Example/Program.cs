using System;
using System.Collections.Generic;
using System.Linq;
using Apache.Ignite.Core;
using Apache.Ignite.Core.Common;
using Apache.Ignite.Core.Plugin;
using JalviVio.Core;
using JalviVio.Core.PersistentStore;
using JalviVio.Core.Product;
using JalviVio.Core.Security;

namespace JalviVio.Example
{
    /// <summary>
    /// Starts nodes with the JalviVio plug-in and prints what it answers.
    /// </summary>
    internal static class Program
    {
        private static void Main()
        {
            var admin = new SecurityCredentials {Login = "admin", Password = "admin-secret"};
            var reader = new SecurityCredentials {Login = "reader", Password = "reader-secret"};
            var acl = new Dictionary<SecurityCredentials, ISecurityPermissionSet>
            {
                {
                    admin, new SecurityPermissionSet
                    {
                        DefaultAllowAll = true,
                        SystemPermissions = new[] {SecurityPermission.AdminView, SecurityPermission.AdminOps}
                    }
                },
                {
                    reader, new SecurityPermissionSet
                    {
                        CachePermissions = new Dictionary<string, ICollection<SecurityPermission>>
                            {{"orders", new[] {SecurityPermission.CacheRead}}}
                    }
                }
            };

            try
            {
                var ignite = Ignition.Start(Node(1, admin, cfg =>
                {
                    cfg.LicenseUrl = new Uri("license.xml", UriKind.Relative);
                    cfg.Authenticator = new PasscodeAuthenticator {AclProvider = new AuthenticationAclBasicProvider {Acl = acl}};
                    cfg.SnapshotConfiguration = new SnapshotConfiguration();
                }));
                Ignition.Start(Node(1, reader, cfg => { }));

                ShowProduct(ignite.GetProduct());
                ShowSecurity(ignite.GetSecurity());

                Try("Node with a wrong password",
                    () => Ignition.Start(Node(1, new SecurityCredentials {Login = "reader", Password = "guess"}, cfg => { })));
                Console.WriteLine("Snapshot: {0}", ignite.GetSnapshot() != null ? "answers" : "missing");
            }
            finally
            {
                Ignition.StopAll(true);
            }
        }

        /// <summary>
        /// A node configuration of the data center, with the node's credentials.
        /// </summary>
        private static IgniteConfiguration Node(byte dataCenterId, SecurityCredentials credentials,
            Action<JalviVioPluginConfiguration> configure)
        {
            var cfg = new JalviVioPluginConfiguration
            {
                DataCenterId = dataCenterId,
                SecurityCredentialsProvider = new SecurityCredentialsBasicProvider {Credentials = credentials}
            };
            configure(cfg);

            return new IgniteConfiguration {PluginConfigurations = new IPluginConfiguration[] {cfg}};
        }

        private static void ShowProduct(IProduct product)
        {
            Console.WriteLine("Grace period left: {0}", product.GetGracePeriodLeft());
            Try("UpdateLicense", () => product.UpdateLicense("<license/>"));
            Try("GetLicense", () => product.GetLicense());
        }

        private static void ShowSecurity(ISecurity security)
        {
            var subjects = security.GetAuthenticatedSubjects();

            Console.WriteLine("Authenticated subjects: {0}", subjects.Count);

            foreach (var s in subjects)
                Console.WriteLine("  {0} {1} at {2}:{3}, {4}", s.Login, s.Type, s.Address.Host, s.Address.Port,
                    Describe(s.Permissions));

            var first = subjects.First();
            Console.WriteLine("Subject {0}: {1}", first.Id, security.GetAuthenticatedSubject(first.Id).Login);
            Console.WriteLine("Unknown subject: {0}", security.GetAuthenticatedSubject(Guid.NewGuid()) ?? (object) "null");
        }

        private static string Describe(ISecurityPermissionSet p)
        {
            return string.Format("default allow all {0}, system [{1}], caches [{2}], tasks [{3}]", p.DefaultAllowAll,
                string.Join(", ", p.SystemPermissions), Describe(p.CachePermissions), Describe(p.TaskPermissions));
        }

        private static string Describe(IDictionary<string, ICollection<SecurityPermission>> map)
        {
            return string.Join(", ", map.Select(e => e.Key + ": " + string.Join(" ", e.Value)));
        }

        /// <summary>
        /// Runs the action and prints how it was refused.
        /// </summary>
        private static void Try(string what, Action action)
        {
            try
            {
                action();
                Console.WriteLine("{0}: accepted", what);
            }
            catch (IgniteException e)
            {
                Console.WriteLine("{0}: refused, {1}: {2}", what, e.GetType().Name, e.Message);
            }
        }
    }
}
