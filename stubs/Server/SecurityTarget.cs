// Stand-in for the plug-in's server half (a Java plug-in inside the node), which no registry here serves:
// the security target, with the credentials, permissions and subjects it keeps.
using System;
using System.Collections.Generic;
using System.Linq;
using Apache.Ignite.Core;
using Apache.Ignite.Core.Impl;
using Apache.Ignite.Core.Impl.Binary;

namespace JalviVio.Server
{
    /// <summary>
    /// Security target: the subjects of the nodes let into the cluster.
    /// </summary>
    internal sealed class SecurityTarget : ServerTarget
    {
        /** Ops. */
        private enum Op
        {
            GetAuthSubjects = 1,
            GetAuthSubject = 2
        }

        /// <summary>Initializes a new instance of the <see cref="SecurityTarget"/> class.</summary>
        public SecurityTarget(IgniteNode node) : base(node)
        {
            // No-op.
        }

        /** <inheritdoc /> */
        protected override long Invoke(int type, BinaryStream input, BinaryStream output)
        {
            var subjects = Ignition.GetCluster(Node.DataCenterId)
                .Where(n => n.Server != null && n.Server.Subject != null).Select(n => n.Server.Subject).ToList();

            switch ((Op) type)
            {
                case Op.GetAuthSubjects:
                    output.WriteInt(subjects.Count);
                    subjects.ForEach(s => s.Write(output));

                    return 0;
                case Op.GetAuthSubject:
                    var id = input.ReadGuid();
                    var subject = subjects.FirstOrDefault(s => s.Id == id);

                    output.WriteBoolean(subject != null);

                    if (subject != null)
                        subject.Write(output);

                    return 0;
                default:
                    return base.Invoke(type, input, output);
            }
        }
    }

    /// <summary>
    /// Security credentials as configured.
    /// </summary>
    internal sealed class Credentials
    {
        /** Login. */
        private readonly object _login;

        /** Password. */
        private readonly object _password;

        /// <summary>Reads login, password and user object.</summary>
        public Credentials(BinaryStream r)
        {
            _login = r.ReadObject<object>();
            _password = r.ReadObject<object>();
            r.ReadObject<object>();  // User object: not used here.
        }

        /// <summary>Gets the login.</summary>
        public object Login
        {
            get { return _login; }
        }

        /// <summary>Whether login and password are equal to the other's.</summary>
        public bool Matches(Credentials other)
        {
            return Equals(_login, other._login) && Equals(_password, other._password);
        }
    }

    /// <summary>
    /// Permission set: read and written with each permission as a byte.
    /// </summary>
    internal sealed class PermissionSet
    {
        /** Default allow all. */
        private readonly bool _defaultAllowAll;

        /** Task permissions. */
        private readonly List<(string Name, List<int> Permissions)> _task;

        /** Cache permissions. */
        private readonly List<(string Name, List<int> Permissions)> _cache;

        /** System permissions. */
        private readonly List<int> _system;

        /// <summary>Reads the permission set.</summary>
        public PermissionSet(BinaryStream r)
        {
            _defaultAllowAll = r.ReadBoolean();
            _task = ReadMap(r);
            _cache = ReadMap(r);
            _system = ReadPermissions(r);
        }

        /// <summary>Writes the permission set.</summary>
        public void Write(BinaryStream w)
        {
            w.WriteBoolean(_defaultAllowAll);
            WriteMap(w, _task);
            WriteMap(w, _cache);
            WritePermissions(w, _system);
        }

        private static List<(string, List<int>)> ReadMap(BinaryStream r)
        {
            return PluginServer.ReadCollection(r, () => (r.ReadString(), ReadPermissions(r)));
        }

        private static List<int> ReadPermissions(BinaryStream r)
        {
            return PluginServer.ReadCollection(r, () => (int) r.ReadByte());
        }

        private static void WriteMap(BinaryStream w, List<(string Name, List<int> Permissions)> map)
        {
            w.WriteInt(map == null ? -1 : map.Count);
            map?.ForEach(e =>
            {
                w.WriteString(e.Name);
                WritePermissions(w, e.Permissions);
            });
        }

        private static void WritePermissions(BinaryStream w, List<int> permissions)
        {
            w.WriteInt(permissions == null ? -1 : permissions.Count);
            permissions?.ForEach(p => w.WriteByte((byte) p));
        }
    }

    /// <summary>
    /// A node let into its cluster.
    /// </summary>
    internal sealed class Subject
    {
        /** Login. */
        private readonly object _login;

        /** Port. */
        private readonly int _port;

        /** Permissions. */
        private readonly PermissionSet _permissions;

        /// <summary>Initializes a new instance of the <see cref="Subject"/> class.</summary>
        public Subject(Guid id, object login, int port, PermissionSet permissions)
        {
            Id = id;
            _login = login;
            _port = port;
            _permissions = permissions;
        }

        /// <summary>Gets the ID: the node's.</summary>
        public Guid Id { get; private set; }

        /// <summary>Writes the subject: a remote node on localhost.</summary>
        public void Write(BinaryStream w)
        {
            w.WriteGuid(Id);
            w.WriteByte(0);  // Remote node.
            w.WriteObject(_login);
            w.WriteBoolean(true);
            w.WriteString("localhost");
            w.WriteInt(_port);
            w.WriteBoolean(true);
            _permissions.Write(w);
        }
    }
}
