using System;
using System.Globalization;
using System.IO;
using Apache.Ignite.Core.Binary;
using Apache.Ignite.Core.Common;
using Apache.Ignite.Core.Plugin;
using JalviVio.Core.Binary;
using JalviVio.Core.DataCenterReplication;
using JalviVio.Core.PersistentStore;
using JalviVio.Core.Security;

namespace JalviVio.Core
{
    /// <summary>
    /// JalviVio plugin configuration.
    /// </summary>
    [PluginProviderType(typeof(JalviVioPluginProvider))]
    public sealed class JalviVioPluginConfiguration : IPluginConfiguration
    {
        /// <summary> JalviVio plugin name. </summary>
        public const string PluginName = "JalviVio";

        /// <summary>
        /// Defines system to locate standard JalviVio license file.
        /// If not set, license is needed to be set manually.
        /// </summary>
        public Uri LicenseUrl { get; set; }

        /// <summary>
        /// Determines if node is allowed to join cluster with a different JalviVio version
        /// than cluster has. Allows to perform rolling updates. False by default.
        /// </summary>
        public bool RollingUpdatesEnabled { get; set; }

        /// <summary>
        /// Gets or set current data center ID.
        ///
        /// During rolling updates, to be able to enable DR with other not yet upgraded data
        /// centers, set it to a non-zero value. Assign every data center a unique ID.
        /// This value will be overridden by the one received during rolling updates.
        /// </summary>
        public byte DataCenterId { get; set; }

        /// <summary>
        /// DR sender hub configuration (DC replication).
        /// <p/>
        /// Sender hub is a complimentary half of DR functionality to be deployed in primary cluster,
        /// sending updates to secondary cluster, deployed with <see cref="DrReceiverConfiguration"/>.
        /// <p/>
        /// Note that sender hub cluster nodes must have same attribute <see cref="AttributeNames.DataCenterId"/>
        /// value, different from the value of secondary cluster nodes.
        /// </summary>
        public DrSenderConfiguration DrSenderConfiguration { get; set; }

        /// <summary>
        /// Whether to use cache names on remote hub, or to use cache IDs. Usefule when sending to 8.5.x and below clusters.
        /// </summary>
        public bool DrUseCacheNames { get; set; } = false;

    /// <summary>
    /// DR receiver hub configuration (DC replication).
    /// <para/>
    /// Receiver hub is a complimentary half of DR functionality to be deployed in secondary cluster,
    /// receiving updates from primary cluster, deployed with <see cref="DrSenderConfiguration"/>.
    /// <para/>
    /// Note that receiver hub cluster nodes must have same attribute <see cref="AttributeNames.DataCenterId"/>
    /// value, different from the value of primary cluster nodes.
    /// </summary>
    public DrReceiverConfiguration DrReceiverConfiguration { get; set; }

        /// <summary>
        /// Gets or sets the security authenticator.
        /// </summary>
        public IAuthenticator Authenticator { get; set; }

        /// <summary>
        /// Gets or sets the local node security credentials provider.
        /// </summary>
        public ISecurityCredentialsProvider SecurityCredentialsProvider { get; set; }

        /// <summary>
        /// Gets or sets the snapshot configuration.
        /// </summary>
        public SnapshotConfiguration SnapshotConfiguration { get; set; }

        /// <summary>
        /// Gets or sets the size of the state transfer thread pool.
        /// </summary>
        public int StateTransferThreadPoolSize { get; set; }

        /// <summary>
        /// Gets or sets the size of the dr thread pool.
        /// </summary>
        public int IncrementalDrThreadPoolSize { get; set; } 

    #region IPluginConfiguration

        /** <inheritdoc /> */
        int? IPluginConfiguration.PluginConfigurationClosureFactoryId
        {
            // Selects the server-side closure factory that reads what WriteBinary writes; the ID
            // and the write order form one contract.
            get { return 1; }
        }

        /** <inheritdoc /> */
        void IPluginConfiguration.WriteBinary(IBinaryRawWriter writer)
        {
            // The reading side consumes these fields by position, so reordering, adding or
            // removing a write needs the same change on the server.
            writer.WriteString(GetLicenseAbsoluteUrl());
            writer.WriteBoolean(RollingUpdatesEnabled);
            writer.WriteByte(DataCenterId);
            // WriteNullable lets a missing sender or receiver configuration be sent as null
            // instead of failing.
            writer.WriteNullable(DrSenderConfiguration);
            writer.WriteNullable(DrReceiverConfiguration);
            // Writes two nullable entries, the authenticator and then the credentials, between the
            // receiver and snapshot configurations.
            WriteSecurityConfiguration(writer);
            writer.WriteNullable(SnapshotConfiguration);
            // Written after the snapshot configuration rather than next to the other DR fields, so
            // its position is fixed by the reader.
            writer.WriteBoolean(DrUseCacheNames);
            writer.WriteInt(StateTransferThreadPoolSize);
            writer.WriteInt(IncrementalDrThreadPoolSize);
        }
        #endregion

        /// <summary>
        /// Gets the license absolute URL.
        /// </summary>
        private string GetLicenseAbsoluteUrl()
        {
            // A null URL is sent as a null string, which leaves the licence to be set manually.
            if (LicenseUrl == null)
                return null;

            if (LicenseUrl.IsAbsoluteUri)
                return LicenseUrl.AbsoluteUri;

            // Assume that relative paths are relative to the current directory
            return new Uri(Path.GetFullPath(LicenseUrl.OriginalString), UriKind.Absolute).AbsoluteUri;
        }

        /// <summary>
        /// Writes the security configuration.
        /// </summary>
        private void WriteSecurityConfiguration(IBinaryRawWriter writer)
        {
            var authenticator = Authenticator;

            // PasscodeAuthenticator is the only authenticator that can be serialized, so any other
            // type fails here before anything is written for security.
            if (authenticator != null && !(authenticator is PasscodeAuthenticator))
                throw new IgniteException(string.Format( 
                    CultureInfo.InvariantCulture, "Unsupported {0}: {1}",
                    typeof(IAuthenticator), authenticator.GetType()));

            // A null authenticator is written as null, so the reader sees no authenticator.
            writer.WriteNullable(authenticator as PasscodeAuthenticator);

            // With no provider, a null credentials entry still takes its place so later fields
            // stay aligned.
            writer.WriteNullable(SecurityCredentialsProvider == null
                ? null
                : SecurityCredentialsProvider.Credentials);
        }
    }
}
