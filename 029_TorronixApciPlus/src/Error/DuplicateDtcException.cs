using System;
using System.Collections.Generic;
using Torronix.ApciPlus.Tea2Plus.Entities;

namespace Torronix.ApciPlus.Error
{
    /// <summary>
    /// A node reported the same fault code more than once.
    /// </summary>
    public class DuplicateDtcException : Exception
    {
        internal DuplicateDtcException(IList<Tea2PlusFault> faults, Tea2PlusNodeId nodeId, string message)
            : base(message)
        {
            Faults = faults;
            NodeId = nodeId;
        }

        public IList<Tea2PlusFault> Faults { get; private set; }

        public Tea2PlusNodeId NodeId { get; private set; }
    }
}
