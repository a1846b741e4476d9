using System;

namespace JalviVio.Core.Product
{
    /// <summary>
    /// Product feature interface.
    /// </summary>
    public interface IProduct
    {
        /// <summary>
        /// Updates the license.
        /// </summary>
        /// <param name="license">The license text.</param>
        void UpdateLicense(string license);

        /// <summary>
        /// Gets the grace period left.
        /// </summary>
        TimeSpan GetGracePeriodLeft();

        /// <summary>
        /// Gets the license.
        /// </summary>
        IProductLicense GetLicense();
    }
}
