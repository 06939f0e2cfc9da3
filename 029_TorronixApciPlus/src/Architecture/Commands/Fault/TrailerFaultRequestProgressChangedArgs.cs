using System.Collections.Generic;
using System.ComponentModel;
using Torronix.ApciPlus.Architecture.Entities;

namespace Torronix.ApciPlus.Architecture.Commands.Fault
{
    /// <summary>
    /// Class storing trailer fault progress event params.
    /// </summary>
    public class TrailerFaultRequestProgressChangedArgs : ProgressChangedEventArgs
    {
        /// <summary>
        /// Initializes a new instance of the TrailerFaultRequestProgressChangedArgs class
        /// </summary>
        internal TrailerFaultRequestProgressChangedArgs(IList<IFault> faults, int progressPercentage, object userState)
            : base(progressPercentage, userState)
        {
            // Holds the producer's list instance directly, so later changes to it show through
            // here.
            Faults = faults;
        }

        /// <summary>
        /// Gets the faults list.
        /// </summary>
        public IList<IFault> Faults { get; }
    }
}
