/*
 * Wraps the single vehicle power state result from one node and exposes its value, error,
 * readiness flag and responding node, giving the interface the node and value as INodeId and
 * object through explicit implementations. HasError and HasValue are independent: HasValue only
 * checks that the value is not NotAvailable, whatever the error.
 */
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Tea2Plus.Results;

namespace Torronix.ApciPlus.Tea2Plus.Entities
{
    public class VehiclePowerState : IVehiclePowerState
    {
        private readonly VehiclePowerStateResult vehiclePowerStateResult;
        public VehiclePowerState(VehiclePowerStateResult vehiclePowerStateResult)
        {
            this.vehiclePowerStateResult = vehiclePowerStateResult;
        }

        /// <summary>
        /// Gets if an error happended when the vehicle power state was read.
        /// </summary>
        public bool HasError
        {
            get { return this.vehiclePowerStateResult.Error != null; }
        }

        /// <summary>
        /// Gets if the vehicle power state has a valid value.
        /// </summary>
        public bool HasValue
        {
            get
            {
                return this.vehiclePowerStateResult.VehiclePowerStateValue !=
                       VehiclePowerStateValue.NotAvailable;
            }
        }

        /// <summary>
        /// Gets the normalized vehicle power state
        /// </summary>
        public VehiclePowerStateValue Value
        {
            get
            {
                return this.vehiclePowerStateResult.VehiclePowerStateValue;
            }
        }

        /// <summary>
        /// Gets whether the vehicle is ready to be communicated with on PLC.
        /// </summary>
        public bool ReadyToCommunicate
        {
            get 
            { 
                return this.vehiclePowerStateResult.ReadyToCommunicate;
            }
        }

        /// <summary>
        /// The interface sees the node as INodeId, while the class keeps the Tea2PlusNodeId view
        /// private.
        /// </summary>
        INodeId IVehiclePowerState.RespondingNode
        {
            get
            {
                return this.RespondingNode;
            }
        }
        private Tea2PlusNodeId RespondingNode
        {
            get
            {
                return this.vehiclePowerStateResult.RespondingNode;
            }
        }

        object IVehiclePowerState.Value
        {
            get
            {
                return this.Value;
            }
        }

        public System.Exception Error
        {
            get
            {
                return this.vehiclePowerStateResult.Error;
            }
        }

        public override string ToString()
        {
            string res = "Vehicle power state: ";
            // An error wins over the value, so a result with both prints only the error; with
            // neither, the text ends in "undefined". The value form matches VehicleMode, e.g. 0x0a
            // for a value of 10.
            if (this.HasError)
            {
                res += string.Format(" [Error: {0}]", this.Error);
            }
            else if (this.HasValue)
            {
                var val = this.Value;
                res += string.Format("{0} (0x{1:x2})", val, (byte) val);
            }
            else
            {
                res += "undefined";
            }

            return res;
        }
    }
}
