namespace JalviVio.Core.DataCenterReplication
{
    using Apache.Ignite.Core.Common;

    /// <summary>
    /// Sender cache DR status.
    /// </summary>
    internal sealed class CacheDrStatus : ICacheDrStatus
    {
        /** Running. */
        private static readonly CacheDrStatus Running = new CacheDrStatus(false);

        /** Paused. */
        private static readonly CacheDrStatus PausedStatus = new CacheDrStatus(true);

        /** Paused flag. */
        private readonly bool _paused;

        /// <summary>
        /// Initializes a new instance of the <see cref="CacheDrStatus"/> class.
        /// </summary>
        private CacheDrStatus(bool paused)
        {
            _paused = paused;
        }

        /// <summary>
        /// Gets the shared instance for the status code: 0 running, 1 paused.
        /// </summary>
        /// <param name="status">The status code.</param>
        public static CacheDrStatus GetInstance(byte status)
        {
            switch (status)
            {
                case 0:
                    return Running;
                case 1:
                    return PausedStatus;
                default:
                    throw new IgniteException("Unknown cache DR status: " + status);
            }
        }

        /** <inheritdoc /> */
        public bool Paused
        {
            get { return _paused; }
        }
    }
}
