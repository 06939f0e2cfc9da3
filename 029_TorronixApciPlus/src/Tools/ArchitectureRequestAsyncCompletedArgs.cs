using System;

namespace Torronix.ApciPlus.Tools
{
    [Obsolete("Use ExecuteAsync() commands instead")]
    public class ArchitectureRequestAsyncCompletedArgs : global::System.ComponentModel.AsyncCompletedEventArgs
    {
        /// <summary>
        /// This is a public mutable field rather than a property, and it is returned without
        /// calling RaiseExceptionIfNecessary. Unlike the other completed-args classes, reading it
        /// after an error or cancellation does not throw.
        /// </summary>
        public ArchitectureResults ArchitectureResults;

        /// <summary>
        /// Creates an instance of the ArchitectureRequestAsyncCompletedArgs class.
        /// </summary>
        /// <param name="error">Any error that occurred during asynchronous operation.</param>
        /// <param name="cancelled">A value indicating whether the asynchronous operation was canceled.</param>
        /// <param name="userState">The unique identifier for the asynchronous task.</param>
        /// <param name="architectureResults">The architecture results</param>
        internal ArchitectureRequestAsyncCompletedArgs(
            global::System.Exception error,
            bool cancelled,
            object userState, ArchitectureResults architectureResults)
            : base(error, cancelled, userState)
        {
            ArchitectureResults = architectureResults;
        }
    }
}
