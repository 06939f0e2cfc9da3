using System.Collections.Generic;
using System.ComponentModel;
using Torronix.ApciPlus.Architecture.Entities;

namespace Torronix.ApciPlus.Architecture.Commands.Fault
{
    /// <summary>
    /// Class storing fault progress event params.
    /// </summary>
    public class FaultRequestProgressChangedArgs : ProgressChangedEventArgs
    {
        /// <summary>
        /// Initializes a new instance of the FaultRequestProgressChangedArgs class
        /// </summary>
        internal FaultRequestProgressChangedArgs(IList<IFault> faults, int progressPercentage, object userState)
            : base(progressPercentage, userState)
        {
            // Holds the producer's list instance directly; no copy is taken.
            Faults = faults;
        }

        /// <summary>
        /// Gets the faults list.
        /// </summary>
        public IList<IFault> Faults { get; }
    }
}
