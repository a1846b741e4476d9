namespace JalviVio.Core.Security
{
    /// <summary>
    /// Security credentials provider.
    /// </summary>
    public interface ISecurityCredentialsProvider
    {
        /// <summary>
        /// Gets the credentials.
        /// </summary>
        SecurityCredentials Credentials { get; }
    }
}
