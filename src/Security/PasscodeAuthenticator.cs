/*
 * Writes the passcode authenticator's ACL to the binary stream as a collection of pairs, each the
 * credentials followed by their permission set, which WriteSecurityConfiguration sends with the
 * plugin configuration.
 */
namespace JalviVio.Core.Security
{
    using Apache.Ignite.Core.Binary;
    using Apache.Ignite.Core.Common;
    using global::JalviVio.Core.Binary;

    /// <summary>
    /// Basic security authenticator with passcode.
    /// </summary>
    public class PasscodeAuthenticator : IAuthenticator, IBinaryRawWriteable
    {
        /// <summary>
        /// Gets or sets the ACL.
        /// </summary>
        public IAuthenticationAclProvider AclProvider { get; set; }

        /** <inheritdoc /> */
        void IBinaryRawWriteable.WriteBinary(IBinaryRawWriter writer)
        {
            // With no provider, a null ACL is passed on to WriteCollection.
            var acl = AclProvider == null ? null : AclProvider.Acl;

            writer.WriteCollection(acl, (w, a) =>
            {
                // A null key or value throws, ending the write partway through.
                if (a.Key == null || a.Value == null)
                    throw new IgniteException(
                        nameof(IAuthenticationAclProvider) + ".Acl dictionary can not have null keys or values.");

                ((IBinaryRawWriteable)a.Key).WriteBinary(w);
                // Same field layout that SecurityPermissionSet's reader constructor reads back.
                SecurityPermissionSet.Write(w, a.Value);
            });
        }
    }
}
