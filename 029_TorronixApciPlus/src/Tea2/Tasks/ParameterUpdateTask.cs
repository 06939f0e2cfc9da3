/*
 * Runs one parameter update per node as the children of a sequential task set, then merges their
 * progress and results. The constructor builds a NodeParameterUpdateTask for each map entry and
 * wraps each one in a Shield. GetProgress averages the children. GetResult works only once the set
 * is done: it collects one result per child, and every child appends its errors to one shared
 * list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torronix.ApciPlus.Architecture.Tasks;
using static Torronix.ApciPlus.ApciWrapper.Apci;
using Torronix.ApciPlus.ApciWrapper;
using Torronix.ApciPlus.Tea2.ValueRecord;
using Torronix.ApciPlus.Tea2.DataSource;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Logging;
using Progress = Torronix.ApciPlus.Architecture.Tasks.Progress;
using Torronix.ApciPlus.Error;

namespace Torronix.ApciPlus.Tea2.Tasks
{
    /// <summary>
    /// Master class of updating parameters processing
    /// </summary>
    class ParameterUpdateTask : SequentialTaskSet
    {
        private static BothLogs log = new BothLogs(new DoubleLog(typeof(ParameterUpdateTask)));

        private readonly bool abortOnNodeError;

        /// <summary>
        /// class for updating parameters with TaskSet, where child tasks (one per node) will be executed sequentially
        /// </summary>
        /// <param name="apciService"></param>
        /// <param name="comProps"></param>
        /// <param name="parameterDataSource"></param>
        /// <param name="parameters"></param>
        /// <param name="abortOnNodeError"></param>
        /// <param name="abortNodeOnFirstFailure"></param>
        /// <param name="priority"></param>
        /// <param name="fingerprint"></param>
        internal ParameterUpdateTask(IApciService apciService, ComProps comProps, IParameterDataSource parameterDataSource,
           IDictionary<INode, List<IParameter>> parameters,
           bool abortOnNodeError, bool abortNodeOnFirstFailure, int priority, ApciWrapper.Apci.Fingerprint fingerprint) : base(priority)
        {
            this.abortOnNodeError = abortOnNodeError;

            // A null map fails this check before the loop runs. An empty map gives a set with no
            // children.
            Check.NotNull.Require(log, parameters, "parameters");
            // Keys are cast with as, so a key that is not a Tea2Node reaches the child as null.
            // Cast throws InvalidCastException if any list item is not a Tea2Parameter.
            foreach (KeyValuePair<INode, List<IParameter>> keyVal in parameters)
            {
                //share node data source for all tasks of single node
                NodeParameterUpdateTask task = new NodeParameterUpdateTask(apciService, comProps,
                    keyVal.Key as Tea2Node, parameterDataSource, keyVal.Value.Cast<Tea2Parameter>().ToList(),
                    abortNodeOnFirstFailure, priority, fingerprint);
                // The predicate ignores its argument and returns true exactly when
                // abortOnNodeError is false.
                Add(new Shield<NodeParameterUpdateTask>(task,
                    t => !this.abortOnNodeError));
            }
        }

        public override Progress GetProgress()
        {
            if (this.State == TaskState.Completed)
                return new Progress(100);
            int taskCount = Tasks.Count;
            // Each child adds its percentage divided by the child count, and the sum is truncated:
            // children at 100, 50 and 0 give 33.3 + 16.7 + 0 = 50. With no children the sum is 0
            // and no division happens.
            return new Progress((int)(Tasks.Select(t => t.GetProgress()).Sum(p => (float)p.Percentage / taskCount)));
        }

        internal ParameterUpdateResults GetResult()
        {
            if (!IsDone())
                return null;

            List<ParameterNodeException> errors = new List<ParameterNodeException>();
            // The cast holds because the constructor adds only Shield<NodeParameterUpdateTask>
            // items. The errors list starts empty, and each child's GetResult may add to it.
            return new ParameterUpdateResults(Tasks.Select(t => ((t as Shield<NodeParameterUpdateTask>).Shielded.GetResult(errors))).ToList(), errors);
        }
    }
}
