using System;
using Apache.Ignite.Core.Impl.Common;
using Apache.Ignite.Core.Interop;

namespace JalviVio.Core.Product
{
    /// <summary>
    /// Product feature interface.
    /// </summary>
    internal class Product : IProduct
    {
        /// <summary>
        /// Operations.
        /// </summary>
        private enum Op
        {
            // ReSharper disable once InconsistentNaming
            UpdateLicense = 2,
            // ReSharper disable once InconsistentNaming
            GetGracePeriodLeft = 3,
            // ReSharper disable once InconsistentNaming
            GetLicense = 4
        }

        private readonly IPlatformTarget _target;

        /// <summary>
        /// Initializes a new instance of the <see cref="Product"/> class.
        /// </summary>
        /// <param name="target">The target.</param>
        public Product(IPlatformTarget target)
        {
            _target = target;
        }

        /** <inheritdoc /> */
        public void UpdateLicense(string license)
        {
            // Null or empty is rejected here before any call is made.
            IgniteArgumentCheck.NotNullOrEmpty(license, "license");

            // The long result is ignored; failures surface as exceptions, licence errors as
            // ProductLicenseException.
            _target.InStreamOutLong((int) Op.UpdateLicense, w => w.WriteString(license));
        }

        /** <inheritdoc /> */
        public TimeSpan GetGracePeriodLeft()
        {
            // Result is in minutes.
            return TimeSpan.FromMinutes(_target.InLongOutLong((int) Op.GetGracePeriodLeft, 0));
        }

        /** <inheritdoc /> */
        public IProductLicense GetLicense()
        {
            // The reply is read field by field in the order ProductLicense expects.
            return _target.OutStream((int) Op.GetLicense, r => new ProductLicense(r));
        }
    }
}
