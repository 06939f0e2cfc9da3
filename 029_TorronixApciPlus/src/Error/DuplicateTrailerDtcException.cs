using System;
using System.Collections.Generic;
using Torronix.ApciPlus.Tea2Plus.Entities;

namespace Torronix.ApciPlus.Error
{
    /// <summary>
    /// A trailer node reported the same fault code more than once.
    /// </summary>
    public class DuplicateTrailerDtcException : Exception
    {
        internal DuplicateTrailerDtcException(List<Tea2PlusTrailerFault> faults, string message)
            : base(message)
        {
            Faults = faults;
        }

        public List<Tea2PlusTrailerFault> Faults { get; private set; }
    }
}
