/*
 * Completion arguments for the event-based DoIP entity request, pairing its results with the
 * standard error, cancellation and user-state fields.
 */
using System;
using Torronix.ApciPlus.Tea2Plus.Commands.DoipEntityRequest;

/// <include file="Documentation/ProjectDocumentation.xml" path="ProjectDocumentation/DoipEntityRequestAsyncCompletedEventArgs/*" />
namespace Torronix.ApciPlus.Tea2Plus.Commands.DoipEntityRequest
{
    /// <summary>
    /// Implements AsyncEventArgs for DoIP entity request
    /// </summary>
    [Obsolete("Use ExecuteAsync() commands instead")]
    public class DoipEntityRequestAsyncCompletedEventArgs : global::System.ComponentModel.AsyncCompletedEventArgs
    {
        public DoipEntityRequestAsyncCompletedEventArgs(IDoipEntityResults result, Exception error, bool cancelled, object userState) : base(error, cancelled, userState)
        {
            Result = result;
        }

        /// <summary>
        /// Read directly without RaiseExceptionIfNecessary, so unlike
        /// VehicleModeRequestAsyncCompletedArgs it returns whatever was passed even when Error is
        /// set or the operation was cancelled.
        /// </summary>
        public IDoipEntityResults Result { get; }
    }
}
