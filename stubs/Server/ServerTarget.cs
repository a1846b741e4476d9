// Stand-in for the plug-in's server half (a Java plug-in inside the node), which no registry here serves:
// a target that answers op codes over the stand-in stream.
using System;
using System.Threading.Tasks;
using Apache.Ignite.Core.Binary;
using Apache.Ignite.Core.Common;
using Apache.Ignite.Core.Impl;
using Apache.Ignite.Core.Impl.Binary;
using Apache.Ignite.Core.Interop;

namespace JalviVio.Server
{
    /// <summary>
    /// An error of the server half, carrying its server class name.
    /// </summary>
    internal sealed class ServerException : Exception
    {
        /// <summary>Initializes a new instance of the <see cref="ServerException"/> class.</summary>
        public ServerException(string className, string message) : base(message)
        {
            ClassName = className;
        }

        /// <summary>Gets the server class name.</summary>
        public string ClassName { get; private set; }
    }

    /// <summary>
    /// A server-side target. This base answers no op: it serves as the snapshot target as it is.
    /// </summary>
    internal class ServerTarget : IPlatformTarget
    {
        /// <summary>Initializes a new instance of the <see cref="ServerTarget"/> class.</summary>
        public ServerTarget(IgniteNode node)
        {
            Node = node;
        }

        /// <summary>Gets the node.</summary>
        protected IgniteNode Node { get; private set; }

        /** <inheritdoc /> */
        public long InLongOutLong(int type, long val)
        {
            return Call(type, w => w.WriteLong(val), new BinaryStream());
        }

        /** <inheritdoc /> */
        public long InStreamOutLong(int type, Action<IBinaryRawWriter> writeAction)
        {
            return Call(type, writeAction, new BinaryStream());
        }

        /** <inheritdoc /> */
        public T InStreamOutStream<T>(int type, Action<IBinaryRawWriter> writeAction,
            Func<IBinaryRawReader, T> readAction)
        {
            var output = new BinaryStream();
            Call(type, writeAction, output);

            var res = readAction(output);
            output.EnsureFullyRead();

            return res;
        }

        /** <inheritdoc /> */
        public T OutStream<T>(int type, Func<IBinaryRawReader, T> readAction)
        {
            return InStreamOutStream(type, null, readAction);
        }

        /** <inheritdoc /> */
        public IPlatformTarget OutObject(int type)
        {
            return GetTarget(type) ?? throw new IgniteException("Unsupported target: " + type);
        }

        /** <inheritdoc /> */
        public Task<T> DoOutOpAsync<T>(int type, Action<IBinaryRawWriter> writeAction,
            Func<IBinaryRawReader, T> readAction)
        {
            try
            {
                return Task.FromResult(InStreamOutStream(type, writeAction, readAction ?? (r => default(T))));
            }
            catch (Exception e)
            {
                return Task.FromException<T>(e);
            }
        }

        /// <summary>
        /// Runs an op: reads its input, may write output, returns a long.
        /// </summary>
        protected virtual long Invoke(int type, BinaryStream input, BinaryStream output)
        {
            throw new IgniteException("Unsupported operation: " + type);
        }

        /// <summary>
        /// Gets another target, or null.
        /// </summary>
        protected virtual IPlatformTarget GetTarget(int type)
        {
            return null;
        }

        /// <summary>
        /// Runs an op; an error of the server half reaches the caller through the node's exception mapping.
        /// </summary>
        private long Call(int type, Action<IBinaryRawWriter> writeAction, BinaryStream output)
        {
            var input = new BinaryStream();

            if (writeAction != null)
                writeAction(input);

            try
            {
                var res = Invoke(type, input, output);
                input.EnsureFullyRead();

                return res;
            }
            catch (ServerException e)
            {
                throw Node.MapError(e.ClassName, e.Message);
            }
        }
    }
}
