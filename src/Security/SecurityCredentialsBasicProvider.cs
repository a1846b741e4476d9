namespace JalviVio.Core.Security
{
    /// <summary>
    /// Simple standalone security credentials provider.
    /// </summary>
    public class SecurityCredentialsBasicProvider : ISecurityCredentialsProvider
    {
        /// <summary>
        /// Gets or sets the credentials.
        /// </summary>
        public SecurityCredentials Credentials { get; set; }
    }
}
