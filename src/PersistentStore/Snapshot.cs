using Apache.Ignite.Core.Interop;

namespace JalviVio.Core.PersistentStore
{
    /// <summary>
    /// Snapshot feature implementation.
    /// </summary>
    internal class Snapshot : ISnapshot
    {
        /** Target. */
        private readonly IPlatformTarget _target;

        /// <summary>
        /// Initializes a new instance of the <see cref="Snapshot"/> class.
        /// </summary>
        /// <param name="target">The target.</param>
        public Snapshot(IPlatformTarget target)
        {
            _target = target;
        }
    }
}
