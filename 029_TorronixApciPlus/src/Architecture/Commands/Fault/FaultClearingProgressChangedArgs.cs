using System.Collections.Generic;
using System.ComponentModel;

namespace Torronix.ApciPlus.Architecture.Commands.Fault
{
    /// <summary>
    /// Class storing fault clearing progress event params.
    /// </summary>
    public class FaultClearingProgressChangedArgs : ProgressChangedEventArgs
    {
        /// <summary>
        /// Initializes a new instance of the FaultClearingProgressChangedArgs class.
        /// </summary>
        internal FaultClearingProgressChangedArgs(IList<IFaultClearingProgress> progressItems, int progressPercentage, object userState)
            : base(progressPercentage, userState)
        {
            // The same list reference the producer passed; it is not copied.
            ProgressItems = progressItems;
        }

        /// <summary>
        /// Gets fault clear progress items.
        /// </summary>
        public IList<IFaultClearingProgress> ProgressItems { get; }
    }
}
