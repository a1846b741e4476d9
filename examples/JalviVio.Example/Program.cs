/*
 * Starts two Ignite nodes with the JalviVio plug-in: data center 2 with a DR receiver, and data
 * center 1 with a license, passcode authentication, snapshots and a DR sender aimed at data center
 * 2. It then prints the sender's grace period and authenticated logins, puts an "orders" entry on
 * the sender and reads that key on the receiver.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Apache.Ignite.Core;
using Apache.Ignite.Core.Plugin;
using JalviVio.Core;
using JalviVio.Core.DataCenterReplication;
using JalviVio.Core.PersistentStore;
using JalviVio.Core.Security;

namespace JalviVio.Example
{
    /// <summary>
    /// Hosts the JalviVio plug-in: starts a node of data center 1 and one of data center 2 with it.
    /// </summary>
    internal static class Program
    {
        private static void Main()
        {
            var admin = new SecurityCredentials {Login = "admin", Password = "admin-secret"};
            // The same admin object is the ACL key and the sender's own credentials, and
            // DefaultAllowAll grants it every permission.
            var acl = new Dictionary<SecurityCredentials, ISecurityPermissionSet>
            {
                {admin, new SecurityPermissionSet {DefaultAllowAll = true}}
            };

            var receiverCfg = new JalviVioPluginConfiguration
            {
                DataCenterId = 2,
                DrReceiverConfiguration = new DrReceiverConfiguration()
            };
            var senderCfg = new JalviVioPluginConfiguration
            {
                DataCenterId = 1,
                LicenseUrl = new Uri("license.xml", UriKind.Relative),
                Authenticator = new PasscodeAuthenticator {AclProvider = new AuthenticationAclBasicProvider {Acl = acl}},
                SecurityCredentialsProvider = new SecurityCredentialsBasicProvider {Credentials = admin},
                SnapshotConfiguration = new SnapshotConfiguration(),
                DrSenderConfiguration = new DrSenderConfiguration
                {
                    ConnectionConfiguration = new[] {new DrSenderConnectionConfiguration {DataCenterId = 2}}
                }
            };

            try
            {
                // The receiver starts first, so data center 2 is already up when the sender
                // starts.
                var receiver = Ignition.Start(Node(receiverCfg));
                var ignite = Ignition.Start(Node(senderCfg));

                Console.WriteLine("Grace period left: {0}", ignite.GetJalviVio().GetProduct().GetGracePeriodLeft());
                Console.WriteLine("Authenticated subjects: {0}",
                    string.Join(", ", ignite.GetSecurity().GetAuthenticatedSubjects().Select(s => s.Login)));

                // The int and string types must match on both nodes, or the cache lookup on the
                // receiver fails.
                ignite.GetOrCreateCache<int, string>("orders").Put(1, "apple");
                Console.WriteLine("Data center 2 reads orders[1] = {0}",
                    receiver.GetOrCreateCache<int, string>("orders").Get(1));
            }
            finally
            {
                // Stops every node in this process and cancels running jobs, even when a step
                // above throws.
                Ignition.StopAll(true);
            }
        }

        private static IgniteConfiguration Node(JalviVioPluginConfiguration cfg)
        {
            // The plug-in configuration is the node's only setting, so all other settings are
            // Ignite defaults.
            return new IgniteConfiguration {PluginConfigurations = new IPluginConfiguration[] {cfg}};
        }
    }
}
