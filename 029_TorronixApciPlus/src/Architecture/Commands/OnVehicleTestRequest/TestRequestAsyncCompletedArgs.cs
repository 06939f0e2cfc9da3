using System;
using System.ComponentModel;
using Torronix.ApciPlus.Architecture.Results;

namespace Torronix.ApciPlus.Architecture.Commands.OnVehicleTestRequest
{
    /// <summary>
    /// AsyncStart for asyncronus on vehicle test requests
    /// </summary>    
    [Obsolete("Use ExecuteAsync() commands instead")]
    public class TestRequestAsyncCompletedArgs : AsyncCompletedEventArgs
    {
        /// <summary>
        /// May be null when the request failed or was cancelled. It is reached only through the
        /// checked getter.
        /// </summary>
        private readonly IOnVehicleTestRequestResults testRequestResults;

        /// <summary>
        /// Constructor for TestRequestAsyncCompletedArgs
        /// </summary>
        /// <param name="testRequestResults"></param>
        /// <param name="e"></param>
        /// <param name="cancelled"></param>
        /// <param name="userState"></param>
        internal TestRequestAsyncCompletedArgs(IOnVehicleTestRequestResults testRequestResults, Exception e, bool cancelled,
                                    object userState) : base(e, cancelled, userState)
        {
            this.testRequestResults = testRequestResults;
        }

        /// <summary>
        /// On vehicle Test Request Results.
        /// </summary>
        public IOnVehicleTestRequestResults TestRequestResults
        {
            // Follows the AsyncCompletedEventArgs rule, so the results are readable only after a
            // successful, uncancelled completion.
            get
            {
                // Throws if the request was cancelled or ended with an error, so a null result is
                // never returned silently in those cases.
                RaiseExceptionIfNecessary();
                return testRequestResults;
            }
        }
    }
}
