/*
 * Updates parameters on several nodes by running one NodeParameterUpdateTask per node in a
 * sequential set, then merges the per-node outcomes. When abortOnNodeError is false, each node
 * task is wrapped in a Shield<NodeParameterUpdateTask>, and GetProgress and GetResult then reach
 * the node task through Shielded. The flag is set only in the constructor, which keeps those casts
 * consistent with how the children were added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torronix.ApciPlus.ApciWrapper;
using static Torronix.ApciPlus.ApciWrapper.Apci;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2.DataSource;
using Torronix.ApciPlus.Tea2Plus;
using Progress = Torronix.ApciPlus.Architecture.Tasks.Progress;

namespace Torronix.ApciPlus.Tea2.Tasks
{
    internal class SequentialParameterUpdateTask : SequentialTaskSet
    {
        private static BothLogs log = new BothLogs(new DoubleLog(typeof(NodeParameterUpdateTask)));

        bool abortOnNodeError;

        internal SequentialParameterUpdateTask(IApciService apciService, ComProps comProps, IParameterDataSource parameterDataSource, IDictionary<Tea2Node, List<Tea2Parameter>> parameters, bool abortOnNodeError, bool abortNodeOnFirstFailure, int priority, ApciWrapper.Apci.Fingerprint fingerprint)
            : base(priority)
        {
            // parameters must not be null. An empty dictionary gives a set with no children.
            Check.NotNull.Require(log, parameters, nameof(parameters));

            this.abortOnNodeError = abortOnNodeError;
            if (this.abortOnNodeError)
            {
                foreach (KeyValuePair<Tea2Node, List<Tea2Parameter>> pair in parameters)
                {
                    Add(new NodeParameterUpdateTask(apciService, comProps, pair.Key, parameterDataSource, pair.Value, abortNodeOnFirstFailure, priority, fingerprint));
                }
            }
            else
            {
                foreach (KeyValuePair<Tea2Node, List<Tea2Parameter>> pair in parameters)
                {
                    Shield<NodeParameterUpdateTask> shield = new Shield<NodeParameterUpdateTask>(new NodeParameterUpdateTask(apciService, comProps, pair.Key, parameterDataSource, pair.Value, abortNodeOnFirstFailure, priority, fingerprint));
                    Add(shield);
                }
            }
        }

        public override Progress GetProgress()
        {
            int tasksCount = Tasks.Count;

            IEnumerable<Progress> progress = null;

            if (abortOnNodeError)
            {
                progress = Tasks.Select(t => t.GetProgress());
            }
            else
            {
                progress = Tasks.Select(t => ((Shield<NodeParameterUpdateTask>)t).Shielded.GetProgress());
            }

            // With no children the sum over an empty sequence is 0, so nothing is divided by zero.
            // Otherwise each child adds its percentage divided by the child count; for example,
            // 100 and 40 over two children give 70.
            return new Progress((int)progress.Sum(p => p.Percentage / (float)tasksCount));
        }

        internal ParameterUpdateResults GetResult()
        {
            if (!IsDone())
            {
                // Returns null until the set is done, so callers must check for null before
                // reading results.
                return null;
            }
            var errors = new List<Error.ParameterNodeException>();

            IEnumerable<UpdateNode> list = null;

            if (abortOnNodeError)
            {
                // Select is lazy, so the node tasks' GetResult calls and their additions to errors
                // run only when ToList runs below. That happens before ParameterUpdateResults
                // receives the errors list.
                list = Tasks.Select(t => (t as NodeParameterUpdateTask).GetResult(errors));
            }
            else
            {
                list = Tasks.Select(t => ((Shield<NodeParameterUpdateTask>)t).Shielded.GetResult(errors));
            }

            // Nodes whose result holds no parameters are left out of the result, but their errors
            // stay in the list.
            return new ParameterUpdateResults(list.Where(x => x.Parameters.Any()).ToList(), errors);
        }
    }
}
