/*
 * Completion arguments for a periodic data read, carrying the read result alongside the base
 * error, cancellation flag and user state.
 */
using System;
using System.ComponentModel;
using Torronix.ApciPlus.Tea2Plus.Results;

namespace Torronix.ApciPlus.Architecture.Commands.ReadPeriodicData
{
    /// <summary>
    /// Result of a ReadPeriodicData command
    /// </summary>
    [System.Obsolete("Use ExecuteAsync() commands instead")]
    public class ReadPeriodicDataCompletedEventArgs : AsyncCompletedEventArgs
    {
        internal ReadPeriodicDataCompletedEventArgs(ReadPeriodicDataResult result, Exception error, bool cancelled, object userState)
            : base(error, cancelled, userState)
        {
            Result = result;
        }

        /// <summary>
        /// This getter skips RaiseExceptionIfNecessary, so it returns its value even when Error is
        /// set or Cancelled is true. Handlers check those flags themselves.
        /// </summary>
        public ReadPeriodicDataResult Result { get; }
    }
}
