using System;
using System.ComponentModel;
using Torronix.ApciPlus.Tea2Plus.Results;

/// <include file="Documentation/ProjectDocumentation.xml" path="ProjectDocumentation/VehicleModeRequestAsyncCompletedArgs/*" />
namespace Torronix.ApciPlus.Tea2Plus.Commands.VehicleModeRequest
{
    /// <summary>
    /// Gives individual results along with System.ComponentModel.AsyncCompletedEventArgs.
    /// </summary>
    [Obsolete("Use ExecuteAsync() commands instead")]
    public class VehicleModeRequestAsyncCompletedArgs : global::System.ComponentModel.AsyncCompletedEventArgs
    {
        /// <summary>
        /// This field is set once in the constructor. It is read only through VehicleModeResults,
        /// which applies the base class's error and cancellation checks first.
        /// </summary>
        private readonly VehicleModeResults vehicleModeResults;
        /// <summary>
        /// Construct a System.ComponentModel.AsyncCompletedEventArgs that describes any error that occurred
        /// and if the asynchronous operation  was canceled.
        /// </summary>
        /// <param name="vehicleModeResults">Vehicle mode results</param>
        /// <param name="e">Any error that occurred during asynchronous operation.</param>
        /// <param name="cancelled">A value indicating whether the asynchronous operation was canceled.</param>
        /// <param name="userState">The unique identifier for the asynchronous task.</param>
        internal VehicleModeRequestAsyncCompletedArgs(VehicleModeResults vehicleModeResults,
                                                      Exception e,
                                                      bool cancelled,
                                                      object userState) :
            base(e, cancelled, userState)
        {
            this.vehicleModeResults = vehicleModeResults;
        }

        /// <summary>
        /// Gets vehicle mode results
        /// </summary>
        public VehicleModeResults VehicleModeResults
        {
            get
            {
                // Reading the results throws if the request failed (wrapping Error) or was
                // cancelled. This stops callers from acting on vehicle mode results from a request
                // that did not finish.
                RaiseExceptionIfNecessary();
                return vehicleModeResults;
            }
        }
    }
}
