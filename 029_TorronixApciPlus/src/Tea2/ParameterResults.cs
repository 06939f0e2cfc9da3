/*
 * Carries the outcome of a parameter request: the parameters found, the per-parameter errors, an
 * optional ParameterContext and fingerprints keyed by node id. The Fill methods copy the
 * parameters into a node or a vehicle. They refuse through CheckStatus when any error was
 * recorded, and throw on the first parameter the target already contains. The indexer and Contains
 * look parameters up by id equality.
 */
using System.Collections.Generic;
using System.Linq;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Tea2
{
    public class ParameterResults : GenericResultsWithErrors<IParameter, ParameterException>,
        IParameterResults, ICanHaveFingerprints
    {
        private static BothLogs log = new BothLogs(new DoubleLog(typeof(ParameterResults)));

        /// <summary>
        /// Starts with an empty error list and an empty fingerprint dictionary, so both are
        /// non-null.
        /// </summary>
        internal ParameterResults(IList<IParameter> parameters) : base(parameters)
		{
			this.errors = new List<ParameterException>();
			this.Fingerprints = new Dictionary<Tea2NodeId, List<Fingerprint>>();
		}

        internal ParameterResults(IList<IParameter> parameters, List<ParameterException> errors) : base(parameters, errors)
        {
			this.Fingerprints = new Dictionary<Tea2NodeId, List<Fingerprint>>();
		}

        /// <summary>
        /// Stores the given dictionary reference as Fingerprints.
        /// </summary>
        internal ParameterResults(IList<IParameter> parameters, List<ParameterException> errors, Dictionary<Tea2NodeId, List<Fingerprint>> fingerprints) : base(parameters, errors)
        {
            this.Fingerprints = fingerprints;
        }

        /// <summary>
        /// CheckStatus runs first, so nothing is added when errors exist. A duplicate found partway
        /// through throws ArgumentException. Parameters added before that point stay in the node.
        /// </summary>
        public void Fill(INode node)
        {
            CheckStatus();
            foreach (IParameter parameter in list)
            {
                if (node.Parameters.Contains(parameter))
                {
                    string errorMessage = string.Format("Parameter {0} already exists in node {1}.", parameter, node);
                    throw log.Error(new System.ArgumentException(errorMessage));
                }
                node.Parameters.Add(parameter);
            }

            // An existing node context is only replaced when this result carries one. A null
            // context here leaves the node's context as it was.
            if (ParameterContext != null)
            {
                node.ParameterContext = ParameterContext;
            }
        }

        /// <summary>
        /// Returns the first parameter whose Id equals the given id. When none matches, it throws
        /// IndexOutOfRangeException instead of returning null, so callers that may miss should test
        /// with Contains first.
        /// </summary>
        public IParameter this[IParameterId id]
        {
            get
            {
                IParameter parameter = list.FirstOrDefault(p => p.Id.Equals(id));
                if (parameter != null)
                {
                    return parameter;
                }
                throw log.Error(new System.IndexOutOfRangeException(string.Format("{0} not found among results.", id)));
            }
        }

        public bool Contains(IParameterId parameterId)
        {
            return list.FirstOrDefault(t => t.Id.Equals(parameterId)) != null;
        }

        public ParameterContext ParameterContext { get; internal set ; }

        /// <summary>
        /// Follows the same rules as the node overload: errors block the fill, a duplicate throws
        /// after earlier parameters were added, and the context is copied only when non-null.
        /// </summary>
        public void Fill(IVehicle vehicle)
        {
            CheckStatus();
            foreach (IParameter parameter in list)
            {
                if (vehicle.Parameters.Contains(parameter))
                {
                    string errorMessage = string.Format("Parameter {0} already exists in vehicle {1}.", parameter, vehicle);
                    throw log.Error(new System.ArgumentException(errorMessage));
                }
                vehicle.Parameters.Add(parameter);
            }

            if (ParameterContext != null)
            {
                vehicle.ParameterContext = ParameterContext;
            }
        }

		/// <summary>
		/// Wraps all recorded errors in one FillException, so a result with even one error cannot
		/// be filled into a node or vehicle.
		/// </summary>
		private void CheckStatus()
		{
			if (this.errors.Count > 0)
			{
				throw log.Error(new FillException(this.errors.Cast<System.Exception>()));
			}
		}

		private IParameter Find(IVehicle vehicle, IParameter parameter)
        {
            foreach (IParameter vehicleParameter in vehicle.Parameters)
            {
                if (parameter.Id.Code.Equals(vehicleParameter.Id.Code))
                {
                    return vehicleParameter;
                }
            }

            return null;
        }

        /// <summary>
        /// Appends to the same error list that CheckStatus reads, so after any errors are added
        /// both Fill methods throw.
        /// </summary>
        internal void AddErrorRange(List<ParameterException> displayConditionErrors)
        {
            errors.AddRange(displayConditionErrors);
        }

        public Dictionary<Tea2NodeId, List<Fingerprint>> Fingerprints { get; }
    }
}
