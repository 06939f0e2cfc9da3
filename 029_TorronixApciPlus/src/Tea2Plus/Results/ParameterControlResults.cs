/*
 * Holds the parameter control results for one node and copies each result's current value onto the
 * node's matching parameter. Lookups by an interface id go through a type check and a cast, and
 * then reach the typed indexer. The typed Contains forwards to the interface version, which scans
 * the list in order. Only the node overload of Fill does any work.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Utilities;
using Torronix.ApciPlus.Tea2Plus.ValueRecord;

namespace Torronix.ApciPlus.Tea2Plus.Results
{
    public class ParameterControlResults : GenericResults<ParameterControlResult>, IParameterControlResults
    {
        private static BothLogs log = new BothLogs(new DoubleLog(typeof(ParameterControlResults)));

        public ParameterControlResults(IList<ParameterControlResult> results)
            : base(results)
        {
        }

        /// <summary>
        /// This overload always throws NotSupportedException, so callers have to fill a node.
        /// </summary>
        [Obsolete("Not Supported,Implemented due to Interface")]
        public void Fill(IVehicle vehicle)
        {
            throw new NotSupportedException("Not Supported,Implemented due to Interface");
        }

        public void Fill(INode node)
        {
            foreach (ParameterControlResult t in list)
            {
                ParameterControlResult item = t;
                // The first node parameter whose Id equals the result's InputOutputId is chosen,
                // and results that match no parameter are skipped without error.
                IParameter parameter = node.Parameters.FirstOrDefault(p => p.Id.Equals(item.InputOutputId));
                if (parameter != null)
                {
                    // The cast needs CurrentValue to be a Tea2PlusScalarRecord, and any other
                    // record type throws InvalidCastException partway through the loop.
                    parameter.PrimitiveValue = ((Tea2PlusScalarRecord)item.CurrentValue).Value;
                }
            }
        }

        IParameterControlResult IParameterControlResults.this[IParameterId inputOutputId]
        {
            get
            {
                // The type check comes before the cast below, so any IParameterId that is not a
                // Tea2PlusParameterId goes to Check before the cast is tried.
                Check.IsValidType.Require(log, inputOutputId, typeof(Tea2PlusParameterId), "inputOutputId");
                return this[(Tea2PlusParameterId)inputOutputId];
            }
        }

        public ParameterControlResult this[Tea2PlusParameterId inputOutputId]
        {
            get
            {
                // This is a linear scan in list order, so if two results share an id the first one
                // wins.
                ParameterControlResult result = list.FirstOrDefault(p => p.InputOutputId.Equals(inputOutputId));
                if (result != null)
                {
                    return result;
                }

                // The exception is passed through log.Error, and log.Error's return value is what
                // gets thrown.
                throw log.Error(new IndexOutOfRangeException(string.Format("{0} not found among results.", inputOutputId)));
            }
        }

        IParameterControlResult IParameterControlResults.this[int index]
        {
            // This reads the list by position directly, with no id lookup.
            get { return list[index]; }
        }

        bool IParameterControlResults.Contains(IParameterId inputOutputId)
        {
            // Any IParameterId is accepted here without a type check, and the result is false when
            // no element's InputOutputId equals it.
            return list.FirstOrDefault(t => t.InputOutputId.Equals(inputOutputId)) != null;
        }

        public bool Contains(Tea2PlusParameterId inputOutputId)
        {
            return ((IParameterControlResults)this).Contains(inputOutputId);
        }

        IEnumerator<IParameterControlResult> IEnumerable<IParameterControlResult>.GetEnumerator()
        {
            // Each element is cast to the interface as the enumeration reaches it.
            return list.Cast<IParameterControlResult>().GetEnumerator();
        }
    }
}
