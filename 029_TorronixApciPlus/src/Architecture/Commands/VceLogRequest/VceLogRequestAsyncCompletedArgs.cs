/*
 * Completion arguments for a VCE log request, holding the log results with the base error,
 * cancellation flag and user state.
 */
using System.ComponentModel;
using Torronix.ApciPlus.Architecture.Results;

namespace Torronix.ApciPlus.Architecture.Commands.VceLogRequest
{
    [System.Obsolete("Use ExecuteAsync() commands instead")]
    public class VceLogRequestAsyncCompletedArgs : AsyncCompletedEventArgs
    {
        internal VceLogRequestAsyncCompletedArgs(IVceLogResults results, System.Exception e, bool cancelled, object userState) : base(e, cancelled, userState)
        {
            // The stored results are returned ungated, even for a failed or cancelled request.
            VceLogResults = results;
        }

        public IVceLogResults VceLogResults { get; private set; }
    }
}
