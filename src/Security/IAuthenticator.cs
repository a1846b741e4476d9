namespace JalviVio.Core.Security
{
    /// <summary>
    /// Security authenticator.
    /// </summary>
    public interface IAuthenticator
    {
        // No members.
    }
}
