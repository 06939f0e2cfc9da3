/*
 * Runs a parameter update across several nodes, one after another, with one
 * NodeParameterUpdateTask per node in a chosen order. When abortOnNodeError is set, each node task
 * is added bare; otherwise it is wrapped in a Shield. GetProgress and GetResult cast the queued
 * tasks to match that choice. Progress is averaged over the nodes and ECU reset counts are summed.
 * Results are collected once the set is done, with every node's errors gathered into one list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torronix.ApciPlus.Architecture.Commands.ParameterUpdate;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus.Commands;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Tea2Plus.Results;

namespace Torronix.ApciPlus.Tea2Plus.Tasks
{
    internal class SequentialParameterUpdateTask : SequentialTaskSet
    {
        private static BothLogs log = new BothLogs(new DoubleLog(typeof(SequentialParameterUpdateTask)));

        /// <summary>
        /// Last summed reset count, recomputed on each GetProgress call.
        /// </summary>
        private int ecuResetsSum = 0;

        private bool abortOnNodeError;

        internal SequentialParameterUpdateTask(IDiagnosticServices appLayer,
            ushort sa,
            IDictionary<Tea2PlusNode, List<Tea2PlusParameter>> parameters,
            IParameterDataSource parameterSource,
            ISecuritySource securitySource,
            ParameterUpdateResultLevel resultLevel,
            bool abortOnNodeError,
            bool abortNodeOnFirstFailure,
            bool useKeyOffOnReset,
            int priority,
            ParameterAccessType preferredWriteAccess,
            Fingerprint fingerprint,
            object reserver,
            List<Tea2PlusNode> nodeProgrammingOrder, // if the list is missing some nodes from parameters, those nodes will be programmed in an unspecified order.
            Dictionary<Tea2PlusNode, List<IParameterBinding>> bindings = null,
            IPreProgramming preProgramming = null)
            : base(priority)
        {
            Check.NotNull.Require(log, parameters, nameof(parameters));
            this.abortOnNodeError = abortOnNodeError;

            // Ordered nodes come first, matched to parameter keys by physical address, and entries
            // with no matching key are skipped. SingleOrDefault throws if two keys share one
            // address.
            var programmingOrder = new List<Tea2PlusNode>();
            if (nodeProgrammingOrder != null)
            {
                foreach (var nodeInOrder in nodeProgrammingOrder)
                {
                    var parameter = parameters.Keys.SingleOrDefault(p => p.Id.PhysicalAddress == nodeInOrder.Id.PhysicalAddress);
                    if (parameter!=null)
                        programmingOrder.Add(parameter);
                }
            }

            // The remaining keys follow in dictionary order. Keys A, B and C with the order list
            // [C, A] give C, A, B.
            foreach (var node in parameters.Keys)
            {
                if (!programmingOrder.Contains(node))
                    programmingOrder.Add(node);
            }

            foreach (var node in programmingOrder)
            {
                List<Tea2PlusParameter> nodeParameters = parameters[node];
                List<IParameterBinding> nodeBindings = null;

                // A node with no entry, or a null bindings map, gets null bindings.
                if (bindings?.TryGetValue(node, out var valueBindings)==true)
                    nodeBindings = valueBindings;

                // Cast and ToList give each node task its own copy of the parameter list.
                var nodeTask = new NodeParameterUpdateTask(appLayer, sa, node, parameterSource, securitySource, nodeParameters.Cast<Tea2PlusParameter>().ToList(), preferredWriteAccess, resultLevel, abortNodeOnFirstFailure, useKeyOffOnReset, priority, fingerprint, reserver, nodeBindings, preProgramming);

                // This choice fixes the task shape that GetProgress and GetResult cast to.
                if (this.abortOnNodeError)
                {
                    Add(nodeTask);
                }
                else
                {
                    var nodeTaskShield = new Shield<NodeParameterUpdateTask>(nodeTask);
                    Add(nodeTaskShield);
                }
            }
        }

        public override Progress GetProgress()
        {
            var total = Tasks.Count;
            IEnumerable<Progress> progs;
            if (abortOnNodeError)
            {
                progs = from t in Tasks
                        select t.GetProgress();
            }
            else
            {
                progs = from t in Tasks
                        select ((Shield<NodeParameterUpdateTask>)t).Shielded.GetProgress();
            }
            
            // Each node adds its percentage divided by the node count, so nodes at 50 and 100 give
            // 25 + 50 = 75. With no nodes the sum is over nothing and returns 0, and no division
            // happens.
            var avg = progs.Sum(p => (float)p.Percentage / total);

            // Null details count as zero resets. Because progs is a deferred query, each node's
            // GetProgress is called again here.
            ecuResetsSum = progs.Sum(p =>  ((ParameterUpdateProgressDetails)p.Details)?.EcuResets ?? 0);

            return new Progress((int)avg, new ParameterUpdateProgressDetails{EcuResets = ecuResetsSum});
        }

        internal ParameterUpdateResults GetResult()
        {
            // Returns null until every queued task has finished.
            if (!IsDone())
                return null;

            List<ParameterNodeException> errors = new List<ParameterNodeException>();

            IEnumerable<Results.UpdateNode> updateNodeResults;
            if (abortOnNodeError)
            {
                updateNodeResults = Tasks.Select(t => (t as NodeParameterUpdateTask).GetResult(errors));
            }
            else
            {
                updateNodeResults = Tasks.Select(t => ((Shield<NodeParameterUpdateTask>)t).Shielded.GetResult(errors));
            }

            // ToList runs before the results object is built, so each node's GetResult has filled
            // errors by the time it is passed in. Nodes with no parameter results are left out.
            return new ParameterUpdateResults(updateNodeResults.Where(x => x.Parameters.Any()).ToList(), errors);
        }
    }
}
