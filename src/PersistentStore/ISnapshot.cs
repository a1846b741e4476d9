namespace JalviVio.Core.PersistentStore
{
    /// <summary>
    /// Snapshot feature interface.
    /// </summary>
    public interface ISnapshot
    {
        // No members.
    }
}
