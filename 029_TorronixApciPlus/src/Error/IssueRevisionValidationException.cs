/*
 * Rejects an issue and revision value. The message shows the value after
 * StringValidator.MakePrint, while IssueRevision keeps the raw text.
 */
using System;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Error
{
    public class IssueRevisionValidationException : Exception
    {
        public string IssueRevision { get; internal set; }

        internal IssueRevisionValidationException(string issueRevision) : base(string.Format("Value '{0}' is not valid as issue and revision.",StringValidator.MakePrint(issueRevision)))
        {
            IssueRevision = issueRevision;
        }
    }
}
