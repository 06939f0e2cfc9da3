using System;

/// <include file="Documentation/ProjectDocumentation.xml" path="ProjectDocumentation/SoftwareDownloadAsyncCompletedArgs/*" />
namespace Torronix.ApciPlus.Tea2
{
    /// <summary>
    /// Gives results along with System.ComponentModel.AsyncCompletedEventArgs.
    /// </summary>
    // ReSharper disable once InconsistentNaming
    [Obsolete("Use ExecuteAsync() commands instead")]
    public class SoftwareDownloadAsyncCompletedArgs : global::System.ComponentModel.AsyncCompletedEventArgs
    {
        /// <summary>
        /// This field is set only by the constructor. Its value is exposed through Results, which
        /// applies the base class's error and cancellation checks.
        /// </summary>
        private ISoftwareDownloadResults results;
        /// <param name="results">Results</param>
        /// <param name="exception">Any error that occurred during asynchronous operation</param>
        /// <param name="cancelled">A value indicating whether the asynchronous operation was canceled</param>
        /// <param name="userState">The unique identifier for the asynchronous task</param>
        internal SoftwareDownloadAsyncCompletedArgs(ISoftwareDownloadResults results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        /// <summary>
        /// Gets <see cref="ISoftwareDownloadResults"/>
        /// </summary>
        public ISoftwareDownloadResults Results
        {
            get
            {
                // This throws if the operation failed (wrapping Error) or was cancelled, so a
                // caller can never read results from an incomplete download by mistake.
                RaiseExceptionIfNecessary();
                return results;
            }
        }
    }
}
