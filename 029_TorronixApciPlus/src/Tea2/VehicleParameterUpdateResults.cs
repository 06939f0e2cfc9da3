/*
 * Holds the outcome of a vehicle parameter update: parameters written successfully, parameter
 * errors, and ECU reset counts per node, with lookups by Tea2 parameter ID. When it is built with
 * an error list, the constructor asserts that no parameter code appears both as a result and as an
 * error. Fill lets a caller clear the changed flag on the vehicle's own copies of the written
 * parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Utilities;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Checking;

namespace Torronix.ApciPlus.Tea2
{
    public class VehicleParameterUpdateResults : GenericResultsWithErrors<Tea2Parameter, ParameterException>, IVehicleParameterUpdateResults
    {
        static readonly BothLogs log = new BothLogs(new DoubleLog(typeof(VehicleParameterUpdateResults)));

        public VehicleParameterUpdateResults() : base(new List<Tea2Parameter>())
        {
        }

        public VehicleParameterUpdateResults(IList<Tea2Parameter> results) : base(results)
        {
        }

        public VehicleParameterUpdateResults(IList<Tea2Parameter> results, List<ParameterException> errors) : base(results, errors)
        {
            // Only this constructor checks consistency, since the other constructors are given no
            // errors.
            CheckConsistency();
        }

        /// <summary>
        /// A dictionary containing the number of times the ECU has been reset on updated nodes.
        /// </summary>
        public Dictionary<INodeId, int> NodeEcuResets { get; internal set; }

        /// <summary>
        /// Compares parameters by Id.Code, and each clash is reported through Check.Assert with
        /// this class's log.
        /// </summary>
        private void CheckConsistency()
        {
            foreach (Tea2Parameter o in list)
            {
                Tea2Parameter p = o;
                Check.Assert(log, errors.Any(e => e.ParameterId.Code == p.Id.Code) == false,
                    "The parameter {0} also appears in an exception", o);
            }
        }

        /// <summary>
        /// For each written parameter, ResetChanged is called on the first vehicle parameter with
        /// the same code. Codes the vehicle does not have are skipped.
        /// </summary>
        public void Fill(IVehicle vehicle)
        {
            foreach (Tea2Parameter o in list)
            {
                IParameter parameter = o;
                IParameter nodeParam = vehicle.Parameters.FirstOrDefault(p => p.Id.Code == parameter.Id.Code);
                nodeParam?.ResetChanged();
            }
        }

        IParameter IVehicleParameterUpdateResults.this[IParameterId parameterId]
        {
            get
            {
                // Rejects IDs of any other type before the cast below.
                Check.IsValidType.Require(log, parameterId, typeof(Tea2ParameterId), nameof(parameterId));
                return this[(Tea2ParameterId)parameterId];
            }
        }

        public Tea2Parameter this[Tea2ParameterId parameterId]
        {
            get
            {
                // Matches with Id.Equals, not by code as the consistency check does. A missing ID
                // throws IndexOutOfRangeException, so call Contains first to test for it.
                Tea2Parameter p = list.FirstOrDefault(p => p.Id.Equals(parameterId));
                if (p != null)
                    return p;
                throw log.Error(new IndexOutOfRangeException($"{parameterId} not found among results."));
            }
        }

        IParameter IVehicleParameterUpdateResults.this[int index] => this[index];

        bool IVehicleParameterUpdateResults.Contains(IParameterId parameterId) => list.FirstOrDefault(t => t.Id.Equals(parameterId)) != null;

        public bool Contains(Tea2ParameterId parameterId) => ((IVehicleParameterUpdateResults)this).Contains(parameterId);

        IEnumerator<IParameter> IEnumerable<IParameter>.GetEnumerator()
        {
            return list.Cast<IParameter>().GetEnumerator();
        }
    }
}
