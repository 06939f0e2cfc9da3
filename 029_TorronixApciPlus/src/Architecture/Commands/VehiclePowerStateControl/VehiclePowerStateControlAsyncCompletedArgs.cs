/*
 * Completion arguments for the event-based vehicle power state control. They store a parameter
 * control result and, on each read, present it as power-state-specific results once the base class
 * has confirmed success.
 */
using System.ComponentModel;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Tea2Plus.Results;

namespace Torronix.ApciPlus.Architecture.Commands.VehiclePowerStateControl
{
    [System.Obsolete("Use ExecuteAsync() commands instead")]
    public class VehiclePowerStateControlAsyncCompletedArgs : AsyncCompletedEventArgs
    {
        private readonly IParameterControlResults vehiclePowerStateControlResult;
        internal VehiclePowerStateControlAsyncCompletedArgs(IParameterControlResults vehiclePowerStateControlResult,
                                                            System.Exception e, bool cancelled, object userState)
            : base(e, cancelled, userState)
        {
            this.vehiclePowerStateControlResult = vehiclePowerStateControlResult;
        }

        public VehiclePowerStateControlResults PowerStateControlResults
        {
            get
            {
                RaiseExceptionIfNecessary();
                // Each read builds a new wrapper. The "as" cast yields null when the stored result
                // is not a ParameterControlResults, and that null is then passed to the wrapper.
                return new VehiclePowerStateControlResults(vehiclePowerStateControlResult as ParameterControlResults);
            }
        }
    }
}
