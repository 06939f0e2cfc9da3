/*
 * Completion arguments for a traffic request, holding its results beside the base error,
 * cancellation flag and user state.
 */
using System.ComponentModel;
using Torronix.ApciPlus.Architecture.Results;

namespace Torronix.ApciPlus.Architecture.Commands.TrafficRequest
{
    [System.Obsolete("Use ExecuteAsync() commands instead")]
    public class TrafficRequestAsyncCompletedArgs : AsyncCompletedEventArgs
    {
        internal TrafficRequestAsyncCompletedArgs(ITrafficRequestResults results, System.Exception error, bool cancelled, object userState) : base(error, cancelled, userState)
        {
            TrafficRequestResults = results;
        }

        /// <summary>
        /// Not gated by RaiseExceptionIfNecessary, so it reads fine even when Error or Cancelled is
        /// set.
        /// </summary>
        public ITrafficRequestResults TrafficRequestResults { get; private set; }
    }
}
