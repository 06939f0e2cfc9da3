using System;
using System.ComponentModel;
using Torronix.ApciPlus.Architecture.Results;

namespace Torronix.ApciPlus.Architecture.Commands.Fault
{
    /// <summary>
    /// Class for asynchronous fault count request event params.
    /// </summary>
    [Obsolete("Use ExecuteAsync() commands instead")]
    public class FaultCountRequestAsyncCompletedArgs : AsyncCompletedEventArgs
    {
        /// <summary>
        /// Assigned once in the constructor and may be null when the request did not succeed.
        /// </summary>
        private IFaultCountResults countResults;

        /// <summary>
        /// Initializes a new instance of the FaultCountRequestAsyncCompletedArgs class
        /// </summary>
        internal FaultCountRequestAsyncCompletedArgs(IFaultCountResults countResults, Exception e, bool cancelled, object userState)
            : base(e, cancelled, userState)
        {
            this.countResults = countResults;
        }

        /// <summary>
        /// Gets the fault count results.
        /// </summary>
        public IFaultCountResults FaultCountResults
        {
            // Fault count results are only handed out after a successful completion.
            get
            {
                // Throws on cancel or error rather than returning the possibly null field.
                RaiseExceptionIfNecessary();
                return countResults;
            }
        }
    }
}
