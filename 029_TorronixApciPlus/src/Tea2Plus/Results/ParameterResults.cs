/*
 * Holds Tea2Plus parameters that were read back, together with any ParameterException errors, and
 * attaches them to a vehicle or a node. Each Fill adds the parameters one by one, throws on the
 * first one the target already holds, and copies ParameterContext only when it has been set. The
 * indexers and Contains find a parameter by id or by position. Inside the assembly, more errors
 * can be appended with AddErrorRange, and the context can be set through its internal setter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Tea2Plus.ValueRecord;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Tea2Plus.Results
{
    public class ParameterResults : GenericResultsWithErrors<Tea2PlusParameter, ParameterException>, IParameterResults
    {
        private static readonly BothLogs log = new BothLogs(new DoubleLog(typeof(ParameterResults)));

        public ParameterResults(IList<Tea2PlusParameter> parameters)
            : base(parameters)
        {
            // This constructor starts with an empty error list, so AddErrorRange has a list to
            // append to.
            errors = new List<ParameterException>();
        }

        public ParameterResults(IList<Tea2PlusParameter> parameters, List<ParameterException> errors)
            : base(parameters, errors)
        {
        }

        public void Fill(IVehicle vehicle)
        {
            foreach (Tea2PlusParameter t in list)
            {
                // A duplicate stops the fill part way through: any parameters earlier in the list
                // have already been added to the vehicle and stay there.
                if (vehicle.Parameters.Contains(t))
                {
                    var message = string.Format("Parameter {0} already exists in vehicle {1}.", t, vehicle);
                    throw log.Error(new ArgumentException(message));
                }

                vehicle.Parameters.Add(t);
            }

            // When no context is set, the vehicle keeps the context it already has.
            if (ParameterContext != null)
            {
                vehicle.ParameterContext = ParameterContext;
            }
        }

        public void Fill(INode node)
        {
            foreach (Tea2PlusParameter t in list)
            {
                // This is the same duplicate rule as the vehicle fill, so the node is left partly
                // filled when the exception is thrown.
                if (node.Parameters.Contains(t))
                {
                    var message = string.Format("Parameter {0} already exists in node {1}.", t, node);
                    throw log.Error(new ArgumentException(message));
                }

                node.Parameters.Add(t);
            }

            if (ParameterContext != null)
            {
                node.ParameterContext = ParameterContext;
            }
        }

        IParameter IParameterResults.this[IParameterId parameterId]
        {
            get
            {
                // The type check guards the cast to Tea2PlusParameterId on the next line.
                Check.IsValidType.Require(log, parameterId, typeof(Tea2PlusParameterId), "parameterId");
                return this[(Tea2PlusParameterId)parameterId];
            }
        }

        public Tea2PlusParameter this[Tea2PlusParameterId parameterId]
        {
            get
            {
                // The first parameter whose Id equals parameterId is returned, and a miss throws
                // through log.Error rather than returning null.
                Tea2PlusParameter result = list.FirstOrDefault(p => p.Id.Equals(parameterId));
                if (result != null)
                {
                    return result;
                }

                throw log.Error(new IndexOutOfRangeException(string.Format("{0} not found among results.", parameterId)));
            }
        }

        IParameter IParameterResults.this[int index]
        {
            // Explicit interface members cannot be reached through this, so this call resolves to
            // the class's own int indexer and does not recurse.
            get { return this[index]; }
        }

        bool IParameterResults.Contains(IParameterId parameterId)
        {
            // This accepts any IParameterId and does not throw on a miss.
            return list.FirstOrDefault(t => t.Id.Equals(parameterId)) != null;
        }

        /// <summary>
        /// The value is set only inside the assembly, and Fill copies it to the target only when it
        /// is non-null.
        /// </summary>
        public ParameterContext ParameterContext { get; internal set; }

        public bool Contains(Tea2PlusParameterId parameterId)
        {
            return ((IParameterResults)this).Contains(parameterId);
        }

        IEnumerator<IParameter> IEnumerable<IParameter>.GetEnumerator()
        {
            return list.Cast<IParameter>().GetEnumerator();
        }

        /// <summary>
        /// The new errors are appended after the existing ones, and duplicates are kept.
        /// </summary>
        internal void AddErrorRange(List<ParameterException> displayConditionErrors)
        {
            errors.AddRange(displayConditionErrors);
        }
    }
}
