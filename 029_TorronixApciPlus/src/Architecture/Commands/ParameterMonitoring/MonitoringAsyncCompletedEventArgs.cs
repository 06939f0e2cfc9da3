/*
 * Hands the result of an event-based parameter monitoring run to completion handlers, together
 * with the error, cancellation and user state stored by the base class.
 */
using System.ComponentModel;
using Torronix.ApciPlus.Architecture.Results;

namespace Torronix.ApciPlus.Architecture.Commands.ParameterMonitoring
{
    [System.Obsolete("Use ExecuteAsync() commands instead")]
    public class MonitoringAsyncCompletedEventArgs : AsyncCompletedEventArgs
    {
        private readonly ParameterMonitoringResult history;

        internal MonitoringAsyncCompletedEventArgs(ParameterMonitoringResult result,System.Exception error, bool cancelled, object userState)
            : base(error, cancelled, userState)
        {
            history = result;
        }

        public IParameterMonitoringResult Histories {
            get
            {
                // Rethrows a stored error, or reports cancellation, before the monitoring result
                // is exposed through its interface type.
                RaiseExceptionIfNecessary();
                return history;
            }
        }
    }
}
