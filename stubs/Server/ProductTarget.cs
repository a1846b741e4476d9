// Stand-in for the plug-in's server half (a Java plug-in inside the node), which no registry here serves:
// the product target. The licence check stays in force: this stand-in refuses every licence.
using System;
using Apache.Ignite.Core.Impl;
using Apache.Ignite.Core.Impl.Binary;

namespace JalviVio.Server
{
    /// <summary>
    /// Product target.
    /// </summary>
    internal sealed class ProductTarget : ServerTarget
    {
        /** Server class of licence errors. */
        public const string LicenseExceptionClass = "org.jalvivio.grid.product.ProductLicenseException";

        /** The stand-in's own grace period. */
        public static readonly TimeSpan GracePeriod = TimeSpan.FromDays(30);

        /** Configured licence URL, or null. */
        private readonly string _licenseUrl;

        /** Ops. */
        private enum Op
        {
            UpdateLicense = 2,
            GetGracePeriodLeft = 3,
            GetLicense = 4
        }

        /// <summary>Initializes a new instance of the <see cref="ProductTarget"/> class.</summary>
        public ProductTarget(IgniteNode node, string licenseUrl) : base(node)
        {
            _licenseUrl = licenseUrl;
        }

        /** <inheritdoc /> */
        protected override long Invoke(int type, BinaryStream input, BinaryStream output)
        {
            switch ((Op) type)
            {
                case Op.UpdateLicense:
                    input.ReadString();

                    throw new ServerException(LicenseExceptionClass, "The licence was refused: this stand-in accepts none.");
                case Op.GetGracePeriodLeft:
                    input.ReadLong();

                    // Whole minutes left: the grace period less the node's uptime.
                    return Math.Max(0, (long) (GracePeriod - Node.Uptime.Elapsed).TotalMinutes);
                case Op.GetLicense:
                    throw new ServerException(LicenseExceptionClass, _licenseUrl == null
                        ? "No licence is configured."
                        : "The licence at " + _licenseUrl + " was refused: this stand-in accepts none.");
                default:
                    return base.Invoke(type, input, output);
            }
        }
    }
}
