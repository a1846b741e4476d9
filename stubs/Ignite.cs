// Stand-in for Apache Ignite.NET, which no registry here serves: the node's public API.
using Apache.Ignite.Core.Cache;

namespace Apache.Ignite.Core
{
    /// <summary>
    /// Ignite node.
    /// </summary>
    public interface IIgnite
    {
        /// <summary>Gets the plug-in of the given name.</summary>
        T GetPlugin<T>(string name) where T : class;

        /// <summary>Gets the cache, creating it if needed.</summary>
        ICache<TK, TV> GetOrCreateCache<TK, TV>(string name);
    }
}

namespace Apache.Ignite.Core.Cache
{
    /// <summary>
    /// Cache.
    /// </summary>
    public interface ICache<TK, TV>
    {
        /// <summary>Puts the value.</summary>
        void Put(TK key, TV val);

        /// <summary>Gets the value; throws when the key is absent.</summary>
        TV Get(TK key);
    }
}
