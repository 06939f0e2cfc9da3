using System;

namespace Torronix.ApciPlus.Error
{
    /// <summary>
    /// Base of the errors of the software download routines (erase memory, check download of a
    /// module, check programming dependencies): the node's address, a message naming the routine
    /// and the detailed exception as inner exception.
    /// </summary>
    public abstract class SwdlRoutineException : Exception
    {
        /// <summary>
        /// Only this constructor sets Nrc78Timeout; e.g. 5000 reads "within the NRC78 timeout of
        /// 5000 ms". The others leave it 0.
        /// </summary>
        private protected SwdlRoutineException(string routine, ushort ta, uint nrc78Timeout, Exception innerException)
            : base(string.Format("{0} on node 0x{1:X4} aborted: no final response within the NRC78 timeout of {2} ms.", routine, ta, nrc78Timeout), innerException)
        {
            TA = ta;
            Nrc78Timeout = nrc78Timeout;
        }

        /// <summary>
        /// "failed" marks a routine that answered with a bad result.
        /// </summary>
        private protected SwdlRoutineException(string routine, ushort ta, RoutineResultException innerException)
            : base(string.Format("{0} on node 0x{1:X4} failed: {2}", routine, ta, innerException?.Message), innerException)
        {
            TA = ta;
        }

        /// <summary>
        /// "refused" marks a negative response to the routine request.
        /// </summary>
        private protected SwdlRoutineException(string routine, ushort ta, Iso14229NegativeResponseException innerException)
            : base(string.Format("{0} on node 0x{1:X4} refused: {2}", routine, ta, innerException?.Message), innerException)
        {
            TA = ta;
        }

        /// <summary>
        /// Overloads are chosen by the argument's static type: a RoutineResultException or negative
        /// response held in an Exception variable lands here and reads "failed".
        /// </summary>
        private protected SwdlRoutineException(string routine, ushort ta, Exception innerException)
            : base(string.Format("{0} on node 0x{1:X4} failed: {2}", routine, ta, innerException?.Message), innerException)
        {
            TA = ta;
        }

        /// <summary>
        /// Address of the node that ran the routine.
        /// </summary>
        public ushort TA { get; }

        /// <summary>
        /// The NRC78 timeout in ms that expired; 0 when the routine failed otherwise.
        /// </summary>
        public uint Nrc78Timeout { get; }
    }

    /// <summary>
    /// Each subclass supplies only its routine name and mirrors the base overloads, so the message
    /// wording follows the inner exception's static type.
    /// </summary>
    public class EraseMemoryException : SwdlRoutineException
    {
        private const string Routine = "Erase memory";

        internal EraseMemoryException(ushort ta, uint nrc78Timeout, Exception innerException) : base(Routine, ta, nrc78Timeout, innerException) { }

        internal EraseMemoryException(ushort ta, RoutineResultException innerException) : base(Routine, ta, innerException) { }

        internal EraseMemoryException(ushort ta, Iso14229NegativeResponseException innerException) : base(Routine, ta, innerException) { }

        internal EraseMemoryException(ushort ta, Exception innerException) : base(Routine, ta, innerException) { }
    }

    public class CheckDownloadModuleException : SwdlRoutineException
    {
        private const string Routine = "Check download of module";

        internal CheckDownloadModuleException(ushort ta, uint nrc78Timeout, Exception innerException) : base(Routine, ta, nrc78Timeout, innerException) { }

        internal CheckDownloadModuleException(ushort ta, RoutineResultException innerException) : base(Routine, ta, innerException) { }

        internal CheckDownloadModuleException(ushort ta, Iso14229NegativeResponseException innerException) : base(Routine, ta, innerException) { }

        internal CheckDownloadModuleException(ushort ta, Exception innerException) : base(Routine, ta, innerException) { }
    }

    public class CheckDependenciesException : SwdlRoutineException
    {
        private const string Routine = "Check programming dependencies";

        internal CheckDependenciesException(ushort ta, uint nrc78Timeout, Exception innerException) : base(Routine, ta, nrc78Timeout, innerException) { }

        internal CheckDependenciesException(ushort ta, RoutineResultException innerException) : base(Routine, ta, innerException) { }

        internal CheckDependenciesException(ushort ta, Iso14229NegativeResponseException innerException) : base(Routine, ta, innerException) { }

        internal CheckDependenciesException(ushort ta, Exception innerException) : base(Routine, ta, innerException) { }
    }
}
