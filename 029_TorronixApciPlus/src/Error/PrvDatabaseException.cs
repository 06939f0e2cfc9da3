/*
 * Reports a failure to open the PRV database. The reason value is printed after "Reason:" and kept
 * in PrvExceptionReason.
 */
using System;

namespace Torronix.ApciPlus.Error
{
    public class PrvDatabaseException : Exception
    {
        internal PrvDatabaseException(PrvExceptionReason prvExceptionReason) : base(string.Format("Failed to open PRV database. Reason: {0}", prvExceptionReason))
        {
            PrvExceptionReason = prvExceptionReason;
        }

        public PrvExceptionReason PrvExceptionReason { get; }
    }
}
