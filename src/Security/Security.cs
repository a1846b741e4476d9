namespace JalviVio.Core.Security
{
    using System;
    using System.Collections.Generic;
    using Apache.Ignite.Core.Binary;
    using Apache.Ignite.Core.Interop;

    /// <summary>
    /// Security API implementation.
    /// </summary>
    internal class Security : ISecurity
    {
        /** Target. */
        private readonly IPlatformTarget _target;

        /// <summary>
        /// Security operations.
        /// </summary>
        private enum Op
        {
            // ReSharper disable once InconsistentNaming
            GetAuthSubjects = 1,
            // ReSharper disable once InconsistentNaming
            GetAuthSubject = 2
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Security"/> class.
        /// </summary>
        /// <param name="target">The target.</param>
        public Security(IPlatformTarget target)
        {
            _target = target;
        }
        
        /** <inheritdoc /> */
        public ICollection<ISecuritySubject> GetAuthenticatedSubjects()
        {
            // The reply is a count followed by that many subjects in the SecuritySubject layout.
            return _target.OutStream((int) Op.GetAuthSubjects, r =>
            {
                var size = r.ReadInt();

                // The count is also the starting capacity, so a negative value throws here.
                var ret = new List<ISecuritySubject>(size);

                for (var i = 0; i < size; i++)
                    ret.Add(new SecuritySubject(r));

                return ret;
            });
        }

        /** <inheritdoc /> */
        public ISecuritySubject GetAuthenticatedSubject(Guid subjectId)
        {
            // A leading false flag means the ID is not known, and null is returned instead of a
            // subject.
            return _target.InStreamOutStream((int) Op.GetAuthSubject, 
                w => w.WriteGuid(subjectId), 
                r => r.ReadBoolean() ? new SecuritySubject(r) : null);
        }
    }
}
