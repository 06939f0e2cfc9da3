/*
 * Combines the vehicle mode values that several nodes reported into one answer. Each node result
 * carries either an error or a value. FirstOkResult picks the reference result that HasValue,
 * Value, HasConflicts and ToString build on, while Errors and IndividualVehicleModes split results
 * by whether they failed. Add appends more results, and equality and hashing are handed to the
 * wrapped VehicleModeResults.
 */
namespace Torronix.ApciPlus.Tea2Plus.Entities
{
    using System.Collections.Generic;
    using System.Linq;
    using Architecture.Entities;
    using Error;
    using Results;

    public class VehicleMode : IVehicleMode
    {
        private readonly VehicleModeResults vehicleModeResults;

        public VehicleMode(VehicleModeResults vehicleModeResults)
        {
            this.vehicleModeResults = vehicleModeResults;
        }

        /// <summary>
        /// Lets callers pass a plain list, which is wrapped in a new VehicleModeResults.
        /// </summary>
        public VehicleMode(IList<VehicleModeResult> vehicleModeResults) : this(new VehicleModeResults(vehicleModeResults))
        {
        }

        public void Add(IList<VehicleModeResult> vehicleModeResults)
        {
            this.vehicleModeResults.Add(vehicleModeResults);
        }

        /// <summary>
        /// Gets whether a valid value has been received from at least one node
        /// </summary>
        public bool HasValue
        {
            get
            {
                return this.FirstOkResult != null;
            }
        }

        /// <summary>
        /// Gets whether conflicting ECU vehicle mode values have been received
        /// </summary>
        public bool HasConflicts
        {
            get
            {
                var firstOkResult = this.FirstOkResult;
                // When no result is error-free, FirstOkResult is null, but vm.Error == null is
                // then false for every element, so it is never dereferenced and the answer is
                // false.
                return this.vehicleModeResults.Any(vm => vm.Error == null && vm.VehicleModeValue != firstOkResult.VehicleModeValue);
            }
        }

        /// <summary>
        /// Gets whether at least one ECU has reported an error when requested for its vehicle mode value
        /// </summary>
        public bool HasErrors
        {
            get
            {
                return this.vehicleModeResults.Any(vm => vm.Error != null);
            }
        }

        object IVehicleMode.Value
        {
            get
            {
                return this.Value;
            }
        }

        /// <summary>
        /// Gets a collection of ECU errors
        /// </summary>
        public IDictionary<Tea2PlusNodeId, System.Exception> Errors
        {
            get
            {
                // ToDictionary throws if the same NodeId appears twice among the selected results.
                return this.vehicleModeResults.Where(vm => vm.Error != null).ToDictionary(vm => vm.NodeId, vm => vm.Error);
            }
        }

        public IDictionary<Tea2PlusNodeId, VehicleModeValue> IndividualVehicleModes
        {
            get
            {
                return this.vehicleModeResults.Where(vm => vm.Error == null).ToDictionary(vm => vm.NodeId, vm => vm.VehicleModeValue);
            }
        }

        /// <summary>
        /// Gets the combined vehicle mode value
        /// </summary>
        /// <exception cref="VehicleModeException">Thrown if the value is undefined due to insufficient data or errors</exception>
        public VehicleModeValue Value
        {
            get
            {
                var firstOkResult = this.FirstOkResult;
                if (firstOkResult == null)
                {
                    // Reached when there are no results or every node reported an error; the
                    // exception carries the full result set.
                    throw new VehicleModeException(this.vehicleModeResults);
                }
                else
                {
                    return firstOkResult.VehicleModeValue;
                }
            }
        }

        private VehicleModeResult FirstOkResult
        {
            get
            {
                // Prefers the first error-free result whose value is a defined VehicleModeValue
                // member and falls back to the first error-free result with an undefined value; it
                // is null when no result is error-free. For example, an undefined raw value
                // followed by a defined one yields the defined one.
                var okResult = this.vehicleModeResults.FirstOrDefault(vm => vm.Error == null && VehicleModeValue.IsDefined(typeof(VehicleModeValue), vm.VehicleModeValue));
                if (okResult == null)
                {
                    return this.vehicleModeResults.FirstOrDefault(vm => vm.Error == null);
                }
                else
                {
                    return okResult;
                }
            }
        }

        public override bool Equals(object obj)
        {
            return this.Equals(obj as VehicleMode);
        }

        public bool Equals(VehicleMode other)
        {
            if (other == null)
            {
                return false;
            }

            return this.vehicleModeResults.Equals(other.vehicleModeResults);
        }

        public override int GetHashCode()
        {
            return this.vehicleModeResults.GetHashCode();
        }

        public override string ToString()
        {
            string res = "Vehicle mode: ";
            if (this.HasValue)
            {
                VehicleModeValue val = this.Value;
                // Shows the value name and its byte as two-digit lowercase hex, e.g. a value of 10
                // prints as 0x0a; conflict and error markers are appended after it.
                res += string.Format("{0} (0x{1:x2})", val, (byte)val);
            }
            else
            {
                res += "unknown";
            }

            if (this.HasConflicts)
            {
                res += " [Value conflicts]";
            }

            if (this.HasErrors)
            {
                res += string.Format(" [Errors: {0}]", this.Errors.Count);
            }

            return res;
        }
    }
}
