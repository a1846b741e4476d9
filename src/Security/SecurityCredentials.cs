namespace JalviVio.Core.Security
{
    using Apache.Ignite.Core.Binary;
    using global::JalviVio.Core.Binary;

    /// <summary>
    /// Security credentials, serializable.
    /// </summary>
    public class SecurityCredentials : IBinaryRawWriteable
    {
        /// <summary>
        /// Gets or sets the login object.
        /// </summary>
        public object Login { get; set; }

        /// <summary>
        /// Gets or sets the password.
        /// </summary>
        public object Password { get; set; }

        /// <summary>
        /// Gets or sets an arbitrary object with user data.
        /// </summary>
        public object UserObject { get; set; }

        /** <inheritdoc /> */
        void IBinaryRawWriteable.WriteBinary(IBinaryRawWriter writer)
        {
            // The three objects are written in this fixed order, each of which may be null.
            writer.WriteObject(Login);
            writer.WriteObject(Password);
            writer.WriteObject(UserObject);
        }
    }
}
