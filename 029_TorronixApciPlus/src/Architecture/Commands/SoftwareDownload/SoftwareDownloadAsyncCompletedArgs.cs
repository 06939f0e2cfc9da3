/*
 * Completion arguments for an event-based software download. They keep the download results with
 * the error, cancellation flag and user state stored by AsyncCompletedEventArgs, and reading the
 * results goes through the base class's error check.
 */
using System.ComponentModel;
using Torronix.ApciPlus.Architecture.Results;

namespace Torronix.ApciPlus.Architecture.Commands.SoftwareDownload
{
    /// <summary>
    /// Actual result for a software download
    /// </summary>
    [System.Obsolete("Use ExecuteAsync() commands instead")]
    public class SoftwareDownloadAsyncCompletedArgs : AsyncCompletedEventArgs
    {
        private ISoftwareDownloadResults results;
        internal SoftwareDownloadAsyncCompletedArgs(ISoftwareDownloadResults results,
            System.Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;    
        }

        /// <summary>
        /// Actual result for a software download
        /// </summary>       
        public ISoftwareDownloadResults Results
        {
            get
            {
                // Throws when the download failed or was cancelled, so the results are returned
                // only for a completed download.
                RaiseExceptionIfNecessary();
                return results;
            }
        }
    }
}
