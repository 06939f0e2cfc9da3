using System.Collections.Generic;
using System.ComponentModel;

namespace Torronix.ApciPlus.Architecture.Commands.Fault
{
    /// <summary>
    /// Class storing fault count progress event params.
    /// </summary>
    public class FaultCountRequestProgressChangedArgs : ProgressChangedEventArgs
    {
        /// <summary>
        /// Initializes a new instance of the FaultCountRequestProgressChangedArgs class.
        /// </summary>
        internal FaultCountRequestProgressChangedArgs(IList<IFaultCount> faultCounts, int progressPercentage, object userState)
            : base(progressPercentage, userState)
        {
            // Shared list reference. Handlers should not assume it stays unchanged after the event
            // returns.
            FaultCounts = faultCounts;
        }

        /// <summary>
        /// Gets the fault counts list.
        /// </summary>
        public IList<IFaultCount> FaultCounts { get; }
    }
}
