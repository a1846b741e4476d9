namespace JalviVio.Core.Security
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Security API.
    /// </summary>
    public interface ISecurity
    {
        /// <summary>
        /// Gets the authenticated subjects.
        /// </summary>
        ICollection<ISecuritySubject> GetAuthenticatedSubjects();

        /// <summary>
        /// Gets the authenticated subject by ID, or null when the ID is not known.
        /// </summary>
        /// <param name="subjectId">The subject ID.</param>
        ISecuritySubject GetAuthenticatedSubject(Guid subjectId);
    }
}
