using System;
using System.Collections.Generic;
using Torronix.ApciPlus.Architecture.Entities;

namespace Torronix.ApciPlus.Architecture.Commands.OnVehicleTestRequest
{
    /// <summary>
    /// Represents an intermediate status report of an ongoing OnVehicleTestRequest.
    /// </summary>
    public class TestRequestProgress : IProgressReport
    {
        /// <summary>
        /// Initializes a new TestRequestProgress instance.
        /// </summary>
        /// <param name="tests"></param>
        /// <param name="progressPercentage">Progress expressed in percent.</param>
        internal TestRequestProgress(IList<IOnVehicleTestDefinition> tests, int progressPercentage)
        {
            // The tests argument is accepted but not stored; only the percentage reaches the
            // report.
            this.ProgressPercentage = progressPercentage;
        }
                
        /// <summary>
        /// Progress expressed as percent.
        /// </summary>
        public int ProgressPercentage { get; }
    }
}
