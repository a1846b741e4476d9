using System;
using Apache.Ignite.Core.Common;
using Apache.Ignite.Core.Impl.Common;
using Apache.Ignite.Core.Interop;
using Apache.Ignite.Core.Plugin;
using JalviVio.Core.DataCenterReplication;
using JalviVio.Core.PersistentStore;
using JalviVio.Core.Product;
using JalviVio.Core.Security;

namespace JalviVio.Core
{
    /// <summary>
    /// JalviVio plugin implementation.
    /// </summary>
    internal class JalviVio : IJalviVio
    {
        /// <summary>
        /// The extension ID the server side uses for this plugin's platform target; every
        /// sub-interface is obtained through it.
        /// </summary>
        private const int JalviVioPlatformExtensionId = 1;
        private readonly IPlatformTarget _target;
        private readonly Lazy<IProduct> _product;
        private readonly Lazy<IDataCenterReplication> _dr;
        private readonly Lazy<ISecurity> _security;
        /// <summary>
        /// Each sub-interface is built on first use, so a node that never asks for snapshots never
        /// calls OutObject for them.
        /// </summary>
        private readonly Lazy<ISnapshot> _snapshot;

        /// <summary> Operation Ids </summary>
        private enum Op
        {
            Product = 1,
            Security = 2,
            Dr = 3,
            Snapshot = 4
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JalviVio"/> class.
        /// </summary>
        /// <param name="context">The context.</param>
        public JalviVio(IPluginContext<JalviVioPluginConfiguration> context)
        {
            // The extension is fetched once here, so the context must already be started when the
            // plugin is first requested.
            _target = context.GetExtension(JalviVioPlatformExtensionId);
            // Lazy<T> defaults to thread-safe execution, so concurrent callers share one wrapper
            // per feature.
            _product = new Lazy<IProduct>(CreateProduct);
            _dr = new Lazy<IDataCenterReplication>(CreateDr);
            _security = new Lazy<ISecurity>(CreateSecurity);
            _snapshot = new Lazy<ISnapshot>(CreateSnapshot);
        }

        /// <summary>
        /// Creates the product interface.
        /// </summary>
        private IProduct CreateProduct()
        {
            return new Product.Product(_target.OutObject((int) Op.Product));
        }

        /// <summary>
        /// Gets the product interface.
        /// </summary>
        public IProduct GetProduct()
        {
            return _product.Value;
        }

        /// <summary>
        /// Creates the DR interface.
        /// </summary>
        private IDataCenterReplication CreateDr()
        {
            return new DataCenterReplication.DataCenterReplication(_target.OutObject((int)Op.Dr));
        }

        /// <summary>
        /// Gets the DR interface.
        /// </summary>
        public IDataCenterReplication GetDataCenterReplication()
        {
            return _dr.Value;
        }

        /// <summary>
        /// Creates security interface.
        /// </summary>
        private ISecurity CreateSecurity()
        {
            return new Security.Security(_target.OutObject((int)Op.Security));
        }

        /// <summary>
        /// Gets security interface.
        /// </summary>
        public ISecurity GetSecurity()
        {
            return _security.Value;
        }

        /// <summary>
        /// Wraps the snapshot target returned for Op.Snapshot.
        /// </summary>
        private ISnapshot CreateSnapshot()
        {
            return new Snapshot(_target.OutObject((int) Op.Snapshot));
        }

        /// <summary>
        /// Returns the same snapshot wrapper on every call.
        /// </summary>
        public ISnapshot GetSnapshot()
        {
            return _snapshot.Value;
        }
    }
}
