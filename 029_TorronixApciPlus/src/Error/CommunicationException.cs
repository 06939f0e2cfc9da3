/*
 * Carries a CommunicationProblem with optional detail. Each constructor builds the message as
 * "Communication problem: {problem}." and appends a caller message, the inner exception's message,
 * or the service id and address. Only the constructor taking an address and a service id fills
 * AddressInfo and SI; the others leave both null.
 */
using System;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Error
{
    /// <summary>
    /// A request could not be sent or its response could not be read.
    /// </summary>
    public class CommunicationException : Exception
    {
        internal CommunicationException(CommunicationProblem problem)
            : base(string.Format("Communication problem: {0}.", problem))
        {
            Problem = problem;
        }

        internal CommunicationException(CommunicationProblem problem, string message)
            : base(string.Format("Communication problem: {0}. {1}", problem, message))
        {
            Problem = problem;
        }

        /// <summary>
        /// The null-conditional lets a null inner exception leave the text after the problem empty
        /// instead of throwing.
        /// </summary>
        internal CommunicationException(CommunicationProblem problem, Exception innerException)
            : base(string.Format("Communication problem: {0}. {1}", problem, innerException?.Message), innerException)
        {
            Problem = problem;
        }

        internal CommunicationException(CommunicationProblem problem, string message, Exception innerException)
            : base(string.Format("Communication problem: {0}. {1}", problem, message), innerException)
        {
            Problem = problem;
        }

        /// <summary>
        /// The service id is formatted as two hex digits, so 0x22 gives "Request 0x22 to ..."; the
        /// address uses AI's own string form.
        /// </summary>
        internal CommunicationException(CommunicationProblem problem, AI addressInfo, byte si)
            : base(string.Format("Communication problem: {0}. Request 0x{1:X2} to {2}.", problem, si, addressInfo))
        {
            Problem = problem;
            AddressInfo = addressInfo;
            SI = si;
        }

        /// <summary>
        /// Each of the five constructors sets it, so it always names the problem.
        /// </summary>
        public CommunicationProblem Problem { get; private set; }

        /// <summary>
        /// Address of the failed request, when known.
        /// </summary>
        public AI? AddressInfo { get; private set; }

        /// <summary>
        /// Service identifier of the failed request, when known.
        /// </summary>
        public byte? SI { get; private set; }
    }
}
