using System.Collections.Generic;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.ApciPlusWrapper.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Commands.OnVehicleTestRun.Tea2Plus
{
    /// <summary>
    ///     Represents the response to a <see cref="Tea2PlusOnVehicleTestRunRequest" />.
    /// </summary>
    public class Tea2PlusOnVehicleTestRunResponse : ITea2PlusOnVehicleTestRunResponse
    {
        /// <summary>
        ///     Gets and sets whether the operation was cancelled. A value of
        ///     <c>null</c> indicates that the operation has not been started yet.
        /// </summary>
        public bool? Cancelled { get; set; }

        /// <summary>
        ///     Gets and sets the progress of the operation in a 0 - 100 %
        ///     interval.
        /// </summary>
        public uint Progress { get; set; }

        /// <summary>
        ///     Gets and sets the error that may have occurred during the
        ///     operation.
        /// </summary>
        public ApciPlusWrapperException Error { get; set; }

        /// <summary>
        ///     Gets and sets the results of on vehicle tests.
        /// </summary>
        public IReadOnlyList<IOnVehicleTestRunResult> OnVehicleTestRunResult { get; set; }
    }
}
