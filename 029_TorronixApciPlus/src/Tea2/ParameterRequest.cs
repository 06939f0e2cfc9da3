/*
 * Configures a parameter request against one Tea2 node and runs it through the execution machinery
 * inherited from ParameterRequestBase. Each constructor creates the Executable first, then wraps
 * it in the Executor, so the inherited properties and ExecuteAsync have an object to forward to.
 * SetNode and the ParameterContext setter store clones, not the caller's objects.
 */
using System;
using System.Collections.Generic;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Architecture.Commands.ParameterRequest;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus.Tasks;
using Torronix.ApciPlus.Utilities;
using static Torronix.ApciPlus.Utilities.Async;

namespace Torronix.ApciPlus.Tea2
{
    public class ParameterRequest : ParameterRequestBase, Architecture.Commands.ICommand
    {
        private static BothLogs log = new BothLogs(new DoubleLog(typeof(ParameterRequest)));

        /// <summary>
        /// Leaves the connection null. ExecuteAsync therefore rejects a request for the Value
        /// property until Connection is set.
        /// </summary>
        public ParameterRequest()
            : this(null)
        {
        }

        public ParameterRequest(IConnection connection)
        {
            executable = new Executable(this);
            executor = new Executor<IParameterResults, IList<Tea2Parameter>>(executable);
            executable.Connection = connection;
        }

        /// <summary>
        /// abortOnError is copied to the Executable and passed unchanged to the
        /// ParameterRequestTask when the request runs.
        /// </summary>
        public ParameterRequest(IConnection connection, bool abortOnError)
        {
            executable = new Executable(this);
            executor = new Executor<IParameterResults, IList<Tea2Parameter>>(executable);
            executable.Connection = connection;
            executable.abortOnError = abortOnError;
        }

        /// <summary>
        /// Replaces any earlier node selection with a one-element list holding a clone, so the
        /// request always targets exactly one node. Any INode that is not a Tea2Node, including
        /// null, is logged and raises ArgumentException.
        /// </summary>
        public void SetNode(INode node)
        {
            Tea2Node tea2Node = node as Tea2Node;
            if (tea2Node != null)
            {
                tea2Node = (Tea2Node)tea2Node.Clone();
                List<Tea2Node> nodes = new List<Tea2Node>();
                nodes.Add(tea2Node);
                executable.nodes = nodes;
            }
            else
            {
                throw log.Error(new ArgumentException("Node is not Tea2Node."));
            }
        }

        public ParameterContext ParameterContext
        {
            get { return executable.ParameterContext; }
            // Stores the result of value.Clone() rather than the caller's instance. Null clears
            // the context, which ExecuteAsync requires whenever the Value property is not
            // requested.
            set
            {
                if (value != null)
                {
                    executable.ParameterContext = (ParameterContext)value.Clone();
                }
                else
                {
                    executable.ParameterContext = null;
                }
            }
        }
    }
}
