// Stand-in for the plug-in's server half (a Java plug-in inside the node), which no registry here serves:
// reads the plug-in configuration, lets the node into its cluster and hands out the feature targets.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Apache.Ignite.Core;
using Apache.Ignite.Core.Common;
using Apache.Ignite.Core.Impl;
using Apache.Ignite.Core.Impl.Binary;
using Apache.Ignite.Core.Interop;

namespace JalviVio.Server
{
    /// <summary>
    /// The server half of one node: the target of extension 1.
    /// </summary>
    internal sealed class PluginServer : ServerTarget
    {
        /** Last port given to a node. */
        private static int _lastPort = 47499;

        /** Product. */
        private readonly ProductTarget _product;

        /** Security. */
        private readonly SecurityTarget _security;

        /** DR. */
        private readonly DrTarget _dr;

        /** Snapshot: answers no op. */
        private readonly ServerTarget _snapshot;

        /** ACL of the passcode authenticator (a null ACL has no entries), or null without one. */
        private readonly List<(Credentials Credentials, PermissionSet Permissions)> _acl;

        /** The node's own credentials, or null. */
        private readonly Credentials _credentials;

        /** Targets by op. */
        private enum Op
        {
            Product = 1,
            Security = 2,
            Dr = 3,
            Snapshot = 4
        }

        /// <summary>
        /// Reads the configuration, every field in the order the plug-in writes it.
        /// </summary>
        public PluginServer(IgniteNode node, BinaryStream r) : base(node)
        {
            _product = new ProductTarget(node, r.ReadString());
            r.ReadBoolean();  // Rolling updates: one version here.
            node.DataCenterId = r.ReadByte();
            _dr = new DrTarget(node, r);
            _acl = ReadNullable(r, () => ReadCollection(r, () => (new Credentials(r), new PermissionSet(r)))
                                         ?? new List<(Credentials, PermissionSet)>());
            _credentials = ReadNullable(r, () => new Credentials(r));
            r.ReadBoolean();  // Snapshot configuration present: it has no settings.
            r.ReadBoolean();  // Cache names or IDs on the remote hub: names here.
            r.ReadInt();  // State transfer thread pool size.
            r.ReadInt();  // Incremental DR thread pool size.
            _security = new SecurityTarget(node);
            _snapshot = new ServerTarget(node);
        }

        /// <summary>Gets the security subject of this node, or null when its cluster has no authenticator.</summary>
        public Subject Subject { get; private set; }

        /// <summary>Gets the DR part.</summary>
        public DrTarget Dr
        {
            get { return _dr; }
        }

        /// <summary>
        /// Reads a presence flag, then the value when present.
        /// </summary>
        public static T ReadNullable<T>(BinaryStream r, Func<T> read) where T : class
        {
            return r.ReadBoolean() ? read() : null;
        }

        /// <summary>
        /// Reads a count, then as many items; null for a negative count.
        /// </summary>
        public static List<T> ReadCollection<T>(BinaryStream r, Func<T> read)
        {
            var count = r.ReadInt();

            return count < 0 ? null : Enumerable.Range(0, count).Select(_ => read()).ToList();
        }

        /// <summary>
        /// Lets the node into its cluster: where a node of the cluster, or this one, has a passcode
        /// authenticator, the node's credentials must match an entry of that ACL.
        /// </summary>
        public void Join()
        {
            var acl = Ignition.GetCluster(Node.DataCenterId).Where(n => n.Server != null)
                .Select(n => n.Server._acl).FirstOrDefault(a => a != null) ?? _acl;

            if (acl == null)
                return;

            var entry = acl.FirstOrDefault(e => _credentials != null && e.Credentials.Matches(_credentials));

            if (entry.Credentials == null)
                throw new IgniteException(string.Format("Authentication failed: node {0} with login {1} is not in the ACL.",
                    Node.Id, _credentials == null ? "(none)" : _credentials.Login));

            Subject = new Subject(Node.Id, _credentials.Login, Interlocked.Increment(ref _lastPort), entry.Permissions);
        }

        /// <summary>Called when the plug-in has started.</summary>
        public void Start()
        {
            _dr.Start();
        }

        /// <summary>Called when the node stops.</summary>
        public void Stop()
        {
            _dr.Stop();
        }

        /// <summary>Called on each put into a cache of this node's cluster.</summary>
        public void OnPut(string cacheName, object key, object val)
        {
            _dr.OnPut(cacheName, key, val);
        }

        /** <inheritdoc /> */
        protected override IPlatformTarget GetTarget(int type)
        {
            switch ((Op) type)
            {
                case Op.Product:
                    return _product;
                case Op.Security:
                    return _security;
                case Op.Dr:
                    return _dr;
                case Op.Snapshot:
                    return _snapshot;
                default:
                    return null;
            }
        }
    }
}
