using System;
using System.Runtime.Serialization;
using Apache.Ignite.Core.Common;

namespace JalviVio.Core.Product
{
    /// <summary>
    /// Thrown when there is some issue with product license.
    /// </summary>
    [Serializable]
    public class ProductLicenseException : IgniteException
    {
        /** <inheritdoc /> */
        public ProductLicenseException()
        {
            // No-op.
        }

        /** <inheritdoc /> */
        public ProductLicenseException(string message, Exception cause) : base(message, cause)
        {
            // No-op.
        }

        /** <inheritdoc /> */
        public ProductLicenseException(string message) : base(message)
        {
            // No-op.
        }

        /** <inheritdoc /> */
        protected ProductLicenseException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // No-op.
        }
    }
}
