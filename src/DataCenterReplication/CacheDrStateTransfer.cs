namespace JalviVio.Core.DataCenterReplication
{
    using System.Collections.Generic;
    using Apache.Ignite.Core.Binary;

    /// <summary>
    /// Cache DR state transfer.
    /// </summary>
    internal sealed class CacheDrStateTransfer : ICacheDrStateTransfer
    {
        /** Data center IDs. */
        private readonly ICollection<byte> _dataCenterIds;

        /** Error. */
        private readonly string _error;

        /// <summary>
        /// Initializes a new instance of the <see cref="CacheDrStateTransfer"/> class.
        /// </summary>
        /// <param name="r">Reader.</param>
        public CacheDrStateTransfer(IBinaryRawReader r)
        {
            var ids = new byte[r.ReadInt()];

            for (var i = 0; i < ids.Length; i++)
                ids[i] = r.ReadByte();

            _dataCenterIds = ids;
            _error = r.ReadString();
        }

        /** <inheritdoc /> */
        public ICollection<byte> DataCenterIds
        {
            get { return _dataCenterIds; }
        }

        /** <inheritdoc /> */
        public string Error
        {
            get { return _error; }
        }
    }
}
