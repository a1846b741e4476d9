namespace JalviVio.Core.Security
{
    using System.Collections.Generic;
    using Apache.Ignite.Core.Binary;
    using global::JalviVio.Core.Binary;

    /// <summary>
    /// Client security permission set.
    /// </summary>
    public class SecurityPermissionSet : ISecurityPermissionSet
    {
        /// <summary>
        /// Initializes a new instance of the SecurityPermissionSet class.
        /// </summary>
        public SecurityPermissionSet()
        {
            // No-op.
        }

        /// <summary>
        /// Initializes a new instance of the SecurityPermissionSet class.
        /// </summary>
        internal SecurityPermissionSet(IBinaryRawReader reader)
        {
            // Fields are read in the order Write emits them: flag, task map, cache map, system
            // permissions.
            DefaultAllowAll = reader.ReadBoolean();
            TaskPermissions = ReadPermissionsMap(reader);
            CachePermissions = ReadPermissionsMap(reader);
            SystemPermissions = ReadPermissions(reader);
        }

        /** <inheritdoc /> */
        public bool DefaultAllowAll { get; set; }

        /** <inheritdoc /> */
        public IDictionary<string, ICollection<SecurityPermission>> TaskPermissions { get; set; }

        /** <inheritdoc /> */
        public IDictionary<string, ICollection<SecurityPermission>> CachePermissions { get; set; }

        /** <inheritdoc /> */
        public ICollection<SecurityPermission> SystemPermissions { get; set; }

        /// <summary>
        /// Writes the specified permission set.
        /// </summary>
        internal static void Write(IBinaryRawWriter writer, ISecurityPermissionSet set)
        {
            // Field order here must match the reading constructor.
            writer.WriteBoolean(set.DefaultAllowAll);

            WritePermissionsMap(writer, set.TaskPermissions);
            WritePermissionsMap(writer, set.CachePermissions);
            WritePermissions(writer, set.SystemPermissions);
        }

        /// <summary>
        /// Writes the permissions map.
        /// </summary>
        private static void WritePermissionsMap(IBinaryRawWriter writer,
            IDictionary<string, ICollection<SecurityPermission>> permissions)
        {
            // Each entry is written as its name followed by its permission list.
            writer.WriteCollection(permissions, (w, p) =>
            {
                w.WriteString(p.Key);

                WritePermissions(w, p.Value);
            });
        }

        /// <summary>
        /// Writes the permissions.
        /// </summary>
        private static void WritePermissions(IBinaryRawWriter writer, ICollection<SecurityPermission> permissions)
        {
            // Each permission is written as a byte, as ReadPermissions reads it.
            writer.WriteCollection(permissions, (w, p) => w.WriteByte((byte)p));
        }

        /// <summary>
        /// Reads the permissions map.
        /// </summary>
        /// <param name="reader">The reader.</param>
        private static IDictionary<string, ICollection<SecurityPermission>> ReadPermissionsMap(IBinaryRawReader reader)
        {
            int cnt = reader.ReadInt();

            // A zero or negative count, including one for a null collection, yields an empty map
            // rather than null.
            if (cnt <= 0)
                return new Dictionary<string, ICollection<SecurityPermission>>(0);

            var map = new Dictionary<string, ICollection<SecurityPermission>>(cnt);

            // A name repeated in the stream keeps only its last permission list.
            for (int i = 0; i < cnt; i++)
                map[reader.ReadString()] = ReadPermissions(reader);

            return map;
        }

        /// <summary>
        /// Reads the permissions.
        /// </summary>
        private static ICollection<SecurityPermission> ReadPermissions(IBinaryRawReader reader)
        {
            int cnt = reader.ReadInt();

            // A zero or negative count yields an empty list rather than null.
            if (cnt <= 0)
                return new List<SecurityPermission>(0);

            var col = new List<SecurityPermission>(cnt);

            for (int i = 0; i < cnt; i++)
                col.Add((SecurityPermission) reader.ReadByte());

            return col;
        }
    }
}
