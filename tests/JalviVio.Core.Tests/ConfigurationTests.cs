/*
 * Checks what writing a JalviVioPluginConfiguration in its binary form accepts, refuses and
 * produces. Each test builds a configuration, writes it into a fresh BinaryStream through Write,
 * then inspects either the exception or the written data.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Apache.Ignite.Core.Common;
using Apache.Ignite.Core.Impl.Binary;
using Apache.Ignite.Core.Plugin;
using JalviVio.Core.Security;
using Xunit;

namespace JalviVio.Core.Tests
{
    /// <summary>
    /// Rules that sending the plug-in configuration rests on.
    /// </summary>
    public class ConfigurationTests
    {
        /// <summary>
        /// Implements the interface with no members, so it is an authenticator of a type other than
        /// PasscodeAuthenticator.
        /// </summary>
        private class OtherAuthenticator : IAuthenticator
        {
        }

        private static BinaryStream Write(JalviVioPluginConfiguration cfg)
        {
            var stream = new BinaryStream();

            ((IPluginConfiguration) cfg).WriteBinary(stream);

            return stream;
        }

        [Fact]
        public void AuthenticatorOtherThanPasscodeIsRefused()
        {
            var cfg = new JalviVioPluginConfiguration {Authenticator = new OtherAuthenticator()};

            var ex = Assert.Throws<IgniteException>(() => Write(cfg));
            Assert.Contains(nameof(OtherAuthenticator), ex.Message);
        }

        [Fact]
        public void AclWithNullPermissionSetIsRefused()
        {
            var acl = new Dictionary<SecurityCredentials, ISecurityPermissionSet>
            {
                {new SecurityCredentials {Login = "a", Password = "b"}, null}
            };
            var cfg = new JalviVioPluginConfiguration
            {
                Authenticator = new PasscodeAuthenticator {AclProvider = new AuthenticationAclBasicProvider {Acl = acl}}
            };

            // A null permission set for any single login makes the whole write fail.
            Assert.Throws<IgniteException>(() => Write(cfg));
        }

        [Fact]
        public void RelativeLicensePathGoesOutAsAbsoluteFileUri()
        {
            var cfg = new JalviVioPluginConfiguration {LicenseUrl = new Uri("license.xml", UriKind.Relative)};

            // The test expects the first string written to be the license URL.
            var url = Write(cfg).ReadString();

            Assert.StartsWith("file:", url);
            // Path.GetFullPath resolves "license.xml" against the current directory, so the URI
            // must point at that directory's file.
            Assert.Equal(Path.GetFullPath("license.xml"), new Uri(url).LocalPath);
        }
    }
}
