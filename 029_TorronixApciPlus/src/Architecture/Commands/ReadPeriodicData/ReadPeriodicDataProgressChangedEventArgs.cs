/*
 * Progress report for a periodic data read, passing along the list of samples supplied by the
 * raiser with the percentage and user state.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace Torronix.ApciPlus.Architecture.Commands.ReadPeriodicData
{
    public class ReadPeriodicDataProgressChangedEventArgs : ProgressChangedEventArgs
    {
        internal ReadPeriodicDataProgressChangedEventArgs(List<PeriodicDataSample> progressItems, int progressPercentage, object userState)
            : base(progressPercentage, userState)
        {
            ProgressItems = progressItems;
        }

        public List<PeriodicDataSample> ProgressItems { get; }
    }
}
