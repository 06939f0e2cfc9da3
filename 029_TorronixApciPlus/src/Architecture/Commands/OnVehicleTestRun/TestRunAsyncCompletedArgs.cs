using System;
using System.ComponentModel;

namespace Torronix.ApciPlus.Architecture.Commands.OnVehicleTestRun
{
    /// <summary>
    /// Class for asynchronous on vehicle test run event params. 
    /// </summary>
    [Obsolete("Use ExecuteAsync() commands instead")]
    public class TestRunAsyncCompletedArgs : AsyncCompletedEventArgs
    {
        /// <summary>
        /// Held as given, and may be null. It is only handed out through the getter below, which
        /// checks error and cancel state first.
        /// </summary>
        private readonly Results.IOnVehicleTestRunResults onVehicleTestRunResult;

        /// <summary>
        /// Initializes a new instance of the TestRunAsyncCompletedArgs class
        /// </summary>
        internal TestRunAsyncCompletedArgs(Results.IOnVehicleTestRunResults testRunResults, Exception error, bool cancelled, object userState)
            : base(error, cancelled, userState)
        {
            // No copy is taken, so the caller sees the same results object the operation produced.
            onVehicleTestRunResult = testRunResults;
        }

        /// <summary>
        /// Gets on vehicle test run results.
        /// </summary>
        public Results.IOnVehicleTestRunResults OnVehicleTestRunResult
        {
            // Reading the results of a failed or cancelled run throws instead of returning a
            // partial value.
            get
            {
                // Throws InvalidOperationException when Cancelled is true, and
                // TargetInvocationException wrapping Error when Error is set.
                RaiseExceptionIfNecessary();
                return onVehicleTestRunResult;
            }
        }
    }
}
