using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.ApciWrapper;
using System;

namespace Torronix.ApciPlus.Tea2
{
    /// <summary>
    /// A snapshot of the DSR line state taken at construction. Error decides between HasError and
    /// HasValue, so exactly one of the two is true.
    /// </summary>
    public class VehiclePowerState : IVehiclePowerState
    {
        Apci.ComStatus comStatus;
        Apci.ReasonForNoDsr reason;

        public VehiclePowerState(VehiclePowerStateResult result)
        {
            this.Error = result.Error;
            // Only the DSR fields are copied from the result. The other ComStatus fields keep
            // their default values.
            this.comStatus = new Apci.ComStatus { currentDsrStatus = result.Dsr, dsrHasBeenDown = result.DsrHasBeenDown };
            this.reason = result.Reason;
        }

        /// <summary>
        /// True if error was present during the execution to fetch DSR state from the vehicle. E.g. no vehicle connected.
        /// </summary>
        public bool HasError { get { return Error != null; } }

        /// <summary>
        /// True if no error was present during the execution to fetch DSR state from the vehicle.
        /// </summary>
        public bool HasValue { get { return Error == null; } }
        
        /// <summary>
        /// Possible exception set during get DSR state
        /// </summary>
        public Exception Error { get; private set; }

        object IVehiclePowerState.Value => Value;

        /// <summary>
        /// True if the vehicle is ready to communicate.
        /// </summary>
        public bool ReadyToCommunicate { get { return comStatus.currentDsrStatus == 1 && Error == null; } }

        /// <summary>    
        /// Node responding.
        /// </summary>
        public INodeId RespondingNode { get { return null; } }

        /// <summary>
        /// A struct containing information regarding the status of the communication
        /// </summary>
        public Apci.ComStatus Value { get { return comStatus; } }

        public override string ToString()
        {
            string s = "Vehicle power state: ";

            if (HasError)
            {
                s += string.Format(" [Error: {0}]", Error);
            }
            else if (HasValue)
            {
                Apci.ComStatus value = Value;
                s += string.Format("Dsr={0}, Dsr has been down = {1}",
                    value.currentDsrStatus, value.dsrHasBeenDown);
                // A reason is shown only when DSR reads 0, which means no DSR.
                if (value.currentDsrStatus == 0)
                {
                    s += string.Format(" Reason: {0} ({1} {2})", reason.ReasonText, reason.Reason, reason.ComProvider);
                }
            }
            else
            {
                s += "undefined";
            }
            return s;
        }
    }
}
