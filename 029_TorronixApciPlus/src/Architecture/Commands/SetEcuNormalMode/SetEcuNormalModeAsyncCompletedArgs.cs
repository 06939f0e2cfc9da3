/*
 * Completion arguments for setting an ECU back to normal mode, holding the results next to the
 * base error, cancellation flag and user state.
 */
using System.ComponentModel;
using Torronix.ApciPlus.Architecture.Results;

namespace Torronix.ApciPlus.Architecture.Commands.SetEcuNormalMode
{
    [System.Obsolete("Use ExecuteAsync() commands instead")]
    public class SetEcuNormalModeAsyncCompletedArgs : AsyncCompletedEventArgs
    {
        internal SetEcuNormalModeAsyncCompletedArgs(ISetEcuNormalModeResults results, System.Exception e,
            bool cancelled, object userState)
            : base(e, cancelled, userState)
        {
            SetEcuNormalModeResults = results;
        }

        /// <summary>
        /// Read without any base-class check, so the value is available whether or not the
        /// operation failed or was cancelled.
        /// </summary>
        public ISetEcuNormalModeResults SetEcuNormalModeResults { get; private set; }
    }
}
