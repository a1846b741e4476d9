// Stand-in for Apache Ignite.NET, which no registry here serves: the plug-in contract and the platform
// target through which a plug-in calls its server half.
using System;
using System.Threading.Tasks;
using Apache.Ignite.Core.Binary;
using Apache.Ignite.Core.Common;
using Apache.Ignite.Core.Interop;

namespace Apache.Ignite.Core.Plugin
{
    /// <summary>
    /// Plug-in configuration, sent to the plug-in's server half at start.
    /// </summary>
    public interface IPluginConfiguration
    {
        /// <summary>Gets the ID of the server-side factory that reads <see cref="WriteBinary"/>'s output.</summary>
        int? PluginConfigurationClosureFactoryId { get; }

        /// <summary>Writes the configuration for the server half.</summary>
        void WriteBinary(IBinaryRawWriter writer);
    }

    /// <summary>
    /// Plug-in provider: the members the node calls whatever the configuration type.
    /// </summary>
    public interface IPluginProvider
    {
        /// <summary>Gets the plug-in name.</summary>
        string Name { get; }

        /// <summary>Gets the plug-in.</summary>
        T GetPlugin<T>() where T : class;

        /// <summary>Stops the plug-in.</summary>
        void Stop(bool cancel);

        /// <summary>Called when the node has started.</summary>
        void OnIgniteStart();

        /// <summary>Called when the node is stopping.</summary>
        void OnIgniteStop(bool cancel);
    }

    /// <summary>
    /// Plug-in provider, created by the node from <see cref="PluginProviderTypeAttribute"/>.
    /// </summary>
    public interface IPluginProvider<TConfig> : IPluginProvider where TConfig : IPluginConfiguration
    {
        /// <summary>Starts the plug-in.</summary>
        void Start(IPluginContext<TConfig> context);
    }

    /// <summary>
    /// What the node offers a started plug-in.
    /// </summary>
    public interface IPluginContext<TConfig> where TConfig : IPluginConfiguration
    {
        /// <summary>Gets the platform target of the server half's extension.</summary>
        IPlatformTarget GetExtension(int id);

        /// <summary>Maps a server error class to a .NET exception.</summary>
        void RegisterExceptionMapping(string className, ExceptionFactory factory);

        /// <summary>Registers a callback that the server half calls.</summary>
        void RegisterCallback(long callbackId, PluginCallback callback);
    }

    /// <summary>
    /// Names the provider type of a plug-in configuration.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class PluginProviderTypeAttribute : Attribute
    {
        /// <summary>Initializes a new instance of the <see cref="PluginProviderTypeAttribute"/> class.</summary>
        public PluginProviderTypeAttribute(Type pluginProviderType)
        {
            PluginProviderType = pluginProviderType;
        }

        /// <summary>Gets the provider type.</summary>
        public Type PluginProviderType { get; private set; }
    }

    /// <summary>
    /// Callback from the server half: reads its input, may write output, returns a long.
    /// </summary>
    public delegate long PluginCallback(IBinaryRawReader input, IBinaryRawWriter output);
}

namespace Apache.Ignite.Core.Interop
{
    /// <summary>
    /// Target on the server side, called by op code.
    /// </summary>
    public interface IPlatformTarget
    {
        /// <summary>Sends a long, returns a long.</summary>
        long InLongOutLong(int type, long val);

        /// <summary>Sends what the action writes, returns a long.</summary>
        long InStreamOutLong(int type, Action<IBinaryRawWriter> writeAction);

        /// <summary>Sends what the action writes, returns what the read function makes of the reply.</summary>
        T InStreamOutStream<T>(int type, Action<IBinaryRawWriter> writeAction, Func<IBinaryRawReader, T> readAction);

        /// <summary>Returns what the read function makes of the reply.</summary>
        T OutStream<T>(int type, Func<IBinaryRawReader, T> readAction);

        /// <summary>Gets another target.</summary>
        IPlatformTarget OutObject(int type);

        /// <summary>Runs the op and returns its task; a null read function yields the default.</summary>
        Task<T> DoOutOpAsync<T>(int type, Action<IBinaryRawWriter> writeAction, Func<IBinaryRawReader, T> readAction);
    }
}
