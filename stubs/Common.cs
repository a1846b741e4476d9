// Stand-in for Apache Ignite.NET, which no registry here serves: exceptions, argument checks and the
// handle registry.
using System;
using System.Collections.Concurrent;
using System.Runtime.Serialization;
using System.Threading;

namespace Apache.Ignite.Core.Common
{
    /// <summary>
    /// General Ignite exception.
    /// </summary>
    [Serializable]
    public class IgniteException : Exception
    {
        /// <summary>Initializes a new instance of the <see cref="IgniteException"/> class.</summary>
        public IgniteException()
        {
            // No-op.
        }

        /// <summary>Initializes a new instance of the <see cref="IgniteException"/> class.</summary>
        public IgniteException(string message) : base(message)
        {
            // No-op.
        }

        /// <summary>Initializes a new instance of the <see cref="IgniteException"/> class.</summary>
        public IgniteException(string message, Exception cause) : base(message, cause)
        {
            // No-op.
        }

        /// <summary>Initializes a new instance of the <see cref="IgniteException"/> class.</summary>
        protected IgniteException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // No-op.
        }
    }

    /// <summary>
    /// Creates the .NET exception for an error that the server half raised.
    /// </summary>
    public delegate Exception ExceptionFactory(string className, string message, Exception inner, IIgnite ignite);
}

namespace Apache.Ignite.Core.Impl.Common
{
    /// <summary>
    /// Argument checks.
    /// </summary>
    public static class IgniteArgumentCheck
    {
        /// <summary>Throws when the argument is null.</summary>
        public static void NotNull(object arg, string argName)
        {
            if (arg == null)
                throw new ArgumentNullException(argName);
        }

        /// <summary>Throws when the argument is null or empty.</summary>
        public static void NotNullOrEmpty(string arg, string argName)
        {
            if (string.IsNullOrEmpty(arg))
                throw new ArgumentException("'" + argName + "' argument should not be null or empty.", argName);
        }

        /// <summary>Throws when the condition does not hold.</summary>
        public static void Ensure(bool condition, string argName, string message)
        {
            if (!condition)
                throw new ArgumentException(message, argName);
        }
    }
}

namespace Apache.Ignite.Core.Impl.Handle
{
    /// <summary>
    /// Maps long handles to objects, so that the server half can refer to them.
    /// </summary>
    public class HandleRegistry
    {
        /** Objects by handle. */
        private readonly ConcurrentDictionary<long, object> _targets = new ConcurrentDictionary<long, object>();

        /** Last handle given. */
        private long _lastId;

        /// <summary>Keeps the object and returns its handle.</summary>
        public long AllocateSafe(object target)
        {
            var id = Interlocked.Increment(ref _lastId);

            _targets[id] = target;

            return id;
        }

        /// <summary>Gets the object of the handle; default when absent, unless told to throw.</summary>
        public T Get<T>(long id, bool throwOnAbsent)
        {
            object target;

            if (_targets.TryGetValue(id, out target))
                return (T) target;

            if (throwOnAbsent)
                throw new InvalidOperationException("Handle is absent: " + id);

            return default(T);
        }

        /// <summary>Forgets the handle; an absent one throws unless quiet.</summary>
        public void Release(long id, bool quiet)
        {
            object target;

            if (!_targets.TryRemove(id, out target) && !quiet)
                throw new InvalidOperationException("Handle is absent: " + id);
        }
    }
}
