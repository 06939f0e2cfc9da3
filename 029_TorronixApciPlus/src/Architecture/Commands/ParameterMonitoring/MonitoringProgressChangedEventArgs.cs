/*
 * Progress report for parameter monitoring that adds the latest sample for each monitored
 * parameter to the base percentage and user state.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Torronix.ApciPlus.Architecture.Entities;

namespace Torronix.ApciPlus.Architecture.Commands.ParameterMonitoring
{
    public class MonitoringProgressChangedEventArgs : ProgressChangedEventArgs
    {
        internal MonitoringProgressChangedEventArgs(Dictionary<IParameter, MonitorSample> currentHistories, int progressPercentage, object userState)
            : base(progressPercentage, userState)
        {
            // Keeps the caller's dictionary reference itself, so handlers see the same instance
            // the raiser filled.
            ChangedValues = currentHistories;
        }

        /// <summary>
        /// Monitored Parameters
        /// </summary>
        public Dictionary<IParameter, MonitorSample> ChangedValues { get; }

    }
}
