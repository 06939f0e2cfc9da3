/*
 * Holds the parameters and parameter errors collected for a mixed-architecture read. Fill moves
 * them into a vehicle, and lookups find a parameter by the string equality of its Id code.
 */
using System.Collections.Generic;
using System.Linq;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.MixedArchitectures
{
    public class MixedParameterResults : GenericResultsWithErrors<IParameter, ParameterException>, IParameterResults
    {
        private static readonly BothLogs log = new BothLogs(new DoubleLog(typeof(MixedParameterResults)));

        public MixedParameterResults(IList<IParameter> results)
            : base(results)
        {
            // The list-only overload starts with an empty error list, so errors is never left null
            // here.
            errors = new List<ParameterException>();
        }

        public MixedParameterResults(IList<IParameter> results, List<ParameterException> errors)
            : base(results, errors)
        { }

        /// <summary>
        /// Adds the parameters in list order and throws on the first one the vehicle already
        /// contains. Parameters added before that one stay in the vehicle.
        /// </summary>
        public void Fill(IVehicle vehicle)
        {
            foreach (IParameter p in list)
            {
                if (vehicle.Parameters.Contains(p))
                {
                    var msg = string.Format("Parameter {0} already exists in vehicle {1}.", p, vehicle);
                    throw log.Error(new System.ArgumentException(msg));
                }

                vehicle.Parameters.Add(p);
            }
            // A null context leaves the vehicle's existing context untouched.
            if (ParameterContext != null)
            {
                vehicle.ParameterContext = ParameterContext;
            }
        }

        [System.Obsolete("Not applicable on node level.")]
        public void Fill(INode node)
        {
            throw new System.NotSupportedException("Not applicable on node level.");
        }

        public IParameter this[IParameterId parameterId]
        {
            get
            {
                // SingleOrDefault throws InvalidOperationException if two results share the code.
                // When no result matches, the IndexOutOfRangeException below is thrown instead.
                var parameterResult = list.SingleOrDefault(p => p.Id.Code.Equals(parameterId.Code));
                if (parameterResult != null) return parameterResult;

                throw log.Error(new System.IndexOutOfRangeException(string.Format("{0} not found among results.", parameterId)));
            }
        }

        public bool Contains(IParameterId parameterId)
        {
            // Uses the same code match as the indexer, so duplicate codes also throw here instead
            // of returning true.
            return list.SingleOrDefault(t => t.Id.Code.Equals(parameterId.Code)) != null;
        }

        public ParameterContext ParameterContext { get; internal set; }
    }
}
