/*
 * Turns one license record from a binary raw reader into an immutable object: the constructor
 * reads each field in a fixed wire order, converting a few on the way (a null Guid or timestamp to
 * its default, minute counts to TimeSpan, a zero-based month to a DateTime), and the getters only
 * return what was read. Product.GetLicense builds it from the stream its GetLicense operation
 * returns. Moving, adding or removing any read shifts every later field, so the order must match
 * the writer.
 */
using System;
using System.Globalization;
using Apache.Ignite.Core.Binary;
using Apache.Ignite.Core.Common;

namespace JalviVio.Core.Product
{
    /// <summary>
    /// Product license. This is essentially a "certificate" that defines what features
    /// and capabilities will be available in the product.
    /// </summary>
    internal class ProductLicense : IProductLicense
    {
        private readonly string _version;

        /// <summary>
        /// Guid.Empty when the stream carries a null Guid.
        /// </summary>
        private readonly Guid _id;

        private readonly string _versionRegexp;

        private readonly DateTime _issueDate;

        /// <summary>
        /// Kept as the raw int from the stream, with no unit conversion, unlike the two TimeSpan
        /// limits below.
        /// </summary>
        private readonly int _maintenanceTime;

        private readonly string _issueOrganization;

        private readonly string _userOrganization;

        private readonly string _licenseNote;

        private readonly string _userWww;

        private readonly string _userEmail;

        private readonly string _userName;

        /// <summary>
        /// DateTime.MinValue when the stream carries a null timestamp.
        /// </summary>
        private readonly DateTime _expireDate;

        private readonly int _maxNodes;

        private readonly int _maxComputers;

        private readonly int _maxCpus;

        private readonly TimeSpan _maxUpTime;

        private readonly TimeSpan _gracePeriod;

        private readonly string _attributeName;

        private readonly string _attributeValue;

        /// <summary>
        /// Initializes a new instance of the ProductLicense class.
        /// </summary>
        public ProductLicense(IBinaryRawReader reader)
        {
            // ReadGuid returns a nullable Guid; a null becomes the default, Guid.Empty, so Id
            // never has to be nullable.
            _id = reader.ReadGuid() ?? default(Guid);
            // The string fields read here and below can be null if the stream holds null strings;
            // no check is made.
            _version = reader.ReadString();
            _versionRegexp = reader.ReadString();
            // C# evaluates arguments left to right, so the stream order is year as a short, month,
            // then day. The month byte is zero-based, so 0 becomes January and 11 December; a day
            // or month out of range makes the DateTime constructor throw
            // ArgumentOutOfRangeException.
            _issueDate = new DateTime(reader.ReadShort(), reader.ReadByte() + 1, reader.ReadByte());
            _maintenanceTime = reader.ReadInt();
            _issueOrganization = reader.ReadString();
            _userOrganization = reader.ReadString();
            _licenseNote = reader.ReadString();
            _userWww = reader.ReadString();
            _userEmail = reader.ReadString();
            _userName = reader.ReadString();
            // A null timestamp becomes default(DateTime), that is DateTime.MinValue.
            _expireDate = reader.ReadTimestamp() ?? default(DateTime);
            _maxNodes = reader.ReadInt();
            _maxComputers = reader.ReadInt();
            _maxCpus = reader.ReadInt();
            // The long counts minutes: 90 gives a TimeSpan of 1 hour 30 minutes.
            _maxUpTime = TimeSpan.FromMinutes(reader.ReadLong());
            // Also in minutes, the same unit Product.GetGracePeriodLeft uses for the remaining
            // grace time.
            _gracePeriod = TimeSpan.FromMinutes(reader.ReadLong());
            // The value comes before the name in the stream, the reverse of the field and ToString
            // order; swapping these two reads would exchange the values.
            _attributeValue = reader.ReadString();
            _attributeName = reader.ReadString();
        }

        /** <inheritdoc/> */
        public string Version
        {
            get { return _version; }
        }

        /** <inheritdoc/> */
        public Guid Id
        {
            get { return _id; }
        }

        /** <inheritdoc/> */
        public string VersionRegexp
        {
            get { return _versionRegexp; }
        }

        /** <inheritdoc/> */
        public DateTime IssueDate
        {
            get { return _issueDate; }
        }

        /** <inheritdoc/> */
        public int MaintenanceTime
        {
            get { return _maintenanceTime; }
        }

        /** <inheritdoc/> */
        public string IssueOrganization
        {
            get { return _issueOrganization; }
        }

        /** <inheritdoc/> */
        public string UserOrganization
        {
            get { return _userOrganization; }
        }

        /** <inheritdoc/> */
        public string LicenseNote
        {
            get { return _licenseNote; }
        }

        /** <inheritdoc/> */
        public string UserWww
        {
            get { return _userWww; }
        }

        /** <inheritdoc/> */
        public string UserEmail
        {
            get { return _userEmail; }
        }

        /** <inheritdoc/> */
        public string UserName
        {
            get { return _userName; }
        }

        /** <inheritdoc/> */
        public DateTime ExpireDate
        {
            get { return _expireDate; }
        }

        /** <inheritdoc/> */
        public int MaxNodes
        {
            get { return _maxNodes; }
        }

        /** <inheritdoc/> */
        public int MaxComputers
        {
            get { return _maxComputers; }
        }

        /** <inheritdoc/> */
        public int MaxCpus
        {
            get { return _maxCpus; }
        }

        /** <inheritdoc/> */
        public TimeSpan MaxUptime
        {
            get { return _maxUpTime; }
        }

        /// <summary>
        /// Gets the grace period.
        /// </summary>
        public TimeSpan GracePeriod
        {
            get { return _gracePeriod; }
        }

        /// <summary>
        /// Gets the name of the attribute.
        /// </summary>
        public string AttributeName
        {
            get { return _attributeName; }
        }

        /// <summary>
        /// Gets the attribute value.
        /// </summary>
        public string AttributeValue
        {
            get { return _attributeValue; }
        }

        /** <inheritdoc /> */
        public override string ToString()
        {
            // Invariant culture keeps dates and numbers formatted the same on every machine; null
            // strings print as empty text.
            return string.Format(CultureInfo.InvariantCulture, 
                "ProductLicense [Version={0}, Id={1}, " +
                "VersionRegexp={2}, IssueDate={3}, MaintenanceTime={4}, " +
                "IssueOrganization={5}, UserOrganization={6}, LicenseNote={7}, " +
                "UserWww={8}, UserEmail={9}, UserName={10}, ExpireDate={11}, " +
                "MaxNodes={12}, MaxComputers={13}, MaxCpus={14}, MaxUptime={15}, "+
                "GracePeriod={16}, AttributeName={17}, " +
                "AttributeValue={18}]",
                Version, Id, VersionRegexp, IssueDate, MaintenanceTime, IssueOrganization,
                UserOrganization, LicenseNote, UserWww, UserEmail, UserName, ExpireDate,
                MaxNodes, MaxComputers, MaxCpus, MaxUptime, GracePeriod, AttributeName, 
                AttributeValue);
        }
    }
}
