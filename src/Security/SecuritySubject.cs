namespace JalviVio.Core.Security
{
    using System;
    using System.Net;
    using Apache.Ignite.Core.Binary;

    /// <summary>
    /// <see cref="ISecuritySubject" /> implementation.
    /// </summary>
    internal class SecuritySubject : ISecuritySubject
    {
        private readonly Guid _id;

        private readonly SecuritySubjectType _type;

        private readonly DnsEndPoint _address;

        private readonly ISecurityPermissionSet _permissions;

        private readonly object _login;

        /// <summary>
        /// Initializes a new instance of the <see cref="SecuritySubject"/> class.
        /// </summary>
        /// <param name="reader">The reader.</param>
        public SecuritySubject(IBinaryRawReader reader)
        {
            // A null GUID is read as Guid.Empty.
            _id = reader.ReadGuid() ?? Guid.Empty;
            _type = (SecuritySubjectType)reader.ReadByte();
            _login = reader.ReadObject<object>();

            // Address and permissions are each preceded by a presence flag; when it is false, no
            // data follows and the value is null.
            // The host string is read before the port.
            _address = reader.ReadBoolean() ? new DnsEndPoint(reader.ReadString(), reader.ReadInt()) : null;

            _permissions = reader.ReadBoolean() ? new SecurityPermissionSet(reader) : null;
        }

        /** <inheritdoc /> */
        public Guid Id
        {
            get { return _id; }
        }

        /** <inheritdoc /> */
        public SecuritySubjectType Type
        {
            get { return _type; }
        }

        /** <inheritdoc /> */
        public object Login
        {
            get { return _login; }
        }

        /** <inheritdoc /> */
        public DnsEndPoint Address
        {
            get { return _address; }
        }

        /** <inheritdoc /> */
        public ISecurityPermissionSet Permissions
        {
            get { return _permissions; }
        }
    }
}
