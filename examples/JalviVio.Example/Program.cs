using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Apache.Ignite.Core;
using Apache.Ignite.Core.Cache;
using Apache.Ignite.Core.Common;
using Apache.Ignite.Core.Plugin;
using JalviVio.Core;
using JalviVio.Core.DataCenterReplication;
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
                var receiver = Ignition.Start(Node(2, null, cfg => cfg.DrReceiverConfiguration = new DrReceiverConfiguration()));
                var senderCfg = Node(1, admin, cfg =>
                {
                    cfg.LicenseUrl = new Uri("license.xml", UriKind.Relative);
                    cfg.Authenticator = new PasscodeAuthenticator {AclProvider = new AuthenticationAclBasicProvider {Acl = acl}};
                    cfg.SnapshotConfiguration = new SnapshotConfiguration();
                    cfg.DrSenderConfiguration = new DrSenderConfiguration
                    {
                        CacheNames = new[] {"orders", "events"},
                        ConnectionConfiguration = new[] {new DrSenderConnectionConfiguration {DataCenterId = 2}}
                    };
                });
                senderCfg.CacheDrEntryFilters = new Dictionary<string, object> {{"events", new SkipDebugFilter()}};
                var ignite = Ignition.Start(senderCfg);
                Ignition.Start(Node(1, reader, cfg => { }));

                ShowProduct(ignite.GetProduct());
                ShowSecurity(ignite.GetSecurity());

                Try("Node with a wrong password",
                    () => Ignition.Start(Node(1, new SecurityCredentials {Login = "reader", Password = "guess"}, cfg => { })));
                Console.WriteLine("Snapshot: {0}", ignite.GetSnapshot() != null ? "answers" : "missing");

                ShowReplication(ignite, receiver);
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

        private static void ShowReplication(IIgnite ignite, IIgnite receiver)
        {
            var dr = ignite.GetDataCenterReplication();
            var orders = ignite.GetOrCreateCache<int, string>("orders");
            var events = ignite.GetOrCreateCache<int, string>("events");

            orders.Put(1, "apple");
            orders.Put(2, "pear");
            events.Put(1, "info: started");
            events.Put(2, "debug: cache warm");
            events.Put(3, "info: ready");

            dr.Pause("orders");
            orders.Put(3, "plum");
            orders.Put(4, "fig");
            Console.WriteLine("Orders paused: {0}, received meanwhile: {1}", dr.GetSenderCacheStatus("orders").Paused,
                receiver.GetDataCenterReplication().GetReceiverCacheMetrics("orders").EntriesReceived);
            dr.Resume("orders");
            Console.WriteLine("Orders paused after resume: {0}", dr.GetSenderCacheStatus("orders").Paused);

            dr.StartStateTransferAsync("orders", 2).Wait();
            dr.StartStateTransferAsync("orders", 7).Wait();

            foreach (var t in dr.GetStateTransfers("orders"))
                Console.WriteLine("State transfer to [{0}]: {1}", string.Join(", ", t.DataCenterIds), t.Error ?? "done");

            ShowMetrics(dr, receiver.GetDataCenterReplication());

            Console.WriteLine("Data center 2 holds:");
            ShowValues(receiver.GetOrCreateCache<int, string>("orders"), "orders", 4);
            ShowValues(receiver.GetOrCreateCache<int, string>("events"), "events", 3);

            dr.ResetMetrics();
            receiver.GetDataCenterReplication().ResetMetrics();
            Console.WriteLine("After ResetMetrics:");
            ShowMetrics(dr, receiver.GetDataCenterReplication());
        }

        private static void ShowMetrics(IDataCenterReplication s, IDataCenterReplication r)
        {
            Show("Sender cache orders", s.GetSenderCacheMetrics("orders"));
            Show("Sender cache events", s.GetSenderCacheMetrics("events"));
            Show("Sender in, orders", s.GetSenderInMetrics("orders"));
            Show("Sender in, all caches", s.GetSenderAggregatedInMetrics());
            Show("Sender out to 2, orders", s.GetSenderOutMetrics(2, "orders"));
            Show("Sender out to 2, all caches", s.GetSenderAggregatedOutMetrics(2));
            Show("Sender out, events", s.GetSenderAggregatedOutMetrics("events"));
            Show("Sender out, all", s.GetSenderAggregatedOutMetrics());
            Show("Receiver cache orders", r.GetReceiverCacheMetrics("orders"));
            Show("Receiver in from 1, orders", r.GetReceiverInMetrics(1, "orders"));
            Show("Receiver in from 1, all caches", r.GetReceiverAggregatedInMetrics(1));
            Show("Receiver in, events", r.GetReceiverAggregatedInMetrics("events"));
            Show("Receiver in, all", r.GetReceiverAggregatedInMetrics());
            Show("Receiver out, orders", r.GetReceiverOutMetrics("orders"));
            Show("Receiver out, all", r.GetReceiverAggregatedOutMetrics());
        }

        /// <summary>
        /// Prints every property of the metrics.
        /// </summary>
        private static void Show(string what, object metrics)
        {
            Console.WriteLine("  {0}: {1}", what, string.Join(", ", metrics.GetType().GetProperties()
                .Select(p => string.Format(CultureInfo.InvariantCulture, "{0} {1:0.#}", p.Name, p.GetValue(metrics)))));
        }

        private static void ShowValues(ICache<int, string> cache, string name, int count)
        {
            for (var key = 1; key <= count; key++)
            {
                try
                {
                    Console.WriteLine("  {0}[{1}] = {2}", name, key, cache.Get(key));
                }
                catch (KeyNotFoundException)
                {
                    Console.WriteLine("  {0}[{1}] not replicated", name, key);
                }
            }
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

    /// <summary>
    /// Replicates every event but debug ones.
    /// </summary>
    internal sealed class SkipDebugFilter : ICacheDrEntryFilter
    {
        public bool Invoke(ICacheDrEntry entry)
        {
            return !((string) entry.Value).StartsWith("debug", StringComparison.Ordinal);
        }
    }
}
